/*
 * Names the pad's buttons and axes by their place on the pad and matches each with the input
 * manager's button or axis name that reads it. The face buttons are named by side (ButtonDown
 * confirms, ButtonRight goes back). The axes' values are flags, so that an axis set passes as one
 * int: 17 is both vertical axes, 34 both horizontal ones.
 */
using UnityEngine;

public static class InputMatching
{
	public enum InputKey
	{
		AxisLeftVertical = 1,
		AxisLeftHorizontal = 2,
		AxisTriggerL = 4,
		AxisTriggerR = 8,
		AxisDPadV = 16,
		AxisDPadH = 32,
		ButtonDown = 64,
		ButtonRight,
		ButtonLeft,
		ButtonUp,
		ButtonTriggerLU,
		ButtonTriggerRU,
		ButtonSelect,
		ButtonStart,
		ButtonLeftStickPress,
		ButtonRightStickPress
	}

	/// <summary> The input manager's name of a pad button or axis. </summary>
	public static string GetMatching(InputKey key)
	{
		switch (key)
		{
			case InputKey.AxisLeftVertical:		return "Vertical";
			case InputKey.AxisLeftHorizontal:	return "Horizontal";
			case InputKey.ButtonDown:			return "Submit";
			case InputKey.ButtonRight:			return "Cancel";
			default:							return key.ToString();
		}
	}

	public static bool GetButtonDown(InputKey key)
	{
		return Input.GetButtonDown(GetMatching(key));
	}

	public static bool GetButtonUp(InputKey key)
	{
		return Input.GetButtonUp(GetMatching(key));
	}

	public static float GetAxis(InputKey key)
	{
		return Input.GetAxis(GetMatching(key));
	}
}
