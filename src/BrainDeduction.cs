/*
 * Serialized data for one deduction node: a localized title and an ordered list of candidate
 * deductions, each pairing a validity flag with the BrainElement that is displayed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BrainDeduction
{
	[System.Serializable]
	public class Deduction
	{
		[SerializeField]
		private bool m_valid;
		[SerializeField]
		private BrainElement m_content = new BrainElement();

		// DEDUCTIONS

		public bool Valid
		{
			get
			{
				return m_valid;
			}
		}

		public BrainElement Content
		{
			get
			{
				return m_content;
			}
		}
	}

	[SerializeField]
	private Loc m_title;
	[SerializeField]
	private List<Deduction> m_deductions = new List<Deduction>();

	// VALUES

	public Loc Title
	{
		get
		{
			return m_title;
		}
	}

	public int DeductionCount
	{
		get
		{
			return m_deductions.Count;
		}
	}

	// OPERATIONS

	public Deduction GetDeduction(int index)
	{
		// The index is not range checked, so values outside 0 to DeductionCount - 1 throw from the
		// list.
		return m_deductions[index];
	}
}
