// Stand-in for NGUI: NGUITools and NGUIMath helpers (children, activation, parents, widget bounds, springs), UIDrawCall.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state)
			go.SetActive(state);
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go)
			go.transform.parent = null;
		// Outside play mode Unity refuses Object.Destroy; NGUI uses DestroyImmediate there, but
		// this stub does not.
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIRect r in go.GetComponentsInChildren<UIRect>())
			r.MarkAsChanged();
	}
}

public static class NGUIMath
{
	// Bounds of the widgets under content, in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false, bool considerChildren = true)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(c);
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	// Share of the way a spring covers in one frame of deltaTime.
	public static float SpringLerp(float strength, float deltaTime)
	{
		// NGUI caps deltaTime at one second and steps per millisecond; this closed form has no
		// cap, so at strength 1 a 2 s frame gives 0.86, not 0.63.
		return 1f - Mathf.Exp(-strength * deltaTime);
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None = 0,
		TextureMask = 1,
		SoftClip = 3,
		ConstrainButDontClip = 4,
	}
}
