using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class DeviceDataGenerator
{
	public static string SaveData<T>(T data) where T : IByteSerializable, new()
	{
		string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		byte[] bytes = BitConverterExtension.GetBytes(deviceUniqueIdentifier);
		byte[] array = data.SerializeToBytes();
		List<byte> list = new List<byte>();
		list.AddRange(bytes);
		list.AddRange(array);
		return Convert.ToBase64String(Obfuscator.Obfuscate(list.ToArray()));
	}

	public static T LoadData<T>(string saveString) where T : IByteSerializable, new()
	{
		byte[] array = Obfuscator.Deobfuscate(Convert.FromBase64String(saveString));
		byte[] bytes = BitConverterExtension.GetBytes(SystemInfo.deviceUniqueIdentifier);
		T result = default(T);
		bool flag = true;
		// A saved payload shorter than the identifier prefix, or one that differs in any prefix
		// byte, counts as a mismatch, and default(T) is returned.
		for (int i = 0; i < bytes.Length; i++)
		{
			if (i >= array.Length || array[i] != bytes[i])
			{
				flag = false;
				break;
			}
		}
		if (flag)
		{
			int num = array.Length - bytes.Length;
			byte[] array2 = new byte[num];
			Array.Copy(array, bytes.Length, array2, 0, num);
			result = new T();
			if (array2 != null && !result.DeserializeFromBytes(array2))
			{
				Debug.LogWarning("Data deserialization failed, could not load game data (" + typeof(T).FullName + ")");
			}
		}
		else
		{
			Debug.LogWarning("Could not load game data (" + typeof(T).FullName + "), device identifier mismatch");
		}
		return result;
	}
}
