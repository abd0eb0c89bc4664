/*
 * Byte conversions that System.BitConverter lacks: a string as its UTF-16 code units.
 */
using System.Text;

public static class BitConverterExtension
{
	public static byte[] GetBytes(string text)
	{
		return Encoding.Unicode.GetBytes(text ?? string.Empty);
	}
}
