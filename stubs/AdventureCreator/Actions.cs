// Stand-in for Adventure Creator: the Action base classes (run, wait, skip, branch, parameters) and the stock actions the game names.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	/// <summary>
	/// Each action resolves its scene objects in AssignValues, where AssignFile prefers a
	/// GameObject parameter, then a constant ID (a non-zero parameter intValue replacing the
	/// action's own), then the serialized field. Run is then polled until isRunning clears. End
	/// turns the chosen ResultAction into the next index in the list, or -1 to stop. ActionCheck
	/// chooses between its true and fail settings by the result of CheckCondition.
	/// </summary>
	public enum ResultAction { Continue, Stop, Skip, RunCutscene }
	public enum ParameterType { GameObject, InventoryItem, GlobalVariable, LocalVariable, String, Float, Integer, Boolean, UnityObject }

	[System.Serializable]
	public class ActionParameter
	{
		public int ID;
		public string label = "";
		public ParameterType parameterType = ParameterType.GameObject;
		public int intValue = -1;
		public float floatValue;
		public string stringValue = "";
		public GameObject gameObject;
		public Object objectValue;

		public ActionParameter()
		{
		}

		public ActionParameter(int id)
		{
			ID = id;
		}

		public void CopyValues(ActionParameter other)
		{
			parameterType = other.parameterType;
			intValue = other.intValue;
			floatValue = other.floatValue;
			stringValue = other.stringValue;
			gameObject = other.gameObject;
			objectValue = other.objectValue;
		}
	}

	[System.Serializable]
	public class Action : ScriptableObject
	{
		public string title = "";
		public bool isDisplayed;
		public bool isRunning;
		public bool isAssetFile;
		public float defaultPauseTime = 0.1f;
		public ResultAction endAction = ResultAction.Continue;
		public int skipAction = -1;
		public ActionListAsset linkedAsset;
		[System.NonSerialized] public ActionList parent;

		// One step of the action: returns the seconds to wait; while isRunning stays set, Run is called again after it.
		public virtual float Run()
		{
			return 0f;
		}

		public virtual void Skip()
		{
			Run();
			isRunning = false;
		}

		public virtual void AssignValues(List<ActionParameter> parameters)
		{
			AssignValues();
		}

		public virtual void AssignValues()
		{
		}

		// Index of the next action in the list, or -1 to stop the list.
		public virtual int End(List<Action> actions)
		{
			return GetEnding(endAction, skipAction, linkedAsset, actions);
		}

		protected int GetEnding(ResultAction result, int skip, ActionListAsset asset, List<Action> actions)
		{
			switch (result)
			{
				case ResultAction.Stop:
					return -1;
				case ResultAction.Skip:
					return skip;
				case ResultAction.RunCutscene:
					if (asset != null)
					{
						AdvGame.RunActionListAsset(asset);
					}
					return -1;
			}
			return actions.IndexOf(this) + 1;
		}

		protected ActionParameter GetParameterWithID(List<ActionParameter> parameters, int id)
		{
			if (parameters != null && id >= 0)
			{
				foreach (ActionParameter p in parameters)
				{
					if (p.ID == id)
					{
						return p;
					}
				}
			}
			return null;
		}

		protected GameObject AssignFile(List<ActionParameter> parameters, int parameterID, int constantID, GameObject field)
		{
			ActionParameter p = GetParameterWithID(parameters, parameterID);
			if (p != null && p.parameterType == ParameterType.GameObject)
			{
				if (p.gameObject != null)
				{
					return p.gameObject;
				}
				if (p.intValue != 0)
				{
					constantID = p.intValue;
				}
			}
			if (constantID != 0)
			{
				ConstantID found = ConstantID.Find(constantID);
				if (found != null)
				{
					return found.gameObject;
				}
			}
			return field;
		}

		protected T AssignFile<T>(List<ActionParameter> parameters, int parameterID, int constantID, T field) where T : Component
		{
			GameObject go = AssignFile(parameters, parameterID, constantID, (GameObject)null);
			T c = go != null ? go.GetComponent<T>() : null;
			return c != null ? c : field;
		}

		protected T AssignFile<T>(int constantID, T field) where T : Component
		{
			return AssignFile(null, -1, constantID, field);
		}
	}

	[System.Serializable]
	public class ActionCheck : Action
	{
		public ResultAction resultActionTrue = ResultAction.Continue;
		public ResultAction resultActionFail = ResultAction.Stop;
		public int skipActionTrue = -1;
		public int skipActionFail = -1;
		public ActionListAsset linkedAssetTrue;
		public ActionListAsset linkedAssetFail;

		public virtual bool CheckCondition()
		{
			return false;
		}

		public override int End(List<Action> actions)
		{
			return ProcessResult(CheckCondition(), actions);
		}

		protected int ProcessResult(bool result, List<Action> actions)
		{
			return result ? GetEnding(resultActionTrue, skipActionTrue, linkedAssetTrue, actions) : GetEnding(resultActionFail, skipActionFail, linkedAssetFail, actions);
		}
	}

	[System.Serializable]
	public class ActionSpeech : Action
	{
		public bool isPlayer;
		public Char speaker;
		public int constantID;
		public int parameterID = -1;
		public string messageText = "";
		public int lineID = -1;
		public bool isBackground;
		public float waitTimeOffset;
		protected SpeechManager speechManager;
		protected Dialog dialog;
		protected StateHandler stateHandler;
		protected bool stopAction;
		protected bool splitDelay;
		protected int splitNumber;
		protected float endTime;

		public override void AssignValues(List<ActionParameter> parameters)
		{
			speaker = AssignFile(parameters, parameterID, constantID, speaker);
			if (isPlayer)
			{
				speaker = KickStarter.player;
			}
			speechManager = KickStarter.speechManager;
			dialog = KickStarter.dialog;
			stateHandler = KickStarter.stateHandler;
		}

		public override float Run()
		{
			if (dialog == null)
			{
				AssignValues(null);
			}
			if (!isRunning)
			{
				isRunning = true;
				endTime = Time.time + StartSpeech();
				if (isBackground)
				{
					isRunning = false;
				}
				return defaultPauseTime;
			}
			if (dialog.isMessageAlive || Time.time < endTime)
			{
				return defaultPauseTime;
			}
			isRunning = false;
			return 0f;
		}

		public override void Skip()
		{
			dialog.KillDialog(true);
			isRunning = false;
		}

		protected virtual float StartSpeech()
		{
			return dialog.StartDialog(speaker, messageText, isBackground);
		}
	}

	[System.Serializable]
	public class ActionCamera : Action
	{
		public int constantID;
		public int parameterID = -1;
		public _Camera linkedCamera;
		public bool returnToLast;
		public float transitionTime;
		public bool willWait;

		public override void AssignValues(List<ActionParameter> parameters)
		{
			linkedCamera = AssignFile(parameters, parameterID, constantID, linkedCamera);
		}

		public override float Run()
		{
			if (isRunning)
			{
				isRunning = false;
				return 0f;
			}
			MainCamera main = KickStarter.mainCamera;
			_Camera target = returnToLast ? main.lastNavCamera : linkedCamera;
			if (target != null)
			{
				main.SetGameCamera(target, transitionTime);
				isRunning = willWait && transitionTime > 0f;
			}
			return isRunning ? transitionTime : 0f;
		}
	}

	[System.Serializable]
	public class ActionRunActionList : Action
	{
		public ActionListAsset actionList;
		public ActionListAsset invActionList;

		public override float Run()
		{
			if (actionList != null)
			{
				AdvGame.RunActionListAsset(actionList);
			}
			return 0f;
		}
	}

	[System.Serializable]
	public class ActionTeleport : Action
	{
		public int obToMoveID;
		public int markerID;
		public int markerParameterID = -1;
		public bool isPlayer;
		public GameObject obToMove;
		public Marker teleporter;

		public override void AssignValues(List<ActionParameter> parameters)
		{
			obToMove = AssignFile(parameters, -1, obToMoveID, obToMove);
			teleporter = AssignFile(parameters, markerParameterID, markerID, teleporter);
			if (isPlayer && KickStarter.player != null)
			{
				obToMove = KickStarter.player.gameObject;
			}
		}

		public override float Run()
		{
			if (obToMove != null && teleporter != null)
			{
				Char c = obToMove.GetComponent<Char>();
				if (c != null)
				{
					c.Teleport(teleporter.transform.position);
					c.SetRotation(teleporter.transform.rotation);
				}
				else
				{
					obToMove.transform.position = teleporter.transform.position;
					obToMove.transform.rotation = teleporter.transform.rotation;
				}
			}
			return 0f;
		}
	}

	[System.Serializable]
	public class ActionInventorySet : Action
	{
		public InvAction invAction = InvAction.Add;
		public int invID;
		public int amount = 1;

		public override float Run()
		{
			RuntimeInventory inv = KickStarter.runtimeInventory;
			if (inv != null)
			{
				if (invAction == InvAction.Add)
				{
					inv.Add(invID, amount, false, -1);
				}
				else
				{
					inv.Remove(invID, amount);
				}
			}
			return 0f;
		}
	}

	[System.Serializable]
	public class ActionConversation : Action
	{
		public int constantID;
		public int parameterID = -1;
		public Conversation conversation;

		public override void AssignValues(List<ActionParameter> parameters)
		{
			conversation = AssignFile(parameters, parameterID, constantID, conversation);
		}

		public override float Run()
		{
			if (conversation != null)
			{
				conversation.Interact();
			}
			return 0f;
		}
	}
}
