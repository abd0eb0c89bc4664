// Stand-in for KDTree: a k-d tree over points that finds the index of the point nearest to a position.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KDTree
{
	private class Node
	{
		public int index;
		public int axis;
		public Node lo;
		public Node hi;
	}

	private Vector3[] m_points;
	private Node m_root;

	public static KDTree MakeFromPoints(params Vector3[] points)
	{
		KDTree tree = new KDTree();
		tree.m_points = points;
		int[] indices = new int[points.Length];
		for (int i = 0; i < indices.Length; i++)
		{
			indices[i] = i;
		}
		tree.m_root = tree.Build(indices, 0, indices.Length, 0);
		return tree;
	}

	private Node Build(int[] indices, int start, int end, int depth)
	{
		if (start >= end)
		{
			return null;
		}
		int axis = depth % 3;
		Array.Sort(indices, start, end - start, Comparer<int>.Create((a, b) => m_points[a][axis].CompareTo(m_points[b][axis])));
		int mid = (start + end) / 2;
		Node node = new Node();
		node.index = indices[mid];
		node.axis = axis;
		node.lo = Build(indices, start, mid, depth + 1);
		node.hi = Build(indices, mid + 1, end, depth + 1);
		return node;
	}

	public int FindNearest(Vector3 pt)
	{
		int best = -1;
		float bestSqr = float.MaxValue;
		Search(m_root, pt, ref best, ref bestSqr);
		return best;
	}

	private void Search(Node node, Vector3 pt, ref int best, ref float bestSqr)
	{
		if (node == null)
		{
			return;
		}
		Vector3 p = m_points[node.index];
		float sqr = (p - pt).sqrMagnitude;
		if (sqr < bestSqr)
		{
			best = node.index;
			bestSqr = sqr;
		}
		float diff = pt[node.axis] - p[node.axis];
		Search(diff < 0f ? node.lo : node.hi, pt, ref best, ref bestSqr);
		if (diff * diff < bestSqr)
		{
			Search(diff < 0f ? node.hi : node.lo, pt, ref best, ref bestSqr);
		}
	}
}
