/*
 * Abstract tree node stored as a ScriptableObject. Each node has editor bounds, an ordered list of
 * children and content defined by a subclass, plus per-game state that the subclass saves, loads
 * and resets. Parent lookup, containment, depth and clue removal recurse through the children.
 * When the asset is enabled, its children are reordered so deeper subtrees come first.
 */
using System;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public abstract class BrainNode : UnityEngine.ScriptableObject
{
	// INTERNAL VALUES

	[UnityEngine.SerializeField]
	private UnityEngine.Rect m_bounds = new UnityEngine.Rect(0.0f, 0.0f, 150.0f, 60.0f);
	[UnityEngine.SerializeField]
	private List<BrainNode> m_children = new List<BrainNode>();

	// VALUES

	public UnityEngine.Rect Bounds
	{
		get
		{
			return m_bounds;
		}
	}

	public float x
	{
		get
		{
			return m_bounds.x;
		}
	}

	public float y
	{
		get
		{
			return m_bounds.y;
		}
	}

	public float Height
	{
		get
		{
			return m_bounds.height;
		}
	}

	public int ChildCount
	{
		get
		{
			return m_children.Count;
		}
	}

	/// <summary>
	/// Counts direct clue children only, not clues deeper in the tree.
	/// </summary>
	public int ClueChildCount
	{
		get
		{
			int n = 0;
			for (int i = 0; i < m_children.Count; ++i)
			{
				if (m_children[i] is BrainNodeClue)
				{
					++n;
				}
			}
			return n;
		}
	}

	public abstract object Content
	{
		get;
	}

	// ENGINES

	public abstract void SetGameValue(bool completed);

	// OPERATIONS

	/*
	-------------------------------
	 Name : Load
	-------------------------------
	*/
	public abstract bool Load( Stream stream
							 , WrapFormatter formatter );

	/*
	-------------------------------
	 Name : Reset
	-------------------------------
	*/
	public abstract void Reset();

	/*
	-------------------------------
	 Name : Save
	-------------------------------
	*/
	public abstract bool Save( Stream stream
							   , WrapFormatter formatter );								

	public BrainNode GetChild(int index)
	{
		return m_children[index];
	}

	/// <summary>
	/// Depth-first search that returns this node when the target is a direct child; returns null
	/// when the target is absent or is this node itself.
	/// </summary>
	public BrainNode GetParent(BrainNode node)
	{
		// DIRECT CHILDS
		for (int i = 0, nb = m_children.Count; i < nb; ++i)
		{
			if (node == m_children[i])
			{
				return this;
			}
		}

		// SETCHLIDREN TEST
		for (int i = 0, nb = m_children.Count; i < nb; ++i)
		{
			BrainNode parent = m_children[i].GetParent(node);
			if (parent != null)
			{
				return parent;
			}
		}

		return null;
	}

	/// <summary>
	/// True for a descendant at any depth; the node itself does not count.
	/// </summary>
	public bool HasChild(BrainNode node)
	{
		for (int i = 0, nb = m_children.Count; i < nb; ++i)
		{
			if (m_children[i] == node || m_children[i].HasChild(node))
			{
				return true;
			}
		}

		return false;
	}

	/*
	-------------------------------
	 Name : AddChild
	-------------------------------
	*/
	public bool AddChild(BrainNode node)
	{
		return false;
	}

	/*
	-------------------------------
	 Name : RemChild
	-------------------------------
	*/
	public bool RemChild( BrainNode node )
	{
		return false;
	}

	/// <summary>
	/// Forwards the removal to every descendant; subclasses call this base before doing their own
	/// handling.
	/// </summary>
	public virtual void OnClueRemoved(BrainQuestion question, BrainClue clue)
	{
		for (int i = 0, nb = m_children.Count; i < nb; ++i)
		{
			m_children[i].OnClueRemoved(question, clue);
		}
	}

	/// <summary>
	/// A leaf has depth 0, and each level adds 1: a node whose only child has one child of its own
	/// returns 2.
	/// </summary>
	public int GetTreeDepth()
	{
		int max = 0;
		for (int i = 0, nb = m_children.Count; i < nb; ++i)
		{
			max = UnityEngine.Mathf.Max(max, 1 + m_children[i].GetTreeDepth());
		}
		return max;
	}

	// MONO

	/*
	-------------------------------
	 Name : OnEnable
	-------------------------------
	*/
	private void OnEnable()
	{
		// Children are sorted whenever the asset is enabled, so the stored order can differ from
		// the serialized order.
		SortChildren();
	}

	// PRIVATE

	/*
	-------------------------------
	 Name : SortChildren
	-------------------------------
	*/
	private void SortChildren()
	{
		m_children.Sort(CompareChildren);
	}

	/// <summary>
	/// Sorts by descending depth: a child of depth 0 against one of depth 2 gives 2, which places
	/// the deeper child first. List.Sort is unstable, so children of equal depth can swap.
	/// </summary>
	private static int CompareChildren(BrainNode node1, BrainNode node2)
	{
		return node2.GetTreeDepth() - node1.GetTreeDepth();
	}
}
