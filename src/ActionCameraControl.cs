using UnityEngine;
using AC;

#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class ActionCameraControl : Action
{
	public	bool			disableCameraKeys;

	public ActionCameraControl()
	{
		this.isDisplayed = true;
		title = "Camera: Disable Camera Keys";
	}

	override public float Run()
	{
		// Enable or disable the camera keys
		if (CameraKeyManager.instance != null)
		{
			CameraKeyManager.instance.networkEnabled = !disableCameraKeys;
		}

		return base.Run();
	}
}
