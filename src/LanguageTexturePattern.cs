/// <summary>
/// Each time it is enabled, shows the texture whose index is the current Lang.Get value.
/// </summary>
public class LanguageTexturePattern : UITexturePattern
{
	private void OnEnable()
	{
		this.ChangeTexture((int)Lang.Get());
	}
}
