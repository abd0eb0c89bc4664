/*
 * Tree node for a deduction. The serialized BrainDeduction holds the candidates, and the player's
 * choice is kept as an index into them, with -1 meaning none. Save and Load persist that index,
 * and SetGameValue sets it to the first candidate or clears it.
 */
using System.IO;
using UnityEngine;

public class BrainNodeDeduction : BrainNode
{
	// INTERNAL VALUE

	[SerializeField]
	private BrainDeduction m_deduction = new BrainDeduction();
	/// <summary>
	/// Not serialized by Unity; it persists only through Save and Load.
	/// </summary>
	private int m_gameIndex = -1;

	// VALUES

	public override object Content
	{
		get
		{
			return m_deduction;
		}
	}

	public BrainDeduction.Deduction GameDeduction
	{
		get
		{
			return (m_gameIndex >= 0) ? m_deduction.GetDeduction(m_gameIndex) : null;
		}
		set
		{
			m_gameIndex = -1;
			for (int i = 0, n = m_deduction.DeductionCount; i < n; ++i)
			{
				// Matching is by reference, so a value not in the list, or null, leaves -1; if the
				// same object appears twice, the last index wins.
				if (m_deduction.GetDeduction(i) == value)
				{
					m_gameIndex = i;
				}
			}
		}
	}

	public BrainDeduction Deductions
	{
		get
		{
			return (m_deduction != null) ? m_deduction : null;
		}
	}
	// BrainNode

	/*
	-------------------------------
	 Name : SetGameValue
	-------------------------------
	*/
	public override void SetGameValue(bool completed)
	{
		// Completion picks candidate 0; with no candidates, or when not completed, the choice is
		// cleared to -1.
		GameDeduction = completed && (m_deduction.DeductionCount > 0) ? m_deduction.GetDeduction(0) : null;
	}

	/*
	-------------------------------
	 Name : Reset
	-------------------------------
	*/
	public override void Reset()
	{
		m_gameIndex = -1;
	}

	/*
	-------------------------------
	 Name : Load
	-------------------------------
	*/
	public override bool Load( Stream stream
							 , WrapFormatter formatter )
	{
		object value = formatter.Deserialize<int>(stream);
		if (value is int)
		{
			m_gameIndex = (int)value;
			return true;
		}
		return false;
	}

	/*
	-------------------------------
	 Name : Save
	-------------------------------
	*/
	public override bool Save( Stream stream
							 , WrapFormatter formatter)
	{
		// Writes -1 when nothing is chosen, which Load reads back as no choice.
		formatter.Serialize(stream, m_gameIndex);
		return true;
	}
}
