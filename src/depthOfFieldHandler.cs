/*
 * Depth of field on the camera it sits on, made with a centeredBlur: the blur keeps clear the
 * screen point of the audience (the characters in the scene), followed each frame while the
 * handler is enabled. The mode sets how strong the blur is: light in close-ups, strong in
 * interrogations. desactivation marks that the effect is being turned off.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Mode { Off, Game, CloseUep, Interrogatory }

public class depthOfFieldHandler : MonoBehaviour
{
	public centeredBlur dofComponent;
	public Mode mode = Mode.Game;
	public bool desactivation;
	public List<Transform> audience = new List<Transform>();

	public void AddDofComponent(bool add)
	{
		if (add && dofComponent == null)
			dofComponent = gameObject.AddComponent<centeredBlur>();
		else if (!add && dofComponent != null)
		{
			Destroy(dofComponent);
			dofComponent = null;
		}
		SetDofMode(mode);
	}

	public void SetDofMode(Mode dofMode)
	{
		mode = dofMode;
		if (dofComponent != null)
			dofComponent.SetDistRatio(mode != Mode.Interrogatory);
	}

	public void SetDofMode(int dofMode)
	{
		SetDofMode((Mode)dofMode);
	}

	public void getAudienceObjects()
	{
		audience.Clear();
		foreach (AC.Char character in FindObjectsOfType<AC.Char>())
			audience.Add(character.transform);
	}

	public void EnableDOFAndHandler()
	{
		desactivation = false;
		getAudienceObjects();
		enabled = true;
		if (dofComponent != null)
			dofComponent.enabled = true;
	}

	public void DisableDOFAndHandler()
	{
		enabled = false;
		if (dofComponent != null)
			dofComponent.enabled = false;
	}

	void LateUpdate()
	{
		Camera cam = GetComponent<Camera>();
		if (dofComponent == null || cam == null || audience.Count == 0)
			return;
		Vector3 center = Vector3.zero;
		int count = 0;
		foreach (Transform member in audience)
		{
			if (member != null)
			{
				center += member.position;
				++count;
			}
		}
		if (count > 0)
		{
			Vector3 point = cam.WorldToViewportPoint(center / count);
			dofComponent.clearPoint = new Vector2(point.x, point.y);
		}
	}
}
