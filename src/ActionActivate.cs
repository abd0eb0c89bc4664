using UnityEngine;
using System.Collections.Generic;
using AC;

#if UNITY_EDITOR
using UnityEditor;
#endif


[System.Serializable]
public class ActionActivate : Action
{
	public int constantID;
	public GameObject obToAffect;
	public int parameterID = -1;
	public ActState actState;

	protected StateHandler stateHandler;

	public ActionActivate()
	{
		this.isDisplayed = true;
		title = "Object: Activation";
	}

	public enum ActState { Enable, Disable };

	override public void AssignValues(List<ActionParameter> parameters)
	{
		// The object can be activated only if the object is not active or the desactivated object list
		if (actState == ActState.Disable)
			obToAffect = AssignFile(parameters, parameterID, constantID, obToAffect);
		else
		{
			// Check in the singleton if this game object was saved as unactive
			foreach (var gameObject in Galnovo.Singleton<ABCGameConfigurator>.Instance.DeactivatedObjects)
			{
				if (gameObject)
				{
					var constantID = gameObject.GetComponent<ConstantID>();
					if (constantID && constantID.constantID == this.constantID)
					{
						this.obToAffect = gameObject;
						break;
					}
				}
			}
		}

		if (GameObject.FindWithTag(Tags.persistentEngine) && GameObject.FindWithTag(Tags.persistentEngine).GetComponent<StateHandler>())
		{
			stateHandler = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<StateHandler>();
		}
	}

	override public float Run()
	{
		bool activate = false;

		if (actState == ActState.Enable)
			activate = true;

		if (obToAffect && obToAffect.activeSelf != activate)
		{
			// Activate the object
			if (!activate)
				Galnovo.Singleton<ABCGameConfigurator>.Instance.AddDeactivatedObject(obToAffect);
			else
				Galnovo.Singleton<ABCGameConfigurator>.Instance.RemoveDeactivatedObject(obToAffect);

			// Desactivate hotspot before deactivating
			if (!activate)
				stateHandler.RefreshHotspot(obToAffect, activate);

			obToAffect.SetActive(activate);

			// If NPC, update the onSetActive method
			if (obToAffect.GetComponent<NPC>() != null)
				obToAffect.GetComponent<NPC>().OnSetActive(activate);

			if (activate)
				stateHandler.RefreshHotspot(obToAffect, activate);
		}

		return 0;
	}
}
