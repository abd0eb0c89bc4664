/*
 * Runs a reconstitution scene on top of the cinematic game mode. Start shows the reconstitution
 * menu before the base startup. Load adds that menu plus the help and title menus after the base
 * loading, and CreateState builds only a ReconstitutionState. ChangeState looks up the data for
 * the configurator's current scene and enters the state with it, and Dispose clears the shared
 * settings.
 */
using UnityEngine;
using System.Collections;
using Galnovo;
using AC;

public class ABC_Reconstitution_GameMode : ABC_Cinematic_GameMode
{
    public bool showDebug = false;

    // ref to our state for easy access
    private ReconstitutionState mReconState;

    protected override void Start()
    {
        // Shown before base.Start runs.
        Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.RECONSTITUTION_MAIN), true);

        base.Start();
    }

    public override void Dispose()
    {
        base.Dispose();

        // Settings are cleared only after the base disposal.
        ReconstitutionSettings.Clear();
    }

    #region Loading

    protected override IEnumerator Load()
    {
        // Base loading completes first, then the three menus load one after another.
        yield return StartCoroutine(base.Load());
        yield return StartCoroutine(Singleton<Galnovo.UIManager>.Instance.LoadMenu(UIGameDescExt.Val(UIGameDesc.Menu.RECONSTITUTION_MAIN)));
        yield return StartCoroutine(Singleton<Galnovo.UIManager>.Instance.LoadMenu(UIGameDescExt.Val(UIGameDesc.Menu.HELP)));
		yield return StartCoroutine(Singleton<Galnovo.UIManager>.Instance.LoadMenu(UIGameDescExt.Val(UIGameDesc.Menu.GAMEMODE_TITLE)));
    }

    protected override void ChangeState()
    {
        // get our data, it is stored somewhere by the platform

        ReconstitutionSettings settings = ReconstitutionSettings.Get;
        // If the settings or the scene data are missing, an error is logged, no state is entered
        // and mReconState stays null.
        if (settings != null)
        {
            ReconstitutionData data = settings.GetSceneData(Singleton<ABCGameConfigurator>.Instance.CurrentScene);
            if (data != null)
            {
				ChangeState<ReconstitutionState>(data);
                // Cached after the change so the state can be reached without casting.
                mReconState = (this.CurrentState as ReconstitutionState);
            }
            else
            {
                Log.Error("No reconstitution data for this scene");
            }
        }
        else
        {
            Log.Error("Missing Reconstitution Settings");
        }
    }

	protected override IEnumerator CreateState()
	{
		System.Type[] states =
		{
			typeof( ReconstitutionState ),
		};
		
		yield return StartCoroutine(CreateStates(states));
	}

    #endregion
}
