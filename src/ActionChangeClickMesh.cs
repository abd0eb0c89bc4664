/*
 * Points the scene's click raycast at a new mesh collider when navigation uses Path Pro, then has
 * that engine cache its data again. A missing navigation manager or mesh logs an error, and the
 * action returns 0 in every case.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionChangeClickMesh : Action
{
	public int clickMeshConstantID;
	public MeshCollider newClickMesh;

	public ActionChangeClickMesh()
	{
		isDisplayed = true;
		title = "Custom: Change active clickmesh";
	}

	override public float Run()
	{
		base.Run();

		var navigationManager = GameObject.FindObjectOfType<NavigationManager>();
		if (navigationManager == null)
		{
			Galnovo.Log.Error("Could not perform action Change click mesh as there is no Navigation Manager in scene");
			return 0f;
		}

		if (newClickMesh == null)
		{
			Galnovo.Log.Error("Could not perform action Change click mesh, mesh not found!");
			return 0f;
		}

		// The cast gives null for any other engine, so then only a warning is logged.
		NavigationEngine_PathPro pathPro = navigationManager.navigationEngine as NavigationEngine_PathPro;
		if (pathPro != null)
		{
			KickStarter.sceneSettings.raycastHelper = newClickMesh;
			// Caching comes after the assignment so that it reads the new mesh.
			pathPro.CacheData();
		}
		else
			Galnovo.Log.Warning("Action ignored, Navigation method is not set to Path Pro");
			
		return 0f;
	}
}
