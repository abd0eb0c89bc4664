/*
 * Switches the main camera to a configured camera when the player enters the volume. If blur was
 * active on the previous camera and a menu is showing, that menu's background is blurred again
 * after the switch.
 */
using AC;
using Galnovo;
using System;
using UnityEngine;

[Serializable]
public class CamPropsTrigger : TriggerBase 
{
	#region FullSerialization

	[SerializeField]
	GameObject m_camera;
    
    #endregion

		#region Public
		#endregion
		
		#region Private

	protected override bool IsValidCollider (Collider collider)
	{
		// Accepts the player's own collider or any collider tagged as the player.
		return 	collider != null && ( collider == playerCollider || collider.tag == Tags.player );
	}

	void ActivateCamera(GameObject camera)
	{
		if (camera == null) {
			return;
		}
		CameraUtils.SetMainCam(camera, this, CameraUtils.METHOD.REPLACE_COMPONENTS, CameraUtils.DEFFERED.NO);
	}
		#endregion
		
		#region MonoBehaviour

	protected override void OnEnter ()
	{
		
		bool activeBlur = false;
		// The blur state is read before the switch, because the switch replaces the main camera's
		// components.
		Blur blur = Camera.main.GetComponent<Blur> ();
		if (blur) {
			activeBlur = blur.enabled;
		}
		
		ActivateCamera(m_camera);
		
		uint menuID;
		// The background is blurred again only when blur was on and a menu was last displayed.
		if (activeBlur && UIManager.Instance.GetLastMenuDisplayed(out menuID)) {
			GameUI ui = UIManager.Instance.GetMenu<GameUI> (menuID);
			ui.BlurBackground ();
		}
	}

	protected override void OnExit ()
	{
	}
		#endregion
}
