/*
 * Owns every BrainQuestion asset loaded from resources, keeps them sorted by state and quest
 * order, and tracks which one is on screen. Quest log changes arrive through OnQuestStateChanged,
 * which updates question statuses, re-sorts the list and flags new clues on the current profile. A
 * question requested with StartQuestion is opened later from Update: a shared brain action list
 * runs first, then BrainState is pushed. Serialize and Deserialize write and read the state of the
 * questions that are not closed as a tagged, versioned, length-prefixed section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Galnovo;
using AC;
using SOLMEREN;

public class BrainMgr : Singleton<BrainMgr>
{
	/// <summary>
	/// Tag and version written at the start of the save section; Deserialize rejects a section
	/// whose tag or version differs.
	/// </summary>
	private const string SAVE_TAG = "BRAIN_MGR";
	private const int SAVE_VERSION = 0;

	// variables

	private BrainQuestion[] questionsList;
	/// <summary>
	/// Question currently displayed; navigation looks it up by reference, so it must be an element
	/// of questionsList.
	/// </summary>
	private BrainQuestion currentQuestion;

	/// <summary>
	/// Question waiting to be opened by Update; null when nothing is pending.
	/// </summary>
	private ActionListAsset m_NeedToStartQuestion;
	/// <summary>
	/// False until the shared brain action list has been run for the pending question, which makes
	/// opening take two passes of Update.
	/// </summary>
	private bool m_CommonBrainSentenceSaid;

	// OPERATIONS

	public BrainQuestion GetCurrentQuestion()
	{
		return currentQuestion;
	}

	public bool BrainLaunchedInProgress
	{
		get
		{
			return brainLaunchedInProgress;
		}
		set
		{
			brainLaunchedInProgress = value;
		}
	}

	/// <summary>
	/// Selects the first question whose asset name equals id; an empty id or no match leaves the
	/// current question unchanged.
	/// </summary>
	public void SetCurrentQuestion(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return;
		}
		for (int i = 0; i < questionsList.Length; i++)
		{
			if (questionsList[i].name == id)
			{
				SetCurrentQuestion(i);
				break;
			}
		}
	}

	/// <summary>
	/// Selects the question whose ActionList is this asset; a missing asset or no match changes
	/// nothing.
	/// </summary>
	public void SetCurrentQuestion(ActionListAsset asset)
	{
		if (!asset)
		{
			return;
		}
		for (int i = 0; i < questionsList.Length; ++i)
		{
			if (questionsList[i].ActionList == asset)
			{
				SetCurrentQuestion(i);
				break;
			}
		}
	}

	/// <summary>
	/// Any index outside the array is ignored, which lets navigation pass -1 without effect; a
	/// question still New is marked viewed on selection.
	/// </summary>
	public void SetCurrentQuestion(int id)
	{
		// INDEX 
		if ((id < 0) || (id >= questionsList.Length))
		{
			return;
		}
		currentQuestion = questionsList[id];
	   
		// CONSULT !
		if (currentQuestion.state == BrainQuestion.State.New)
		{
			currentQuestion.SetViewed();
		}
	}

	/// <summary>
	/// Indexes outside the array are reported as Closed, so callers can treat them as unavailable.
	/// </summary>
	public BrainQuestion.State GetQuestionState(int id)
	{
		if((id < 0) || (id >= questionsList.Length))
		{
			return BrainQuestion.State.Closed;
		}

		return questionsList[id].state;
	}

	/// <summary>
	/// Only on a debug profile are the question states re-read from their assets and the list
	/// re-sorted.
	/// </summary>
	public void Init()
	{
		if (Profils.current != null && Profils.current.isDebugProfil)
		{
			RetrieveBrainQuestionsState();
			SortList();
		}
	}

	// MONO

	public override void Awake()
	{
		base.Awake();
		// The comparer must exist before anything calls SortList.
		comparer = new BrainQuestionSorter();

		// LOAD ALL QUESTIONS
		questionsList = LoadFreezeChecker.ResourcesLoadAll< BrainQuestion>("BrainQuestions/");
		commonBrain = LoadFreezeChecker.ResourcesLoad("off_brain_faire") as AC.ActionListAsset;

		// INIT ALL
		Config<BrainClues>.Load();

		if (Config<QuestLog>.Instance != null && Config<QuestLog>.Instance.quests != null)
		{
			// The listener is registered only when the quest log and its quest list exist;
			// otherwise quest changes never reach this manager.
			Config<QuestLog>.Instance.quests.AddListener(OnQuestStateChanged);
		}

		m_NeedToStartQuestion = null;
		m_CommonBrainSentenceSaid = false;

        // Cached here and fetched again in StopInteractionBeforeOpenningQuestion if still null.
        playerInteraction = GameObject.FindWithTag(Tags.gameEngine).GetComponent<AC.PlayerInteraction>();
	}

    /// <summary>
    /// Flags the launch, stops the player's current path and ends any interaction before the brain
    /// screen opens.
    /// </summary>
    public void StopInteractionBeforeOpenningQuestion()
    {
        BrainLaunchedInProgress = true;
        AC.KickStarter.player.EndPath();
        if (playerInteraction == null)
        {
            playerInteraction = GameObject.FindWithTag(Tags.gameEngine).GetComponent<AC.PlayerInteraction>();
        }
        playerInteraction.StopInteraction();
    }

	/// <summary>
	/// Waits for a frame where the in-game mode has a state that is not exiting and gameplay is not
	/// blocked. The first such frame runs the common brain list and sets the flag; a later such
	/// frame selects the question, pushes BrainState, folds the HUD halo and clears the pending
	/// request.
	/// </summary>
	public void Update()
	{
		if (m_NeedToStartQuestion != null)
		{
			
			ABC_InGame_GameMode mode = Galnovo.GameManager.Instance.GameMode as ABC_InGame_GameMode;
			if (mode != null)
			{
				SOLMEREN.GameState state = mode.CurrentABCState;
				if (state && !state.ExitInProgress && !AC.ActionListManager.instance.IsGameplayBlocked())
				{
					StopInteractionBeforeOpenningQuestion();

					if (m_CommonBrainSentenceSaid)
					{
						SetCurrentQuestion(m_NeedToStartQuestion);
						mode.PrepareStateTransition(Galnovo.GameMode.StateAction.Push, typeof(BrainState), null, null, false, null);
						MainHUD.instance.SetFoldHalo(MainHUD.HaloType.Brain, false);
						m_NeedToStartQuestion = null;
						m_CommonBrainSentenceSaid = false;
					}
					else
					{
						// The flag is set even when the common asset failed to load, so the
						// question still opens on the next eligible frame.
						if (commonBrain)
						{
							AC.AdvGame.RunActionListAsset(commonBrain);
						}
						m_CommonBrainSentenceSaid = true;
					}
				}
			}
		}
	}


	private void RetrieveBrainQuestionsState()
	{
		for (int i = 0; i < questionsList.Length; ++i)
		{
			questionsList[i].RetrieveState();
		}
	}

	public void OnQuestionStateChanged()
	{
		SortList();
	}

	/// <summary>
	/// The new-clue check runs on the raw entries before any question status is updated.
	/// </summary>
	public void OnQuestStateChanged(List<QuestEntry> entries)
	{
		// NEW CLUE
		bool newClue = Config<BrainClues>.Instance.NewClueAvailable(entries);

		bool sorted = false;

		// MAJ STATUSES
		for (int i = 0; i < questionsList.Length; ++i)
		{
			BrainQuestion q = questionsList[i];
			if (q == null)
			{
				continue;
			}
			else if (q.NotifyChangedSteps(entries))
			{
				// QUESTION IN GAME => SORT TRUE
				if (Galnovo.GameManager.Instance.GameMode is ABC_InGame_GameMode)
				{
					sorted = true;
				}
			}
		}

		// SORT ?
		if (sorted)
		{
			SortList();
			HUDManager.mainHUDScript.OnBrainUpdated();
		}

		// NEW CLUE
		if (newClue)
		{
			Profil profil = Profils.current;
			if (profil != null)
			{
				// Each quest change that reveals a clue appends one entry to the profile's
				// notification list.
				profil.datas.cluesToNotify.Add(1);
				UnityEngine.Debug.Log("Clue to notify");
			}
		}
	}

	/// <summary>
	/// Lists every question that is not Closed under its array index and marks Finished ones, then
	/// lets the menu sort its own entries.
	/// </summary>
	public void OnOpenBrainQuestionsMenu(BrainQuestionUI menu)
	{
		for (int i = 0; i < questionsList.Length; ++i)
		{
			if (questionsList[i].state != BrainQuestion.State.Closed)
			{
				menu.AddBrainQuestion(i, questionsList[i].GetMainTitle(), (questionsList[i].state == BrainQuestion.State.Finished));
			}
		}

		menu.Sort();
	}

	/// <summary>
	/// Only records the request; Update opens it once gameplay allows.
	/// </summary>
	public void StartQuestion(ActionListAsset asset)
	{
		m_NeedToStartQuestion = asset;
	}

	// SORT

	private void SortList()
	{
		Array.Sort(questionsList, comparer);
	}

	// NAVIGATE

	private int GetIndexQuestion(BrainQuestion question)
	{
		for (int i = 0; i < questionsList.Length; ++i)
		{
			if (questionsList[i] == question)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// When there is no earlier question or the earlier one is Closed, selection wraps to the last
	/// array index, taken as it is. If currentQuestion is not in the array, nothing happens.
	/// </summary>
	public void PrevQuestion()
	{
		int prev = GetIndexQuestion(currentQuestion);
		if (prev != -1)
		{
			if (prev == 0 || (questionsList[prev-1].state == BrainQuestion.State.Closed))
			{
				// END => BEGIN
				SetCurrentQuestion(questionsList.Length - 1);
			}
			else
			{
				SetCurrentQuestion(prev - 1);
			}
		}
	}

	/* returns index of first open question or -1 */
	private int FirstOpenQuestion()
	{
		for (int i = 0; i < questionsList.Length; ++i)
		{
			if (questionsList[i].state != BrainQuestion.State.Closed)
			{
				return i;
			}
		}
		return -1;
	}

	public int GetNbOpenQuestions()
	{
		int nb = 0;
		for (int i = 0; i < questionsList.Length; ++i)
		{
			if (questionsList[i].state != BrainQuestion.State.Closed)
			{
				nb++;
			}
		}
		return nb;
	}

	/// <summary>
	/// At the last index, selection wraps to the first question that is not Closed; if there is
	/// none, the -1 is ignored by SetCurrentQuestion and the current question stays.
	/// </summary>
	public void NextQuestion()
	{
		int next = GetIndexQuestion(currentQuestion);
		if (next != -1)
		{
			if (next == questionsList.Length - 1)
			{
				// END => BEGIN
				SetCurrentQuestion(FirstOpenQuestion());
			}
			else
			{
				SetCurrentQuestion(next + 1);
			}
		}
	}

	// SAVE | LOAD

	public virtual bool Serialize( Stream stream
								 , WrapFormatter formatter	)
	{
		// PRENASQUES
		if (stream == null || formatter == null)
		{
			return false;
		}

		// OPEN QUESTIONS
		System.Collections.Generic.List<BrainQuestion> opens = new System.Collections.Generic.List<BrainQuestion>();

		for (int i = 0; i < questionsList.Length; ++i)
		{
			BrainQuestion.State state = questionsList[i].state;
			if (state != BrainQuestion.State.Closed)
			{
				opens.Add(questionsList[i]);
			}
		}

		// HEADER
		formatter.Serialize(stream, SAVE_TAG);		// TAG
		formatter.Serialize(stream, SAVE_VERSION);	// VERSION

		// NB QUESTIONS
		int nb = opens.Count;
		formatter.Serialize(stream, nb);
		for (int i = 0; i < nb; ++i)
		{
			// Each question saves into its own buffer first so its length can be written before
			// its bytes.
			MemoryStream tmp = new MemoryStream();
			bool saved = opens[i].Save(tmp, formatter);
			tmp.Flush();
			// A failed Save is recorded with length 0 and no bytes, so readers skip it without
			// losing their place.
			long contentSize = (saved) ? tmp.Length : 0;
			string qname = opens[i].GetMainTitle().key;
			formatter.Serialize(stream, qname);
			formatter.Serialize(stream, contentSize);
			if (saved)
			{
				tmp.WriteTo(stream);
			}
			else
			{
				UnityEngine.Debug.LogError(typeof(BrainMgr).Name + ": " + qname + " can't be saved");
			}
		}

		// OK
		return true;
	}

	/// <summary>
	/// Question states are re-read from their assets first, so questions absent from the save keep
	/// those states even if the method then returns false.
	/// </summary>
	public virtual bool Deserialize( Stream stream
								   , WrapFormatter formatter )
	{
		RetrieveBrainQuestionsState();

		// PRENASQUES
		if (stream == null || formatter == null || stream.Position == stream.Length)
		{
			return false;
		}

		long start = stream.Position;

		// HEADER
		if (SAVE_TAG != formatter.Deserialize<string>(stream))
		{
			UnityEngine.Debug.LogError(typeof(BrainMgr).Name + ": invalid brain section");
			// On a bad tag or version the stream is rewound to where this section began, so the
			// caller's position is unchanged.
			stream.Position = start;
			return false;
		}
		int version = formatter.Deserialize<int>(stream);

		if (version != SAVE_VERSION)
		{
			UnityEngine.Debug.LogWarning(typeof(BrainMgr).Name + ": trying to load from an older version");
			stream.Position = start;
			return false;
		}

		// NB QUESTIONS
		int nb = formatter.Deserialize<int>(stream);

		for (int i = 0; i < nb; ++i)
		{
			// CONTENT SIZE
			string qname = formatter.Deserialize<string>(stream);
			long contentSize = formatter.Deserialize<long>(stream);
			// The end of each record is fixed before loading, and the stream is moved there
			// afterwards, so an unknown title, a length of 0 or a Load that reads less or more
			// still leaves the stream at the next record.
			long next = stream.Position + contentSize;

			// FIND & LOAD
			for (int j = 0; contentSize > 0 && j < questionsList.Length; ++j)
			{
				if (questionsList[j].GetMainTitle().key == qname)
				{
					if (!questionsList[j].Load(stream, formatter))
					{
						UnityEngine.Debug.LogWarning(typeof(BrainMgr).Name + ": " + qname + " can't be loaded");
					}
					break;
				}
			}

			// NEXT QUESTION
			stream.Position = next;
		}

		// Questions that are not Opened recompute their game values after loading.
		for (int j = 0; j < questionsList.Length; ++j)
		{
			if (questionsList[j].state != BrainQuestion.State.Opened)
			{
				questionsList[j].UpdateGameValues();
			}
		}

		SortList();

		// OK
		return true;
	}

	public void Reset()
	{
		for (int j = 0; j < questionsList.Length; ++j)
		{
			questionsList[j].Reset();
		}
	}

	/// <summary>
	/// Created in Awake and used by SortList.
	/// </summary>
	IComparer comparer;

    /// <summary>
    /// Action list loaded in Awake and run once before each pending question opens.
    /// </summary>
    ActionListAsset commonBrain;
    AC.PlayerInteraction playerInteraction;
    /// <summary>
    /// Set true when interaction stops before opening; in this file it is cleared only through the
    /// BrainLaunchedInProgress setter.
    /// </summary>
    bool brainLaunchedInProgress = false;
}
