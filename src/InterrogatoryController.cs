using System.Collections.Generic;
using UnityEngine;
using AC;

/*
 * An interrogation set in the scene: the conversation it starts, the camera path (one position
 * per cut, rotation and field of view blended from start to end), the emotion text spawners and
 * the list run while preparing it.
 */
public class InterrogatoryController : ObservationController
{
	public Conversation conversation;
	public List<Transform> cuts = new List<Transform>();
	public int startAtCut;
	public Quaternion startQuat = Quaternion.identity;
	public Quaternion endQuat = Quaternion.identity;
	public float startFOV = 45f;
	public float endFOV = 45f;
	public float lerpLength = 1f;
	public List<TextSpawner> listTextSpawners = new List<TextSpawner>();
	public ActionListAsset preparationActionList;

	public int totalCuts
	{
		get { return cuts.Count; }
	}

	public TextSpawner textSpawner
	{
		get { return listTextSpawners.Count > 0 ? listTextSpawners[0] : null; }
	}

	public Vector3 GetCutPosition(int cut)
	{
		return cuts[Mathf.Clamp(cut, 0, cuts.Count - 1)].position;
	}
}
