/*
 * Hides saved data from casual reading: each byte (or character) is XORed with a key stream, so
 * applying the same operation again gives the data back.
 */
using System.Text;

public static class Obfuscator
{
	static readonly byte[] s_key = Encoding.UTF8.GetBytes("Galnovo.Obfuscator");

	public static byte[] Obfuscate(byte[] data)
	{
		if (data == null)
			return null;
		byte[] result = new byte[data.Length];
		for (int i = 0; i < data.Length; ++i)
			result[i] = (byte)(data[i] ^ s_key[i % s_key.Length] ^ (i * 7));
		return result;
	}

	public static byte[] Deobfuscate(byte[] data)
	{
		return Obfuscate(data);
	}

	/// <summary> The same on text, character by character; applied twice it gives the text back. </summary>
	public static string StringObfuscate(string text)
	{
		if (text == null)
			return null;
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; ++i)
			chars[i] = (char)(chars[i] ^ s_key[i % s_key.Length]);
		return new string(chars);
	}
}
