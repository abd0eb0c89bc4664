// Stand-in for Unity (UnityEngine): input state the host feeds each frame (keys, buttons, axes, mouse, touches).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		internal static HashSet<string> s_held = new HashSet<string>();
		internal static HashSet<string> s_pulse = new HashSet<string>();
		internal static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		internal static Vector3 s_mousePosition;
		internal static Touch[] s_touches = new Touch[0];
		static HashSet<string> s_now = new HashSet<string>();
		static HashSet<string> s_prev = new HashSet<string>();

		internal static void Hold(string control, bool down)
		{
			if (down)
			{
				s_held.Add(control);
			}
			else
			{
				s_held.Remove(control);
			}
		}

		internal static void NextFrame()
		{
			s_prev = s_now;
			s_now = new HashSet<string>(s_held.Concat(s_pulse));
			s_pulse.Clear();
		}

		internal static void Reset()
		{
			s_held.Clear();
			s_pulse.Clear();
			s_now.Clear();
			s_prev.Clear();
			s_axes.Clear();
			s_mousePosition = Vector3.zero;
			s_touches = new Touch[0];
		}

		static bool Down(string c) { return s_now.Contains(c) && !s_prev.Contains(c); }
		static bool Up(string c) { return !s_now.Contains(c) && s_prev.Contains(c); }

		public static bool GetKey(KeyCode key) { return s_now.Contains("k" + key); }
		public static bool GetKeyDown(KeyCode key) { return Down("k" + key); }
		public static bool GetKeyUp(KeyCode key) { return Up("k" + key); }
		/// <summary>
		/// Unknown button names give false here; Unity throws an ArgumentException for a button not
		/// set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string name) { return s_now.Contains("b" + name); }
		public static bool GetButtonDown(string name) { return Down("b" + name); }
		public static bool GetButtonUp(string name) { return Up("b" + name); }
		public static bool GetMouseButton(int button) { return s_now.Contains("m" + button); }
		public static bool GetMouseButtonDown(int button) { return Down("m" + button); }
		public static bool GetMouseButtonUp(int button) { return Up("m" + button); }
		/// <summary>
		/// Returns exactly the value the host set, or 0 for unknown names, with no smoothing; Unity
		/// smooths keyboard axes over time and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return s_axes.TryGetValue(name, out float v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static string[] GetJoystickNames() { return new string[0]; }

		public static void ResetInputAxes()
		{
			s_now.Clear();
			s_prev.Clear();
			s_axes.Clear();
		}
	}
}
