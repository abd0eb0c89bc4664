using System.Reflection;
using Galnovo;
using UnityEngine;

// Loads a level as the game does: from the main menu, through the loading screen, into ABC_InGame_GameMode.
public static class Level
{
	// `setup` makes the objects the level scene holds (hotspots, triggers, controllers, camera keys).
	public static ABC_InGame_GameMode Load(string sceneName, System.Action setup = null)
	{
		Game.ToMainMenu();
		// The toast's run-wide state, as a fresh process has it.
		typeof(PopupEvent).GetField("m_param", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		PopupEvent.isActive = PopupEvent.isPaused = false;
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
}
