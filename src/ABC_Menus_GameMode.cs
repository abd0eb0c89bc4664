/*
 * Drives the menu scene with a single MenusState, steering the MenuMode menu flow and controlling
 * the title music. Awake locks game-mode loading, and Start releases it after picking the first
 * menu, resetting the player and clearing stored level data, inventory and variables. Update does
 * nothing until Start has finished, then ticks the menus each frame.
 */
using UnityEngine;
using System.Collections;
using AC;
using Galnovo;
using Hashtable = System.Collections.Hashtable;

public class ABC_Menus_GameMode : ABC_GameMode
{

    // a bit ugly, but need to make sure the splash image will not be drawn more than once 
    // in all cases
    static bool m_splashDisplayed = false;
    /// <summary>
    /// Ticks the fade and renders the main camera immediately, outside the normal frame loop; it
    /// does nothing if either is missing.
    /// </summary>
    public void ForceFadeUpdateAndRender() {
        if(Camera.main != null && MonoBehaviourSingleton<Fade>.instance != null)
        {
            MonoBehaviourSingleton<Fade>.instance.Update();
            Camera.main.Render();
        }
    }


    #region Music Section

    SoundSequenceController mainMusic;
	/// <summary>
	/// Set only at the end of Start, and Update returns early until then.
	/// </summary>
	bool m_startDone = false;

    #endregion

    
    #region Frame Update

    void Awake()
	{
        m_startDone = false;
		// Locked here and released at the end of Start, so the lock covers the whole setup.
		LoadingManager.LoadLockGameMode(true);
		
		base.Awake();
	}

	private void RetrieveMainMusic()
	{
	    if ( mainMusic == null )
	    {
	        // Found by object name and cached once found; if the object is absent,
	        // ControlMainMusic does nothing.
	        GameObject mainmenuobj = GameObject.Find("ABC_Main_Title");
            if (mainmenuobj)
			   mainMusic = mainmenuobj.GetComponent<SoundSequenceController>();
	    }
	}
	#region Setup

    protected override void Start()
	{
		base.Start();
		
        ChangeState<MenusState>();

		MenuMode.Menus.Init();

        // if we came from boot, check if we went already through the disclaimer
	    if ( MenuMode.Menus.next == -1 )
	    {
	        // A next value of -1 means no menu was requested. The disclaimer shows only on the
	        // first visit, because m_splashDisplayed is static and stays true for later loads.
	        MenuMode.Menus.SwitchTo( m_splashDisplayed ? MenuMode.MENU.MAIN : MenuMode.MENU.DISCLAIMER );
	    }
        m_splashDisplayed = true;

		MenuMode.Menus.Update();
		
		LevelStorage storage = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<LevelStorage>();
        // Resets the player and clears all level data, then runs Awake again on inventory and
        // variables to reinitialise them.
        KickStarter.ResetPlayer(null, 0, true, Quaternion.identity);

        storage.ClearAllLevelData();
        storage.GetComponent<RuntimeInventory>().Awake();
        storage.GetComponent<RuntimeVariables>().Awake();
		
		LoadingManager.LoadLockGameMode(false);
        m_startDone = true;

    }

    #endregion
	#region Terminate

    void OnDestroy()
	{
	    MenuMode.Menus.Term();
    }


    protected override IEnumerator Load()
    {
        System.Type[] states =
		{
			typeof(MenusState)
		};
		yield return StartCoroutine(CreateStates(states));
	}

    #endregion


	public override void StartScene() {
		base.StartScene();
	}

	#endregion

	protected override void Update()
	{
		// Keeps menus from updating before Start has initialised them.
		if(m_startDone == false)
			return;
		base.Update();

		MenuMode.Menus.Update();
	}
	
    #region DBG GUI
    private void OnGUI()
	{

    }
    #endregion

    #region Music management
	
	public void ControlMainMusic(bool play)
	{
		RetrieveMainMusic();
	   if(mainMusic != null)
	   {
	       if(play)
	       {
				mainMusic.Play();
	       }
	       else
	       {
				mainMusic.Stop();
	       }
	   }
    }

    #endregion
}
