/// <summary>
/// Each time it is enabled, shows the texture whose index is the current platform type.
/// </summary>
public class PlatformTexturePattern : UITexturePattern
{
	private void OnEnable()
	{
		this.ChangeTexture((int)QASettings.platformType);
	}
}
