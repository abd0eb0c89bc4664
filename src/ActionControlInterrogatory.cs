/*
 * An action that applies cuts to the running interrogatory and, unless it runs in the background,
 * waits for the interrogatory's lerp length. It exits at once outside that state, with zero cuts,
 * or when the cuts leave currentCut unchanged.
 */
using UnityEngine;
using AC;


[System.Serializable]
public class ActionControlInterrogatory : Action
{
	public ActionControlInterrogatory ()
	{
		this.isDisplayed = true;
		title = "Gameplay: Control Interrogatory";
	}

    public int cutsToApply = 0;

    [SerializeField]
    private bool bBackground = false;


	override public float Run ()
	{
        base.Run();

        var gamestate = Galnovo.GameManager.Instance.GameMode.CurrentState as InterrogatoryState;
        if (gamestate == null)
        {
            Galnovo.Log.Error("GameState is not Interrogatory, cannot perform action");
            return 0f;
        }

        if (cutsToApply == 0)
        {
            return 0f;
        }

        if (!isRunning)
        {
            int oldCut = gamestate.currentCut;
            gamestate.ApplyCuts(cutsToApply);

            // if we did not change cut, exit
            if (gamestate.currentCut == oldCut)
            {
                return 0f;
            }

            if (bBackground)
            {
                return 0f;
            }

            isRunning = true;
            // Run is called again after lerpLength; that call takes the else branch, clears
            // isRunning and ends the action.
            return gamestate.currentInterrogatory.lerpLength;
        }
        else
        {
            isRunning = false;
            return 0f;
        }
	}
}
