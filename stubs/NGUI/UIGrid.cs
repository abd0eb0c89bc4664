// Stand-in for NGUI: UIGrid lays its children out in cells; UIDragDropItem and UIDragDropRoot drag items out of it and back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;
	public bool animateSmoothly;
	public bool keepWithinPanel;
	public bool repositionNow;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	/// <summary>
	/// NGUI does the first layout at once with animateSmoothly held off; this stub's Start springs
	/// the children to their cells whenever animateSmoothly is set.
	/// </summary>
	protected void Start() { Reposition(); }

	protected void Update()
	{
		if (repositionNow) Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		// Ordinal order here puts "B" before "a"; NGUI sorts names with string.Compare, which is
		// culture-aware and puts "a" first.
		if (sorting == Sorting.Alphabetic) list = list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
		else if (sorting == Sorting.Horizontal) list = list.OrderBy(t => t.localPosition.x).ToList();
		else if (sorting == Sorting.Vertical) list = list.OrderBy(t => -t.localPosition.y).ToList();
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	// Cells go along the arrangement, maxPerLine to a line (0: one line); the pivot says which corner sits at the origin.
	// With animateSmoothly the children spring to their cells.
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int lines = maxPerLine > 0 ? (list.Count + maxPerLine - 1) / maxPerLine : 1;
		int along = maxPerLine > 0 ? Mathf.Min(maxPerLine, list.Count) : list.Count;
		int cols = arrangement == Arrangement.Horizontal ? along : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : along;
		int p = (int)pivot;
		float dx = (p % 3) * 0.5f * Mathf.Max(0, cols - 1) * cellWidth;
		float dy = (p / 3) * 0.5f * Mathf.Max(0, rows - 1) * cellHeight;
		for (int i = 0; i < list.Count; ++i)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? a : b;
			int y = arrangement == Arrangement.Horizontal ? b : a;
			Vector3 pos = new Vector3(x * cellWidth - dx, -y * cellHeight + dy, list[i].localPosition.z);
			if (animateSmoothly) SpringPosition.Begin(list[i].gameObject, pos, 15f);
			else list[i].localPosition = pos;
		}
		if (keepWithinPanel)
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (sv != null) sv.RestrictWithinBounds(true);
		}
		if (onReposition != null) onReposition();
	}
}

public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	protected void OnEnable() { root = transform; }

	protected void OnDisable()
	{
		if (root == transform) root = null;
	}
}

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction
	{
		None,
		Horizontal,
		Vertical,
		PressAndHold,
	}

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;
	public float pressAndHoldDelay = 1f;
	public bool interactable = true;
	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UIDragScrollView mDragScrollView;
	protected bool mPressed;
	protected bool mDragging;
	protected float mDragStartTime;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
		if (!mDragging)
		{
			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		}
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!interactable) return;
		mPressed = isPressed;
		if (isPressed) mDragStartTime = Time.realtimeSinceStartup + pressAndHoldDelay;
		else if (mDragging) OnDragEnd();
	}

	protected virtual void Update()
	{
		if (restriction == Restriction.PressAndHold && mPressed && !mDragging && mDragStartTime < Time.realtimeSinceStartup)
			StartDragging();
	}

	protected virtual void OnDragStart()
	{
		if (!interactable || !enabled || restriction == Restriction.PressAndHold) return;
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		if (touch != null && restriction != Restriction.None)
		{
			Vector2 d = touch.totalDelta;
			if (restriction == Restriction.Horizontal ? Mathf.Abs(d.x) < Mathf.Abs(d.y) : Mathf.Abs(d.y) < Mathf.Abs(d.x)) return;
		}
		StartDragging();
	}

	// Starts the drag of this item, or of a copy of it beside it when cloneOnDrag; returns what is dragged.
	protected virtual GameObject StartDragging()
	{
		if (!interactable || mDragging) return null;
		if (mTrans == null) Start();
		if (!cloneOnDrag)
		{
			OnDragDropStart();
			return gameObject;
		}
		mPressed = false;
		GameObject clone = NGUITools.AddChild(mTrans.parent.gameObject, gameObject);
		clone.transform.localPosition = mTrans.localPosition;
		clone.transform.localRotation = mTrans.localRotation;
		clone.transform.localScale = mTrans.localScale;
		UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
		item.Start();
		item.mPressed = true;
		item.OnDragDropStart();
		if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
		return clone;
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging && interactable)
			OnDragDropMove(delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	protected virtual void OnDragEnd()
	{
		if (mDragging) OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	// A clone is destroyed; the item itself goes back to where it came from.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		// surface is not used here; NGUI moves a dropped item into the UIDragDropContainer above
		// surface when there is one, and only otherwise back to its old parent.
		mDragging = false;
		mPressed = false;
		if (cloneOnDrag)
		{
			NGUITools.Destroy(gameObject);
			return;
		}
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		mTrans.parent = mParent;
		if (mGrid != null) mGrid.repositionNow = true;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}
