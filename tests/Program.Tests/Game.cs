using System;
using System.Linq;
using System.Reflection;
using MenuMode;
using UnityEngine;

// Drives the program as the start does: boot, start commands, the way to the main menu.
public static class Game
{
	const BindingFlags c_static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	// A fresh process: the game's services and run-wide flags as they are before the first scene.
	static void Fresh()
	{
		Type singleton = typeof(Galnovo.Singleton);
		foreach (Galnovo.Singleton s in ((System.Collections.IList)singleton.GetField("s_instances", c_static).GetValue(null)).Cast<Galnovo.Singleton>().ToList())
			UnityEngine.Object.DestroyImmediate(s);
		foreach (Type t in singleton.Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && t.BaseType != null && t.BaseType.IsGenericType))
		{
			Type b = t.BaseType.GetGenericTypeDefinition();
			if (b == typeof(Config<>))
				t.BaseType.GetField("m_instance", c_static).SetValue(null, null);
			else if (b == typeof(Galnovo.Singleton<>))
				t.BaseType.GetField("s_instance", c_static).SetValue(null, null);
		}
		typeof(ABC_Menus_GameMode).GetField("m_splashDisplayed", c_static).SetValue(null, false);
		typeof(Menus).TypeInitializer.Invoke(null, null);
		((BaseFade)typeof(Fade).GetField("m_baseFade", c_static).GetValue(null)).Reset();
		ABCLoadingManager.m_firstLoading = false;
		ABCEntryPoint.applicationListeners = new Listeners<APPLICATION_EVENT>();
		typeof(ABCEntryPoint).GetField("m_sceneEventslisteners", c_static).SetValue(null, new Listeners<SCENE_EVENT>());
		typeof(AC.Listeners).TypeInitializer.Invoke(null, null);
		typeof(AC.AdvGame).GetField("s_references", c_static).SetValue(null, null);
		HelpPages.m_tutoEventToNotify.Clear();
		SOLMEREN.OptionsCache.Refresh();
		typeof(MenuMain).GetField("firstMenuDisplay", c_static).SetValue(null, true);
		typeof(PopupEvent).GetField("m_param", c_static).SetValue(null, null);
		PopupEvent.isActive = PopupEvent.isPaused = false;
	}

	public static void Boot()
	{
		Fresh();
		Scenes.Setup();
		for (int i = 0; i < 300 && Menus.cur == -1; ++i)
			Engine.RunFrame();
		Engine.RunFrames(15);
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Command(command);
	}

	// As a player: skip the splash screens, start, wait for the cloud check, create the profile in slot A.
	public static void ToMainMenu(string profileName = "Alice")
	{
		Boot();
		Run("key Escape", "frames 20", "click Button_Start", "frames 45");
		Run("click Button_Profil_A", "type " + profileName, "click Button_YES", "frames 25");
	}

	public static string Screen()
	{
		return Ui.Screen();
	}
}
