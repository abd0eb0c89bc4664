/*
 * The spoken languages, in the order of VOICE_CODE: an options voice index cast to Langage names it.
 */
public static class SoundLang
{
	public enum Langage { English, French }
}
