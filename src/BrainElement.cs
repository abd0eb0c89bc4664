/*
 * Serialized display data for one brain entry: a picture chosen from a fixed enum, plus a
 * localized title, description and narrator, each starting as a placeholder Loc until serialized
 * data replaces it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BrainElement
{
	// types

	public enum Picture {
		/// <summary>
		/// Unity serializes this enum as its integer value, so new members belong at the end;
		/// inserting or reordering entries would change the picture of every element already
		/// stored.
		/// </summary>
		DEDUCTION_HP

		//CLUES
		, PROOF_RING
		, PROOF_KEY_ABC
		, PROOF_FLACON
		, PROOF_PAPER
		, PROOF_LETTER_ABC
		, PROOF_LETTER
		, PROOF_BOOK
		, PROOF_MAILLOT
		, PROOF_KNIFE
		, PROOF_BAS
		, PROOF_RAT
		, PROOF_JEWEL
		, PROOF_PHOTO
		//STATEMENTS
		, STATEMENT_NURSE
		, STATEMENT_HASTINGS
		, STATEMENT_JAPP
		, STATEMENT_FRANKLIN
		, STATEMENT_LADYCLARKE
		, STATEMENT_THORA
		, STATEMENT_DONALD
		, STATEMENT_MEGAN
		, STATEMENT_MERRION
		, STATEMENT_MARBURY
		, STATEMENT_CUST
		, STATEMENT_BODLEY
		, STATEMENT_MARY
		, STATEMENT_POIROT
		, PROOF_BOOK_ABC
		, PROOF_STOCKING
		, STATEMENT_ASCHER
		, STATEMENT_BETTY
		, STATEMENT_KILLER
		, STATEMENT_FRANTZ
		, STATEMENT_CARMICKAEL

	}

	// INTERNAL VALUE

	[SerializeField]
	protected Picture m_picture;
	[SerializeField]
	protected Loc m_title = new Loc("UNKNOWN TITLE");
	[SerializeField]
	protected Loc m_desc = new Loc("UNKNOWN DESC");
	[SerializeField]
	private Loc m_narrator = new Loc("UNKNOWN NARRATOR");

	// VALUES

	public Loc Title
	{
		get
		{
			return m_title;
		}
	}

	public Loc Desc
	{
		get
		{
			return m_desc;
		}
	}

	public Loc Narrator
	{
		get
		{
			return m_narrator;
		}
	}

	public Picture BrainPicture
	{
		get
		{
			return m_picture;
		}
	}
}
