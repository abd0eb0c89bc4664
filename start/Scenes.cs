using UnityEngine;

// What the scenes on the start path hold, as the engine would load them (scenes themselves are not written).
public static class Scenes
{
	public static void Setup()
	{
	}
}
