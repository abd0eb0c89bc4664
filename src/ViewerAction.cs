using UnityEngine;
using AC;

#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
/// <summary> Action used for begin an viewer </summary>
public class ActionBeginCloseUp : ActionObservation<CloseUpState>
{
	//! Closeup camera
	public int			constantID2;
	public int			cameraID = -1;
	public _Camera		camera;

	//! Enter, exit action list
	public ActionListAsset	enterActionList;
	public ActionListAsset	exitActionList;

	//! Should I hide the character when enterring closeup
	public bool	hideCharacter = true;

	/// <summary> Constructor </summary>
	public ActionBeginCloseUp()
	{
		isDisplayed = true;
		title = "Gameplay: Start Closeup";
	}

	/// <summary> Assign variable from file @override </summary>
	public override void AssignValues(System.Collections.Generic.List<ActionParameter> parameters)
	{
		base.AssignValues(parameters);
		camera = AssignFile<_Camera>(parameters, cameraID, constantID2, camera);
	}

	/// <summary> Execution of the action @override </summary>
	public override float Run()
	{
		Galnovo.GameMode gameMode = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode;

		// Do not start closeup if already executed (needed because of old save)
		if (!(gameMode.CurrentState is CloseUpState))
		{
			object[] parameters = new object[4];
			parameters[0] = CloseUpController.Get(linkedController, camera, enterActionList, exitActionList, hideCharacter);
			parameters[1] = enterActionList;
			parameters[2] = exitActionList;
			parameters[3] = hideCharacter;

			// Load the viewer in the GameState
			if (camera != null)
			{
				var closeUpState = gameMode.CurrentState as CloseUpState;
				if (closeUpState == null || closeUpState.closeUpCamera != camera)
					Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.ChangeState<CloseUpState>(parameters);
			}
			else
				Galnovo.Log.Error("No Close Up Camera specified in action " + title);
		}

		return 0f;
	}
}

[System.Serializable]
/// <summary> Action used for begin interrogatory </summary>
public class ActionBeginInterrogatory : ActionObservation<InterrogatoryState>
{
	//! Interrogatory (Special or not)
	public int					interrogatoryID;
	public int					conversationID;
	public bool					isSpecial;
	public InterrogatoryController	interrogatory;

	public ActionBeginInterrogatory()
	{
		isDisplayed = true;
		title = "Gameplay: Start Interrogatory";
	}

	override public void AssignValues()
	{
		base.AssignValues();

		// Retrieve the interrogatory
		if (isAssetFile)
			interrogatory = AC.Serializer.returnComponent<InterrogatoryController>(parameterID);
	}

	/// <summary> Execution of the action @override </summary>
	public override float Run()
	{
		// Check if special interrogatory or not
		if (isSpecial)
		{
			CurrentState.StartInterrogatory();
			return 0f;
		}
		else
		{
			// Check if the interrogatory exists
			if (linkedController == null)
			{
				Galnovo.Log.Error("Missing Interrogatory in Action");
				return 0f;
			}

			// Call the super function
			return base.Run();
		}
	}
}
