using UnityEngine;
using AC;
using System.Collections.Generic;

using MAP = ABCLoadingManager.KINEMATICS_MAPS;

 /**
  * <summary>
  * Loads a scene by its name instead by its numerical id
  * </summary>
  */
[System.Serializable]
public class ActionChangeSceneByName : Action
{
    public enum ActionState
    {
        Enter,
        Fade,
        Exit
    }
	//---------------------------------------------------------------------------------------------
	#region PublicVariables

    public string SceneName;
    public MAP MapsToDisplay = MAP.NONE;

    private ActionState m_eState = ActionState.Enter;

	#endregion


	//---------------------------------------------------------------------------------------------
	#region Constructors

	public ActionChangeSceneByName ()
	{
		isDisplayed = true;
		title = "Custom: Change scene by name";
	}

    /// <summary>
    /// We use AssignValues to put back the action in the enter state
    /// If we do not do this, when we return in this chapter, the action will not be able to start
    /// </summary>
    /// <param name="parameters"></param>
    override public void AssignValues(List<ActionParameter> parameters)
    {
        base.AssignValues(parameters);

        // Fix the pb when exiting a chapter, you would not be able to reenter it due to internal state
        m_eState = ActionState.Enter;
    }
	#endregion


	//---------------------------------------------------------------------------------------------
	#region PublicFunctions


    public override float Run()
    {
         base.Run();

         // Start the fade out and disable input
         // Let the action finish its job after the fade to send the characters at the new globals destination
        if (m_eState == ActionState.Enter && !isRunning)
        {
            Fade.Start(FADE.OUT, ABC_GameMode.FadeDuration, FadeFinished);
            m_eState = ActionState.Fade;

            isRunning = true;
            return 0.2f;
        }
        else if (m_eState == ActionState.Fade)
        {
            return 0.2f;
        }
        else if (m_eState == ActionState.Exit)
        {
            isRunning = false;
            return 0f;
        }

        return 0f;
    }


    virtual public void FadeFinished(FADE fade)
    {
        SceneChanger sceneChanger = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<SceneChanger>();

        sceneChanger.ChangeScene(SceneName, true, MapsToDisplay);

        m_eState = ActionState.Exit;
    }
	#endregion

    

    

    
}
