/*
 * String helpers.
 */
public static class StringExtensions
{
	/// <summary> The whole number the text holds, 0 when it holds none. </summary>
	public static int ToInteger(this string text)
	{
		int value;
		return int.TryParse(text, out value) ? value : 0;
	}
}
