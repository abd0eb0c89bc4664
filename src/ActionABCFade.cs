using UnityEngine;
using AC;

#if UNITY_EDITOR

using UnityEditor;

#endif

[System.Serializable]
public class ActionABCFade : Action

{
	public FADE fadeType;

	private bool fadeTerminated = false;

	#region constructor
	public ActionABCFade()
	{
		this.isDisplayed = true;
		title = "Camera: FadeABC";
	}
	#endregion // constructor

	#region run
	public override float Run()
	{
		if (!isRunning)
		{
			Fade.Start(fadeType, ABC_GameMode.FadeDuration, FadeTerminated);

			isRunning = true;
			fadeTerminated = false;

			return 0.2f;
		}
		else
		{
			if (fadeTerminated)
			{
				isRunning = false;

				return 0f;
			}
			else
				return 0.2f;
		}
	}

	private void FadeTerminated(FADE fade)
	{
		fadeTerminated = true;
		SOLMEREN.GameState state = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState;
		if ((state != null) && state.WaitingFadeIn)
		{
			state.FadeTerminated(FADE.IN);
		}
	}
	#endregion // run
}
