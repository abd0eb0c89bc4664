using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using AC;

public class NavigationState : SOLMEREN.GameState
{
	ABC_InGame_GameMode mGameMode;
    #region Fields (1) 

	private SaveState m_eSave = SaveState.UnAvailable;
	private enum SaveState { Available, InProgress, UnAvailable }
    #endregion Fields 

    #region Methods (6) 

    protected override bool Init(params object[] userdata)
    {
        bool bInited = base.Init(userdata);
		if (bInited)
		{
			mGameMode = Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode;
		}
		return bInited;
    }
    
    protected override void Enter(FSMState stateFrom)
    {
        base.Enter(stateFrom);
		
		if (StateHandler.PadInput)
		{
			PlayerInput.instance.cursorIsLocked = true;
			PlayerInput.instance.NeedToResetPointer = true;
		}
		else
			PlayerInput.instance.cursorIsLocked = false;
    }
    
    protected override void Exit(FSMState stateTo)
    {
        // Cancel any current save
        StopCoroutine("SaveNow");
		if (StateHandler.PadInput)
			PlayerInput.instance.cursorIsLocked = false;
        
        base.Exit(stateTo);
    }
	
	private void Start()
	{
		
	}

	private void Update()
	{
		if (Profils.current != null)
			Profils.current.datas.MonitorNotifications();
		
		if( CanSave() && m_eSave != SaveState.InProgress)
		{
			m_eSave = SaveState.InProgress;
			StartCoroutine( "SaveNow" );
		}
	}

    /// <summary>
    /// Start save process.  Such a simple coroutine to make sure we only initiate the save at most
    /// once every 0.5 seconds and only when we feel it'll be executed (when save handling is available)
    /// </summary>
    private IEnumerator SaveNow()
    {
        yield return new WaitForSeconds(0.5f);

        if (CanSave())
        {
            m_eSave = SaveState.UnAvailable;
            Singleton<SaveManager>.Instance.SaveGame();
        }
        else
        {
            m_eSave = SaveState.Available;
        }
    }

    /// <summary>
    /// Determine if the game can be saved or not.
    /// </summary>
    private bool CanSave()
    {
        return m_eSave != SaveState.UnAvailable &&
            !ActionListManager.instance.AreActionListsRunning() &&
            (PlayerInput.instance == null || PlayerInput.instance.activeConversation == null) &&
            !ExitInProgress;
    }

    #endregion Methods 



    public override void FadeTerminated(FADE fade)
    {
        base.FadeTerminated(fade);

		if (fade == FADE.IN)
        {
			mGameMode.SetNavigation(true);
			// (Start checking for save availability)
            m_eSave = SaveState.Available;
		}
    }
} //class
