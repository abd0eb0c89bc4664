/*
 * Base class for puzzle hotspots that turns player input into a small state machine and launches
 * action list assets when a puzzle step completes. Awake and OnDisable reset the state to
 * Inactive, and Activate moves it to Active. From then on, Update calls the subclass's
 * SpecificInteraction every frame until the state drops back to Inactive. RunActionList sends
 * parameters, starts the list and enters ActionListLaunched, and Update returns to Inactive once
 * that list stops running. Changes to Active, Inactive or the value of Count are reported to the
 * current PuzzleState.
 */
using UnityEngine;
using AC;
using Galnovo;
using SOLMEREN;
using System.Collections.Generic;

public abstract class PuzzleHotspot : Hotspot 
{
	#region attributs
	/// <summary>
	/// Subclasses continue this numbering at 3, so their first extra state shares the value of
	/// Count.
	/// </summary>
	public enum State
	{
		Inactive,
		Active,
		ActionListLaunched,
		Count
	};

	public ActionListAsset actionList;
	public List<ActionParameter> localParameters = new List<ActionParameter>();

	protected PlayerInput playerInput;
	protected RuntimeActionList runtimeActionList;
	public bool isFree;
	protected int currentState = (int)State.Inactive;

	/// <summary>
	/// The setter acts only on an actual change. Because Count is 3, subclass states numbered 3
	/// (Moving, Sticking) are reported too, while ActionListLaunched is not.
	/// </summary>
	public int CurrentState
	{
		get
		{
			return currentState;
		}

		set
		{
			if ( currentState != value )
			{
				currentState = value;

				if ( ( currentState == (int)State.Active ) || ( currentState == (int)State.Inactive ) || ( currentState == (int)State.Count ) )
				{
					PuzzleState puzzleState = GameManager.Instance.GameMode.CurrentState as PuzzleState;
					if(puzzleState)
						puzzleState.UpdateHotspotState(this, currentState);
				}
			}
		}
	}

	#endregion

	#region publicmethods

	public abstract void SpecificInteraction();

	protected override void Awake() 
	{
		base.Awake();

		interactionSource = InteractionSource.AssetFile;
		CurrentState = (int)State.Inactive;
		// Input is read from the PlayerInput on the object tagged as the game engine, and both
		// subclasses rely on it being set here.
		playerInput = GameObject.FindWithTag(Tags.gameEngine).GetComponent<PlayerInput>();
	}

	public override void OnDisable ()
	{
		base.OnDisable();
		CurrentState = (int)State.Inactive;
	}

	protected Button button;

	protected void SetButtonIcon(int icon)
	{
		if (button == null)
			button = new Button();
		button.iconID = icon;
	}

	public virtual void Init() 
	{
		ChangeLayer();

		provideUseInteraction = (actionList!=null);
	}

	/// <summary>
	/// The else branch also runs while the launched list is still going, so SpecificInteraction
	/// sees ActionListLaunched and has to guard against it itself.
	/// </summary>
	protected virtual void Update()
	{
		// check end of current state
		if (CurrentState>(int)State.Inactive)
		{
			// if state == (in progress).  check actionlist
			if (CurrentState == (int)State.ActionListLaunched && !ActionListManager.instance.IsListRunning(runtimeActionList))
			{
				CurrentState = (int)State.Inactive;
			}
			else
				SpecificInteraction();
		}
	}

	public virtual void Activate(float _distance) 
	{
		if ( CurrentState == (int)State.Inactive )
			CurrentState = (int)State.Active;
	}

	/// <summary>
	/// Launching is refused only while the current mode state is a GameState with an exit in
	/// progress; any other state allows it.
	/// </summary>
	protected bool CanLaunchActionList()
	{		
		SOLMEREN.GameState abcState = GameManager.Instance.GameMode.CurrentState as SOLMEREN.GameState;
		if (abcState && abcState.ExitInProgress)
			return false;

		return true;
	}

	protected void RunActionList()
	{
		if( CanLaunchActionList() )
		{
			actionList.SendParameters( localParameters, true );
			// The runtime handle is kept so Update can tell when this list has finished.
			runtimeActionList = AdvGame.RunActionListAsset(actionList);
			CurrentState = (int)State.ActionListLaunched;
		}
	}

	protected void RunActionList(ActionListAsset actionListAsset, List<ActionParameter> parameters)
	{
		if( CanLaunchActionList() )
		{
			actionListAsset.SendParameters( parameters, true );
			runtimeActionList = AdvGame.RunActionListAsset(actionListAsset);
			CurrentState = (int)State.ActionListLaunched;
		}
	}

	/// <summary>
	/// Reparents the hotspot under linkedMesh, then uses the Hotspot layer only when there is an
	/// action list or an inventory button to respond to, otherwise Default.
	/// </summary>
	public virtual void ChangeLayer()
	{
		if (linkedMesh!=null)
		{
			// link to parent mesh
			transform.parent = linkedMesh;
		}

		// Set layer depending on clickable state
		if ((actionList == null) && (invButtons.Count == 0))
			gameObject.layer = LayerMask.NameToLayer("Default");
		else
			gameObject.layer = LayerMask.NameToLayer("Hotspot");
	}

	#endregion

	#region virtualmethods

	/// <summary>
	/// The default has nothing to move, and the default CheckEnd reports the puzzle as already
	/// finished.
	/// </summary>
	public virtual void Resolve(float endValue, float endNotch)
	{
	}

	public virtual bool CheckEnd(float endValue, float endNotch)
	{
		return true;
	}

	#endregion

	#region overridesmethods

	public override int InteractionCount () 
	{ 
		return 1;
	}

	public override bool HasContextUse() 
	{
		return true;
	}

	public override Button GetSingleInteraction() 
	{ 
		return button; 
	}

	public override void ShowHotspotInputGUI ()
	{
		if (MainHUD.instance == null) { return; }
		// Icon 7 or 9 selects tutorial 1 and any other icon selects tutorial 2;
		// HideHotspotInputGUI sets it back to 0.
		if (button.iconID == 7 || button.iconID == 9)
			MainHUD.instance.SetPuzzleTuto(1);
		else
			MainHUD.instance.SetPuzzleTuto(2);
	}

	public static void HideHotspotInputGUI ()
	{
		if (MainHUD.instance == null) { return; }
		MainHUD.instance.SetPuzzleTuto(0);
	}

	#endregion
}
