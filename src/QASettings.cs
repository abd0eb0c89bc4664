/*
 * Which kind of device the game runs on. Setup reads it from the engine's platform; the desktop
 * player and editors are DESKTOP (the code also names it PC, COMPUTER and NATIVE), phones and
 * tablets HANDHELD, game consoles CONSOLE.
 */
using UnityEngine;

public enum PLATFORM_TYPE
{
	DESKTOP,
	HANDHELD,
	CONSOLE,
	PC = DESKTOP,
	COMPUTER = DESKTOP,
	NATIVE = DESKTOP
}

public static class QASettings
{
	static PLATFORM_TYPE s_platformType = GetPlatformType();

	public static PLATFORM_TYPE platformType { get { return s_platformType; } }

	public static void Setup()
	{
		s_platformType = GetPlatformType();
		Debug.Log("[QA] Platform type: " + s_platformType);
	}

	/// <summary> Called each frame by the entry point: the platform does not change while running. </summary>
	public static void Update()
	{
	}

	public static bool IsHandHeldDevice()
	{
		return s_platformType == PLATFORM_TYPE.HANDHELD;
	}

	static PLATFORM_TYPE GetPlatformType()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				return PLATFORM_TYPE.HANDHELD;
			case RuntimePlatform.PS4:
			case RuntimePlatform.XboxOne:
				return PLATFORM_TYPE.CONSOLE;
			default:
				return PLATFORM_TYPE.DESKTOP;
		}
	}
}
