// Stand-in for NGUI: UICamera holds the hovered, selected and touched objects and sends the event messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float pressTime;
		public bool dragStarted;
		public int clickCount;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static RaycastHit lastHit;
	/// <summary>
	/// This stub reads no input, so hoveredObject, currentTouch and the others change only when
	/// other code sets them, unlike NGUI's UICamera.
	/// </summary>
	public static GameObject hoveredObject;
	static GameObject s_selected;

	public static GameObject selectedObject
	{
		get { return s_selected; }
		set
		{
			if (s_selected == value) return;
			GameObject old = s_selected;
			s_selected = value;
			Notify(old, "OnSelect", false);
			Notify(value, "OnSelect", true);
		}
	}

	// A UI object is under the pointer.
	public static bool isOverUI { get { return hoveredObject != null && hoveredObject.activeInHierarchy && NGUITools.FindInParents<UIRoot>(hoveredObject) != null; } }

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
