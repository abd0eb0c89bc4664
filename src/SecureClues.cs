/*
 * Encrypts a small value kept in the options (the remaining clue count) with AES. The key comes
 * from the password and the value's name, so the same text, name and password always give the same
 * result, and DecryptValue with the same name and password gives the text back.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class SecureClues
{
	public static string EncryptValue(string key, string text, string password)
	{
		using (Aes aes = Create(key, password))
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? string.Empty), aes.IV));
	}

	public static string DecryptValue(string key, string text, string password)
	{
		using (Aes aes = Create(key, password))
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text ?? string.Empty), aes.IV));
	}

	static Aes Create(string key, string password)
	{
		byte[] secret = SHA256.HashData(Encoding.UTF8.GetBytes(password + "/" + key));
		Aes aes = Aes.Create();
		aes.Key = secret;
		aes.IV = MD5.HashData(secret);
		return aes;
	}
}
