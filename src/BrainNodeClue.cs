/*
 * Tree node for a clue. The expected clue is stored by its title key in m_key and the player's
 * current clue by key in m_gameKey; both keys are resolved against the BrainClues config on every
 * access. Save and Load persist only the player's key, written as a string in which empty means no
 * clue.
 */
using System.Collections.Generic;
using UnityEngine;
using Galnovo;
using System.IO;

public class BrainNodeClue : BrainNode
{
	// INTERNAL VALUE

	[SerializeField]
	private string m_key;
	/// <summary>
	/// Not serialized by Unity; it persists only through Save and Load.
	/// </summary>
	private string m_gameKey;

	// VALUES

	public override object Content
	{
		get
		{
			return GetClue(m_key);
		}
	}

	public BrainClue GoodClue
	{
		get
		{
			return Content as BrainClue;
		}
	}

	public BrainClue GameClue
	{
		get
		{
			return GetClue(m_gameKey);
		}
		set
		{
			// Stores the clue's title key, or null when the clue is null.
			m_gameKey = GetClueKey(value);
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
		// Completing the node copies the expected clue as the player's answer; otherwise the
		// answer is cleared.
		GameClue = completed ? GoodClue : null;
	}

	/*
	-------------------------------
	 Name : Reset
	-------------------------------
	*/
	public override void Reset()
	{
		m_gameKey = null;
	}

	/*
	-------------------------------
	 Name : Load
	-------------------------------
	*/
	public override bool Load( Stream stream
							 , WrapFormatter formatter )
	{
		string value = formatter.Deserialize<string>(stream);
		if (value != null)
		{
			// An empty string read back means no clue. A null from the formatter reports failure
			// and leaves the current key as it was.
			m_gameKey = (value == string.Empty) ? null : value;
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
		formatter.Serialize(stream, m_gameKey != null ? m_gameKey : string.Empty);
		return true;
	}

	/*
	-------------------------------
	 Name : BrainNode
	-------------------------------
	*/

	public override void OnClueRemoved(BrainQuestion question, BrainClue clue)
	{
		base.OnClueRemoved(question, clue);
		// After forwarding the removal to its children, this node forgets its expected clue when
		// that clue is the one removed.
		if (clue == GoodClue)
		{
			UnityEngine.Debug.LogWarning("Clue(" + clue.Title.key + ") was referenced in the question '" + question.name + "'");
			m_key = null;
		}
	}

	// PRIVATE

	private BrainClues Clues
	{
		get
		{
			return Config<BrainClues>.Instance;
		}
	}

	/*
	-------------------------------
	 Name : GetClueKey
	-------------------------------
	*/
	private string GetClueKey(BrainClue clue)
	{
		return (clue != null) ? clue.Title.key : null;
	}

	/*
	-------------------------------
	 Name : GetClue
	-------------------------------
	*/
	private BrainClue GetClue(string key)
	{
		List<BrainClue> clues = Clues.clues;
		for (int i = 0, n = clues.Count; i < n; ++i)
		{
			// Linear search by title key; when two clues share a title, the earlier one in the
			// list wins.
			if (key == GetClueKey(clues[i]))
			{
				return Clues.clues[i];
			}
		}
		return null;
	}
}
