using UnityEngine;

/*
 * Loads the data asset named after its type from Resources.
 */
public static class AssetTools
{
	public static T LoadResource<T>() where T : Object
	{
		T asset = Resources.Load<T>(typeof(T).Name);
		if (asset == null)
			Debug.LogError("Missing resource " + typeof(T).Name);
		return asset;
	}
}
