using UnityEngine;
using AC;

/*
 * A close-up of the scene: its camera, the lists run on entering and leaving it, and the
 * automatic help that solves it. Its child hotspots are the elements to complete.
 */
public class CloseUpController : ObservationController
{
	public _Camera CameraReference;
	public ActionListAsset EnterActionList;
	public ActionListAsset ExitActionList;
	public AutoHelpCloseUp AutoHelp;

	// The controller of a close-up started by an action: the linked one, else the one above the
	// camera, else one added to the camera; the action's settings replace its own.
	public static CloseUpController Get(ObservationController linked, _Camera camera, ActionListAsset enter, ActionListAsset exit, bool hideCharacter)
	{
		CloseUpController controller = linked as CloseUpController;
		if (controller == null && camera != null)
		{
			controller = camera.GetComponentInParent<CloseUpController>();
			if (controller == null)
			{
				controller = camera.gameObject.AddComponent<CloseUpController>();
			}
		}
		if (controller == null)
		{
			return null;
		}
		if (camera != null)
		{
			controller.CameraReference = camera;
		}
		if (enter != null)
		{
			controller.EnterActionList = enter;
		}
		if (exit != null)
		{
			controller.ExitActionList = exit;
		}
		controller.HideCharacter = hideCharacter;
		return controller;
	}
}
