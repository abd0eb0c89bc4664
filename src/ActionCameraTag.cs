using UnityEngine;
using System;
using System.Collections.Generic;
using AC;

#if UNITY_EDITOR
using UnityEditor;
#endif


[System.Serializable]
public class ActionCameraTag : AC.Action
{
	public	int		selectedTag;
	public	string	selectedTagName;
	public	string[]	availableTags;

	public	bool	changeRoom;

	private int currentPhase = 0;

	/// <summary>
	/// Constructor
	/// </summary>
	public ActionCameraTag()
	{
		this.isDisplayed = true;
		title = "Camera: Change Tag";
	}

	/// <summary>
	/// Run the action (Fade if triggered)
	/// </summary>
	override public float Run()
	{
		base.Run();

		if (!changeRoom)
		{
			if (CameraKeyManager.instance != null)
				CameraKeyManager.instance.ChangeTag(selectedTagName);

			return 0;
		}
		else
		{
			if (!isRunning)
			{
				isRunning = true;

				currentPhase = 0;
				KickStarter.mainCamera.FadeOut(0.5f);
				return 0.5f;
			}
			else if (currentPhase == 0)
			{
				if (CameraKeyManager.instance != null)
					CameraKeyManager.instance.ChangeTag(selectedTagName);

				++currentPhase;
				isRunning = true;
				return 0.5f;
			}
			else
			{
				KickStarter.mainCamera.FadeIn(0.5f);
				isRunning = false;
				return 0;
			}
		}

	}

	void OnFocus()
	{
		// Get all data
		CameraKey[] keys = UnityEngine.Object.FindObjectsOfType<CameraKey>();
		List<string> tags = new List<string>();

		tags.Add("*** All Tags ***");

		for (int iKey = 0; iKey < keys.Length; ++iKey)
		{
			CameraKey key = keys[iKey];
			if (!tags.Contains(key.cameraTag) && !string.IsNullOrEmpty(key.cameraTag))
				tags.Add(key.cameraTag);
		}

		if (selectedTag >= tags.Count)
			selectedTag = 0;

		availableTags = tags.ToArray();
	}
}
