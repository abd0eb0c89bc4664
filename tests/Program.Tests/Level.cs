using Galnovo;
using UnityEngine;

// Loads a level as the game does: from the main menu, through the loading screen, into ABC_InGame_GameMode.
public static class Level
{
	// `setup` makes the objects the level scene holds (hotspots, triggers, controllers, camera keys).
	public static ABC_InGame_GameMode Load(string sceneName, System.Action setup = null)
	{
		Game.ToMainMenu();
		Engine.RegisterScene(sceneName, setup ?? (() => { }));
		ABCLoadingManager.LoadLevel(sceneName, typeof(ABC_InGame_GameMode), "LoadingScreen");
		return Run();
	}

	// Runs frames until the in-game mode runs its first state.
	public static ABC_InGame_GameMode Run()
	{
		for (int i = 0; i < 900; i++)
		{
			ABC_InGame_GameMode mode = Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode;
			if (mode != null && mode.enabled && mode.CurrentState != null && mode.CurrentState.enabled)
			{
				// One more frame, so that what the first state shows has started (MainHUD.Start).
				Engine.RunFrame();
				return mode;
			}
			Engine.RunFrame();
		}
		throw new System.TimeoutException("The level did not load");
	}

	// What the in-game tests look up or make.
	public static QuestEntry Entry(string id)
	{
		return Config<QuestLog>.Instance.quests.GetEntry(id);
	}

	public static T Menu<T>(UIGameDesc.Menu menu) where T : Component
	{
		return Singleton<UIManager>.Instance.GetMenu<T>(menu.Val());
	}

	public static T Act<T>(System.Action<T> set = null) where T : AC.Action
	{
		T action = ScriptableObject.CreateInstance<T>();
		set?.Invoke(action);
		return action;
	}
}
