// Stand-in for NGUI: UIRect and UIWidget keep a widget's colour, alpha, size, depth, pivot and anchors (drawing is plain).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

	// Alpha multiplied by the alpha of the panels above.
	public virtual float finalAlpha
	{
		get
		{
			// Only panels are multiplied in; NGUI also applies the alpha of each parent widget.
			UIPanel p = transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent) : null;
			return p != null ? alpha * p.finalAlpha : alpha;
		}
	}

	public virtual void MarkAsChanged() { }
	public virtual void Invalidate(bool includeChildren) { }
	/// <summary>
	/// ResetAnchors does nothing and OnAnchor is empty here, so anchors never move or resize the
	/// widget as they do in NGUI.
	/// </summary>
	public void ResetAnchors() { }
	public void UpdateAnchors() { if (isAnchored) OnAnchor(); }
	protected virtual void OnAnchor() { }
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public bool autoResizeBoxCollider;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; MarkAsChanged(); }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	// Share of the size that lies left of and below the pivot.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Corners in local space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public virtual void SetDimensions(int w, int h)
	{
		// Sizes are taken as given with no lower limit, while NGUI keeps them at least at the
		// widget's minimum size.
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		if (autoResizeBoxCollider) ResizeCollider();
		MarkAsChanged();
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector2 po = pivotOffset;
		box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f);
		box.size = new Vector3(mWidth, mHeight, 0f);
	}

	protected virtual void Start()
	{
		if (autoResizeBoxCollider) ResizeCollider();
		UpdateAnchors();
	}
}

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;
	UIRect m_rect;

	void OnEnable()
	{
		m_rect = GetComponent<UIRect>();
		LateUpdate();
	}

	void LateUpdate()
	{
		if (m_rect != null) m_rect.alpha = alpha;
	}
}
