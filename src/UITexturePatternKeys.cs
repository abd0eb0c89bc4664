/// <summary>
/// Names the textures of a UITexturePattern, one key per texture index.
/// </summary>
public interface UITexturePatternKeys
{
	string[] Keys { get; }
}
