/*
 * Shows the remaining clue count from options on this object's label at start.
 */
using UnityEngine;

public class ShowClues : MonoBehaviour 
{
	private ABCOptions m_abcOptions;

	public int clues;

	void Start () 
	{
		m_abcOptions = ABCOptions.Get();

		clues = m_abcOptions.RemainingClues;

		GetComponent<UILabel>().text = clues.ToString();
	}
}
