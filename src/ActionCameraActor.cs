using UnityEngine;
using AC;

#if UNITY_EDITOR

using UnityEditor;

#endif

[System.Serializable]
public class ActionCameraActor : Action
{
	public	int			objectID;
	public	int			paramID;
	[SerializeField]
	private GameObject	mTarget;
	public	string		newActorName;
	public	bool		backToPlayer;
	[SerializeField]
	private bool		bInstant;

	// Internal
	private GameObject	targetGameObject = null;

	public ActionCameraActor()
	{
		this.isDisplayed = true;
		title = "Camera: Change Actor";
	}

	override public float Run()
	{
		// Change the actor according to given target
		if (!isRunning)
		{
			isRunning = true;

			if (backToPlayer)
				CameraKeyManager.instance.ChangeActor(KickStarter.player.gameObject, false);
			else
			{
				if (mTarget != null)
					CameraKeyManager.instance.ChangeActor(mTarget, false);
				else if (!string.IsNullOrEmpty(newActorName))
				{
					Galnovo.Log.Warning("Action Change Actor - Using obsolete Actor Name, please update!");
					GameObject target = GameObject.Find(newActorName);
					if (target != null)
						CameraKeyManager.instance.ChangeActor(target, false);
					else
						Galnovo.Log.Error("Could not find actor " + newActorName);
				}
				else
					Galnovo.Log.Error("Missing Target for Action Change Actor");

			}

			return 0.1f;
		}

		isRunning = false;
		return 0.1f;
	}

	#region edition
	void OnFocus()
	{
	}
	#endregion // edition

	#region parameters
	override public void AssignValues(System.Collections.Generic.List<ActionParameter> parameters)
	{
		base.AssignValues(parameters);

		mTarget = AssignFile(parameters, paramID, objectID, mTarget);
	}
#endregion // parameters
}
