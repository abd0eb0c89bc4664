/*
 * Static registry and state machine for menus and popups. Two tables of Menu objects, indexed by
 * MENU and POPUP values, are built in the static constructor, configured by Init through Setup,
 * and torn down by Term. Navigation is deferred: SwitchTo only records m_nxt. Once no fade is
 * running, Update fades out and calls Switch, which hides the current menu, shows the next one,
 * records it in MenuHistory and fades back in. Back first lets the current menu handle the press,
 * then goes to the previous history page or to MAIN. StartGame fades out, then Exit chooses
 * between a fresh start and loading a save.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MenuMode
{
	public static
	class			Menus
	{
		private static
		Menu[]			m_manifest = null;
		private static
		Menu[]			m_popups = null;
		/// <summary>
		/// -1 means no menu. m_cur is the menu on screen, and m_nxt is a requested menu that Update
		/// has not applied yet.
		/// </summary>
		private static
		int				m_cur = -1;
		private static
		int				m_nxt = -1;
		private static
		MenuHistory		m_history = new MenuHistory();
		/// <summary>
		/// Maps SCENE values to scene names; Exit and LoadIfExists read the START entry.
		/// </summary>
		private static
		Scenes			m_scenes = new Scenes( new Scene(SCENE.START, "cin_intro_01")
											 , new Scene(SCENE.LEVELS_SELECTION, "MenuRoot")
											 );
		private
		const			float MENU_FADES_DURATION = 0.35f;
		/// <summary>
		/// POPUP index last shown through ShowPopup, or -1. XBOXONE_TRC is never stored here.
		/// </summary>
		private static	int m_curPopup = -1;

		/// <summary>
		/// Building the tables here means they can be indexed before Init; Init's second call does
		/// nothing because both tables already exist.
		/// </summary>
		static			Menus()
		{
			CreatePagesTables();
		}

		public static
		int				next
		{
			get {
				return m_nxt;
			}
		}

		public static
		int				cur
		{
			get {
				return m_cur;
			}
		}

		private static
		void			Load(MENU menu)
		{
			m_manifest[(int)menu].Load();
		}

		private static
		void			Unload(MENU menu)
		{
			m_manifest[(int)menu].Unload();
		}

		public static
		void			Show(MENU menu, bool show)
		{
			m_manifest[(int)menu].Show(show);
		}

		public static
		void			ShowPopupWithoutIndex(POPUP popup, bool show)
		{
			m_popups[(int)popup].Show(show);
		}

		/// <summary>
		/// Only records the request; Update makes the switch once the current fade has finished.
		/// </summary>
		public static
		void			SwitchTo(MENU menu)
		{
			m_nxt = (int)menu;
		}

		public static
		Scenes			scenes
		{
			get {
				return m_scenes;
			}
		}

		private static
		void			CreatePagesTables()
		{
			if(m_manifest == null)
			{
				m_manifest = new Menu[(int)MENU.NB_MENUS];
				for(int i = 0; i < m_manifest.Length; ++i) {
					m_manifest[i] = new Menu();
				}
			}
			if(m_popups == null)
			{
				m_popups = new Menu[(int)POPUP.NB_POPUPS];
				for(int i = 0; i < m_popups.Length; ++i) {
					m_popups[i] = new Menu();
				}
			}
		}

		private static
		void			DeletePagesTables()
		{
			UnloadAll();
			m_manifest = null;
			m_popups = null;
			m_cur = m_nxt = -1;
		}

		public static
		void			Setup()
		{
			m_manifest[(int)MENU.SPLASH				].Setup("MENU_SplashScreen",	Menu.OPTION.PRELOAD);
			m_manifest[(int)MENU.START				].Setup("POPUP_Start_Game",		Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT);
			m_manifest[(int)MENU.PROFILS			].Setup("MENU_Profil",			Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT);
			m_manifest[(int)MENU.MAIN				].Setup("MENU_Main_Menu",		Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT);
			m_manifest[(int)MENU.CREDITS			].Setup("MENU_Credits",			Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT);
			m_manifest[(int)MENU.JOURNAL			].Setup("MENU_Journal",			Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT);
			m_manifest[(int)MENU.SHOP				].Setup("MENU_Shop",			Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT);

			m_popups[(int)POPUP.YES_NO				].Setup("POPUP_YesNo",			Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT | Menu.OPTION.MODAL);
			m_popups[(int)POPUP.TEXT_FIELD			].Setup("POPUP_TextField",		Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT | Menu.OPTION.MODAL);
			m_popups[(int)POPUP.CANCEL				].Setup("POPUP_Cancel",			Menu.OPTION.PRELOAD | Menu.OPTION.STAY_RESIDENT | Menu.OPTION.MODAL);
		}

		public static
		void			UnloadAll()
		{
			if(m_manifest != null)
			{
				for(int i = 0; i < m_manifest.Length; ++i) {
					if(m_manifest[i] != null) {
						m_manifest[i].Unload();
					}
				}
			}
			if(m_popups != null)
			{
				for(int i = 0; i < m_popups.Length; ++i) {
					if(m_popups[i] != null) {
						m_popups[i].Unload();
					}
				}
			}
		}

		public static
		void			UnloadInactiveMenus()
		{
			foreach(Menu menu in m_manifest) {
				if(menu != null && !menu.active) {
					menu.Unload();
				}
			}
			foreach(Menu popup in m_popups) {
				if(popup != null && !popup.active) {
					popup.Unload();
				}
			}
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}

		public static
		void			Init()
		{
			CreatePagesTables();
			Setup();
			Profils profils = Galnovo.Singleton<Profils>.Instance;
			if(profils != null) {
				profils.listeners.Add(OnProfilEvent);
			}
			LocalizationManager localizationManager = Galnovo.Singleton<LocalizationManager>.Instance;
			if(localizationManager != null) {
				localizationManager.listeners.Add(OnLocEvent);
			}
		}

		public static
		void			Term()
		{
			Profils profils = Galnovo.Singleton<Profils>.Instance;
			if(profils != null) {
				profils.listeners.Remove(OnProfilEvent);
			}
			LocalizationManager localizationManager = Galnovo.Singleton<LocalizationManager>.Instance;
			if(localizationManager != null) {
				localizationManager.listeners.Remove(OnLocEvent);
			}
			DeletePagesTables();
		}

		public static
		void			Back()
		{
			Menu menu = m_manifest[m_cur];
			if(menu != null && menu.OnButtonBack()) {
				return;
			}
			int prv = m_history.GetPrvPage();
			if(prv != -1) {
				SwitchTo((MENU)prv);
			}
			else {
				SwitchTo(MENU.MAIN);
			}
		}

		private static
		void			Switch(FADE fade)
		{
			if(m_cur != -1)
			{
				Show((MENU)m_cur, false);
			}
			m_cur = m_nxt;
			m_nxt = -1;
			if(m_cur != -1)
			{
				Show((MENU)m_cur, true);
				m_history.Push(m_cur);
			}
			Fade.Start(FADE.IN, MENU_FADES_DURATION);
			UpdateButtonBackVisibility();
		}

		public static
		void			Update()
		{
			if(!Fade.finished) {
				return;
			}

			if(m_nxt == -1){
				return;
			}
			else if(m_cur == m_nxt){
				return;
			}
			else if(m_cur != -1)
			{
				if(!Fade.Start(FADE.OUT, MENU_FADES_DURATION, Switch))
				{
					Switch(FADE.NONE);
				}
			}
			else {
				Switch(FADE.NONE);
			}
		}

		public static
		void			UpdateLocalizations()
		{
			if(m_manifest != null) {
				foreach(Menu menu in m_manifest) {
					if(menu != null) {
						menu.UpdateLocalizations();
					}
				}
			}
			if(m_popups != null) {
				foreach(Menu popup in m_popups) {
					if(popup != null) {
						popup.UpdateLocalizations();
					}
				}
			}
		}

		public static
		Menu			ShowPopup(POPUP popup, bool show)
		{
			Menu		rootBehaviour = m_popups[(int)popup];
			if(rootBehaviour != null) {
				rootBehaviour.Show(show);
			}
			if(show && popup != POPUP.XBOXONE_TRC) {
				m_curPopup = (int)popup;
			}
			else if(!show && m_curPopup == (int)popup) {
				m_curPopup = -1;
			}
			return rootBehaviour;
		}

		public static
		T				ShowPopup<T>(POPUP popup, bool show) where T:MonoBehaviour
		{
			Menu		menu = ShowPopup(popup, show);
			T			behaviour = (menu != null && menu.instance != null) ? menu.instance.GetComponentInChildren<T>() : null;
			return behaviour;
		}

		public static
		void			Exit(FADE fade)
		{
			string		sceneName = scenes[SCENE.START].name;
			if(Profils.current != null && (Profils.current.datas.progression == 1.0f || Profils.current.datas.progression == -1.0f)){
				Galnovo.Singleton<SaveManager>.Instance.ClearSave();
				Profils.current.datas.ResetFinishedGame();
				Galnovo.LoadingManager.LoadLevel(sceneName, GameModeForLevel.Instance.GetGameModeForScene(sceneName), "LoadingScreen");
			}
			else {
				GameObject obj = new GameObject();
				Object.DontDestroyOnLoad(obj);
				SaveHelper helper = obj.AddComponent<SaveHelper>();
				helper.m_callback += LoadIfExists;
				helper.HasSave();
			}
		}

		private static void LoadIfExists()
		{
			string sceneName = scenes[SCENE.START].name;
			if(Galnovo.Singleton<SaveManager>.Instance.m_exists) {
				Galnovo.Singleton<SaveManager>.Instance.LoadGame();
			}else{
				Galnovo.LoadingManager.LoadLevel(sceneName, GameModeForLevel.Instance.GetGameModeForScene(sceneName), "LoadingScreen");
			}
		}

		public static
		void			StartGame()
		{
			if(!Fade.Start(FADE.OUT, MENU_FADES_DURATION, Exit))
			{
				Exit(FADE.NONE);
			}
		}

		private static
		void			UpdateButtonBackVisibility()
		{
		}

		private static
		void			OnProfilEvent(Profils.EVT evt, params object[] paramsList)
		{
			switch(evt)
			{
				case Profils.EVT.ON_SELECTED_DATAS_CHANGED:
					UpdateButtonBackVisibility();
					break;
				default:
					break;
			}
		}

		private static
		void			OnLocEvent(LOC_EVENT evt, params object[] paramsList)
		{
			switch(evt)
			{
				case LOC_EVENT.ON_LOCALIZATION_LOADED:
					UpdateLocalizations();
					break;
				default:
					break;
			}
		}

		public static
		void			ShowCurrentMenu(bool show)
		{
			if(m_cur != -1) {
				Show((MENU)m_cur, show);
			}
		}

		public static
		bool			ShowCurrentPopup(bool show)
		{
			if(m_curPopup != -1) {
				ShowPopupWithoutIndex((POPUP)m_curPopup, show);
				return true;
			}
			return false;
		}
	}

}
