using UnityEngine;

// What the scenes on the start path hold, as the engine would load them (scenes themselves are not written).
public static class Scenes
{
	public static void Setup()
	{
		Engine.RegisterScene("LoadingScreen", LoadingScreen);
		// The first scene: Adventure Creator's scene engine object (its KickStarter brings the persistent engine) and the entry point.
		GameObject engine = new GameObject(Tags.gameEngine);
		engine.tag = Tags.gameEngine;
		engine.AddComponent<AC.KickStarter>();
		GameObject entry = new GameObject("EntryPoint");
		entry.SetActive(false);
		entry.AddComponent<ABCEntryPoint>().StartScene = "Menus";
		entry.SetActive(true);
	}

	// The loading screen: its manager on the UI root, the tips under their parent.
	static void LoadingScreen()
	{
		GameObject root = new GameObject("LoadingScreen");
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		GameObject tips = new GameObject("Tips");
		tips.transform.parent = root.transform;
		foreach (string name in new[] { "Label_tip", "Label_tip2" })
		{
			GameObject label = new GameObject(name);
			label.transform.parent = tips.transform;
			label.AddComponent<UILabel>();
		}
		Set(root.AddComponent<ABCLoadingManager>(), "m_minDuration", 1f);
		Set(root.GetComponent<ABCLoadingManager>(), "m_deferredDuration", 0.5f);
		root.SetActive(true);
	}

	// A serialized field, as the scene sets it.
	static void Set(object target, string field, object value)
	{
		typeof(Galnovo.LoadingManager).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}
}
