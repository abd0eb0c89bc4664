/*
 * Draws a translucent red one-unit cube at the road map destination in the Scene view while the
 * AutomaticHelp singleton exists and its road map has started; each lookup falls back to null, so
 * nothing is drawn otherwise.
 */
using UnityEngine;
using Galnovo;

public class AutomaticHelpGizmos : MonoBehaviourSingleton<AutomaticHelpGizmos> {
	// MonoBehaviour ------------------------------------------------
	void OnDrawGizmos() {
		AutomaticHelp automaticHelp = Singleton<AutomaticHelp>.IsInstanced ? Singleton<AutomaticHelp>.Instance : null;
		RoadMap roadMap = (automaticHelp != null) ? automaticHelp.roadMap : null;
		RoadMap.Destination dest = (roadMap != null) ? roadMap.destination : null;
		if (dest != null && dest.node != null && roadMap.started) {
			Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
			Gizmos.DrawCube(dest.pos, Vector3.one * 1f);
		}
	}
}
