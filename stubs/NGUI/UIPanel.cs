// Stand-in for NGUI: UIPanel (alpha, depth, clip region), UIRoot (the roots and their scaling) and UIAnchor (its offset).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public OnClippingMoved onClipMove;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// Clip region (centre x, y and size) in the panel's space; the whole root's screen when not clipping.
	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping != UIDrawCall.Clipping.None)
				return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w);
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			float h = root != null ? root.activeHeight : Screen.height;
			return new Vector4(mClipOffset.x, mClipOffset.y, h * Screen.width / Mathf.Max(1f, Screen.height), h);
		}
	}

	// Corners of the clip region in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return new[] { transform.TransformPoint(new Vector3(x0, y0)), transform.TransformPoint(new Vector3(x0, y1)), transform.TransformPoint(new Vector3(x1, y1)), transform.TransformPoint(new Vector3(x1, y0)) };
		}
	}

	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// The virtual screen height: the real one kept within the limits, or the fixed one.
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Flexible)
				return Mathf.Clamp(Screen.height, minimumHeight, Mathf.Max(minimumHeight, maximumHeight));
			return manualHeight;
		}
	}

	public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(1, Screen.height); } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in list.ToArray())
			if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot root in list.ToArray())
			if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
