using UnityEngine;
using System.Collections.Generic;
using AC;

#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class ActionGALNOVOSound : Action
{
	public int constantID;
	public int paramID;
	public Galnovo.SoundSequenceController controller;
	public Control soundAction;
	public Fade soundFade;
	public	bool pauseUntilFinish;
	private int		soundBrokenProtec;
	private float	runningTime = 0f;		///<Used to check if the sound engine is buggin

	public ActionGALNOVOSound()
	{
		this.title = "Engine: Galnovo Play Sound";
		this.isDisplayed = true;
	}

	override public void AssignValues(List<ActionParameter> parameters)
	{
		controller = AssignFile <Galnovo.SoundSequenceController> (parameters, paramID, constantID, controller);
	}

	public enum Control
	{
		Play,
		Stop
	};
	public enum Fade { None, Fade }

	override public float Run()
	{
		if (!isRunning)
		{
			if (controller == null)
			{
				Debug.LogWarning("No sound found");
				isRunning = false;
				return 0.0f;
			}
			switch (soundAction)
			{
				case Control.Play:
					controller.Play();
					if (pauseUntilFinish)
					{
						isRunning = true;
						soundBrokenProtec = 2;
						runningTime = 0f;
						return 0.1f;
					}
					break;
				case Control.Stop:
					controller.Stop();
					break;
				default:
					break;
			}
		}
		else
		{
			if (controller.isPlaying)
			{
				runningTime += Time.deltaTime;
				if((runningTime > 0.5f) && (controller.GetAudioTime() == 0f)){
					soundBrokenProtec--;
					if(soundBrokenProtec == 0){
						Debug.LogError("Sound Engine broken, skip");
						isRunning = false;
						return 0f;
					}
				}

				return 0.1f;
			}
			else
			{
				isRunning = false;
				return 0;
			}
		}
		return 0f;
	}
}
