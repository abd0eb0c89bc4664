// Stand-in for NGUI: UIScrollView, springs, UICenterOnChild/OnClick and UIDragScrollView move panel positions and clip offsets.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public float scrollWheelFactor = 0.25f;
	/// <summary>
	/// momentumAmount is never read in this stub, so drags and the wheel move the content at once
	/// with no glide, while NGUI keeps the content moving for a while after release.
	/// </summary>
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	bool m_updatingBars;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }
	/// <summary>
	/// Worked out afresh on every read, so the recalculateBounds argument of UpdateScrollbars has
	/// no effect here.
	/// </summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	protected void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	void OnScrollBar()
	{
		if (!m_updatingBars)
			SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
	}

	// Moves the content by relative (in the parent's space); the clip region follows the other way.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
		UpdateScrollbars(false);
	}

	// Share scrolled on each axis: 0 shows the left or top end of the content, 1 the other end.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 r = p.finalClipRegion;
		Vector3 off = Vector3.zero;
		if (canMoveHorizontally) off.x = r.x - r.z * 0.5f - x * Mathf.Max(0f, b.size.x - r.z) - b.min.x;
		if (canMoveVertically) off.y = r.y + r.w * 0.5f + y * Mathf.Max(0f, b.size.y - r.w) - b.max.y;
		m_updatingBars = !updateScrollbars;
		MoveRelative(off);
		m_updatingBars = false;
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		UIPanel p = panel;
		if (p == null || m_updatingBars) return;
		m_updatingBars = true;
		Bounds b = bounds;
		Vector4 r = p.finalClipRegion;
		float ex = b.size.x - r.z, ey = b.size.y - r.w;
		if (horizontalScrollBar != null) horizontalScrollBar.value = ex > 0f ? (r.x - r.z * 0.5f - b.min.x) / ex : 0f;
		if (verticalScrollBar != null) verticalScrollBar.value = ey > 0f ? (b.max.y - r.y - r.w * 0.5f) / ey : 0f;
		m_updatingBars = false;
	}

	// Keeps the content over the clip region (content smaller than the region sits at its top left).
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector4 r = p.finalClipRegion;
		float x0 = r.x - r.z * 0.5f, x1 = r.x + r.z * 0.5f, y0 = r.y - r.w * 0.5f, y1 = r.y + r.w * 0.5f;
		Vector3 off = Vector3.zero;
		if (canMoveHorizontally)
			off.x = b.size.x < r.z || b.min.x > x0 ? x0 - b.min.x : b.max.x < x1 ? x1 - b.max.x : 0f;
		if (canMoveVertically)
			off.y = b.size.y < r.w || b.max.y < y1 ? y1 - b.max.y : b.min.y > y0 ? y0 - b.min.y : 0f;
		if (off.sqrMagnitude < 0.01f) return false;
		if (instant) MoveRelative(off);
		else SpringPanel.Begin(gameObject, transform.localPosition + off, 13f);
		return true;
	}

	public void Scroll(float delta)
	{
		if (!enabled || delta == 0f) return;
		// The wheel moves the content at once by delta × scrollWheelFactor × 400, for example 0.1
		// × 0.25 × 400 = 10 units, whereas NGUI builds up scroll momentum and spends it over the
		// next frames.
		float d = delta * scrollWheelFactor * 400f;
		MoveRelative(canMoveVertically ? new Vector3(0f, -d, 0f) : new Vector3(d, 0f, 0f));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, NGUIMath.SpringLerp(strength, Time.unscaledDeltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(after.x - before.x, after.y - before.y);
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars(false);
		if (!done) return;
		enabled = false;
		if (onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPosition current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;
	public bool ignoreTimeScale;
	public OnFinished onFinished;

	protected void Update()
	{
		Vector3 pos = worldSpace ? transform.position : transform.localPosition;
		pos = Vector3.Lerp(pos, target, NGUIMath.SpringLerp(strength, ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime));
		bool done = (pos - target).sqrMagnitude < 0.01f;
		if (done) pos = target;
		if (worldSpace) transform.position = pos;
		else transform.localPosition = pos;
		if (!done) return;
		enabled = false;
		if (onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;
	GameObject m_centered;

	public GameObject centeredObject { get { return m_centered; } }

	protected void OnEnable() { Recenter(); }

	// Centres on the active child nearest to the middle of the panel.
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Vector3[] wc = sv.panel.worldCorners;
		Vector3 center = (wc[2] + wc[0]) * 0.5f;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min)
			{
				min = d;
				closest = t;
			}
		}
		CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel p = sv != null ? sv.panel : null;
		m_centered = null;
		if (target != null && p != null)
		{
			Transform pt = p.cachedTransform;
			Vector3[] wc = p.worldCorners;
			Vector3 off = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint((wc[2] + wc[0]) * 0.5f);
			if (!sv.canMoveHorizontally) off.x = 0f;
			if (!sv.canMoveVertically) off.y = 0f;
			off.z = 0f;
			m_centered = target.gameObject;
			SpringPanel.Begin(pt.gameObject, pt.localPosition - off, springStrength).onFinished = onFinished;
		}
		if (onCenter != null) onCenter(m_centered);
	}
}

public class UICenterOnClick : MonoBehaviour
{
	public void OnClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
		if (center != null)
		{
			if (center.enabled) center.CenterOn(transform);
		}
		else if (p != null && p.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView sv = p.GetComponent<UIScrollView>();
			Vector3 pos = -p.cachedTransform.InverseTransformPoint(transform.position);
			if (sv == null || !sv.canMoveHorizontally) pos.x = p.cachedTransform.localPosition.x;
			if (sv == null || !sv.canMoveVertically) pos.y = p.cachedTransform.localPosition.y;
			SpringPanel.Begin(p.cachedGameObject, pos, 6f);
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	protected void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	protected void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled)
			scrollView.MoveRelative(new Vector3(scrollView.canMoveHorizontally ? delta.x : 0f, scrollView.canMoveVertically ? delta.y : 0f, 0f));
	}

	protected void OnPress(bool pressed)
	{
		if (!pressed && scrollView != null && enabled && scrollView.restrictWithinPanel) scrollView.RestrictWithinBounds(false);
	}

	protected void OnScroll(float delta)
	{
		if (scrollView != null && enabled) scrollView.Scroll(delta);
	}
}
