/*
 * Wraps one prefab-based UI screen. Setup stores an asset name and option flags once. Load
 * instantiates the asset, keeps it across scene loads, collects every MenuBehaviour in its
 * hierarchy and caches the UI root, the cameras and the platform height settings. Show turns the
 * instance on or off and loads it first if needed; showing also refreshes localizations, adds a
 * modal input mask and enables the cameras, while hiding a non-resident menu unloads it. Back
 * presses, localization updates and widget caching are passed to the collected MenuBehaviour list,
 * which is null before Load and after Unload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MenuMode
{
	public class Menu
	{
		/// <summary>
		/// Flag values combine with |; for example, PRELOAD | STAY_RESIDENT is 0x6, and each
		/// property below tests one bit of m_options.
		/// </summary>
		[Flags] public
		enum			OPTION
		{
			NONE					= 0x00000000,
			CREATE_VISIBLE			= 0x00000001,
			PRELOAD					= 0x00000002,
			STAY_RESIDENT			= 0x00000004,
			MODAL					= 0x00000008,
		}

		/// <summary>
		/// A non-empty value means Setup has already run, so Setup succeeds only once per Menu;
		/// Load passes this name to GameObjectInstance.Instantiate.
		/// </summary>
		private
		string							m_asset;
		private
		GameObject						m_instance;
		private
		GameObject						m_modalMask;
		private
		UIRoot							m_uiRoot;
		private
		UICamera						m_uiCamera;
		private
		Camera							m_unityCamera;
		private
		OPTION							m_options;
		/// <summary>
		/// Load fills this list and Unload clears it and sets it to null, so every method that uses
		/// it checks for null first.
		/// </summary>
		private
		List<MenuBehaviour>				m_menusBehaviours;


		/// <summary>
		/// Depth-first walk. It adds each MonoBehaviour on obj that is a T, then recurses into each
		/// transform child, so a parent's components come before its children's. A null result gets
		/// a new list; an existing list is appended to and not cleared.
		/// </summary>
		public static
		void			GetComponents<T>(GameObject obj, ref List<T> result) where T:class
		{
			if(result == null)
			{
				result = new List<T>();
			}
			var			components = obj.GetComponents<MonoBehaviour>();
			foreach(MonoBehaviour component in components)
			{
				if(component is T) { result.Add(component as T); }
			}
			int			childsCount = obj.transform.childCount;
			for(int i = 0; i < childsCount; ++i)
			{
				Transform	child = obj.transform.GetChild(i);
				GameObject	gameObject = child.gameObject;
				GetComponents<T>(gameObject, ref result);
			}
		}

		public				Menu()
		{
		}

		public
		bool				loaded
		{
			get {
				return m_instance != null;
			}
		}

		public
		bool				active
		{
			get {
				return m_instance != null && m_instance.activeSelf;
			}
		}

		public
		GameObject			instance
		{
			get {
				return m_instance;
			}
		}

		public
		UIRoot				uiRoot
		{
			get {
				return m_uiRoot;
			}
		}

		public
		bool				createVisible
		{
			get {
				return (m_options & OPTION.CREATE_VISIBLE) != 0;
			}
		}

		public
		bool				preload
		{
			get {
				return (m_options & OPTION.PRELOAD) != 0;
			}
		}

		public
		bool				resident
		{
			get {
				return (m_options & OPTION.STAY_RESIDENT) != 0;
			}
		}

		public
		bool				modal
		{
			get {
				return (m_options & OPTION.MODAL) != 0;
			}
		}

		/// <summary>
		/// Returns false if an asset is already set. PRELOAD or CREATE_VISIBLE triggers Load. The
		/// loaded instance is then active only with CREATE_VISIBLE, so a menu that is only
		/// preloaded starts hidden.
		/// </summary>
		public
		bool				Setup(string asset, OPTION options)
		{
			if(!string.IsNullOrEmpty(m_asset)) {
				return false;
			}
			m_asset = asset;
			m_options = options;
			if(preload || createVisible) {
				Load();
			}
			if(m_instance != null) {
				m_instance.SetActive(createVisible);
				if(createVisible) {
					UpdateLocalizations();
				}
			}
			return true;
		}

		/// <summary>
		/// Returns false if no asset is set, if the menu is already loaded, or if Instantiate
		/// returns null. DontDestroyOnLoad keeps the instance alive across scene changes until
		/// Unload destroys it.
		/// </summary>
		public
		bool				Load()
		{
			if(string.IsNullOrEmpty(m_asset)) {
				return false;
			}
			if(m_instance != null) {
				return false;
			}
			m_instance = GameObjectInstance.Instantiate(m_asset);
			if(m_instance != null) {
				UnityEngine.Object.DontDestroyOnLoad(m_instance);
				// Behaviours must be collected before CacheWidgetsDependencies, which passes the
				// call on to this list.
				GetComponents(m_instance, ref m_menusBehaviours);
				CacheWidgetsDependencies();
			}
			return m_instance != null;
		}

		/// <summary>
		/// Clears the cached root and cameras so the next Load looks them up again, because
		/// CacheWidgetsDependencies only resolves them while m_uiRoot is null.
		/// </summary>
		public
		void				Unload()
		{
			if(m_menusBehaviours != null){
				m_menusBehaviours.Clear();
				m_menusBehaviours = null;
			}
			if(m_modalMask != null) {
				UnityEngine.Object.DestroyImmediate(m_modalMask);
				m_modalMask = null;
			}
			if(m_instance != null) {
				UnityEngine.Object.DestroyImmediate(m_instance);
				m_instance = null;
			}
			m_uiRoot = null;
			m_uiCamera = null;
			m_unityCamera = null;
		}

		/// <summary>
		/// Does nothing when hiding an unloaded menu or when the active state already matches. On
		/// hide, a STAY_RESIDENT menu stays loaded but inactive, and any other menu is destroyed.
		/// If Load fails, loaded stays false and nothing else happens.
		/// </summary>
		public
		void				Show(bool show)
		{
			if(m_instance == null && !show) {
				return;
			}
			if(m_instance != null && m_instance.activeSelf == show) {
				return;
			}
			if(show) {
				if(!loaded) { Load(); }
			}
			if(loaded) {
				m_instance.SetActive(show);
				if(show) {
					UpdateLocalizations();
					// The mask is built only once per loaded instance, so showing the menu again
					// reuses it.
					CreateModalMask();
					if(m_uiCamera != null) { m_uiCamera.enabled = true; }
					if(m_unityCamera != null) { m_unityCamera.enabled = true; }
				}
				else if(!resident) {
					Unload();
				}
			}
		}

		public
		void				CacheWidgetsDependencies()
		{
			if(m_instance != null) {
				if(m_uiRoot == null) {
					m_uiRoot = WidgetUtility.GetUIRoot(m_instance);
					m_uiCamera = (m_uiRoot != null) ? WidgetUtility.GetWidget<UICamera>(m_uiRoot.gameObject, null) : null;
					m_unityCamera = (m_uiCamera != null) ? m_uiCamera.gameObject.GetComponent<Camera>() : null;
					ApplyPlatformConfig();
				}
			}
			if(m_menusBehaviours == null){
				return;
			}
			if(m_menusBehaviours.Count <= 0) {
				return;
			}
			foreach(MenuBehaviour menuBehaviour in m_menusBehaviours) {
				if(menuBehaviour != null) {
					menuBehaviour.CacheWidgetsDependencies();
				}
			}
		}

		public
		void				UpdateLocalizations()
		{
			if(m_menusBehaviours == null){
				return;
			}
			if(m_menusBehaviours.Count <= 0) {
				return;
			}
			foreach(MenuBehaviour menuBehaviour in m_menusBehaviours) {
				if(menuBehaviour != null) {
					menuBehaviour.UpdateLocalizations();
					Debug.Log(string.Format("<color=yellow>Updated localizations for <color=white>{0}</color></color>", menuBehaviour.name));
				}
			}
		}

		/// <summary>
		/// Only MODAL menus get a mask. It is a child of the instance holding a UIWidget and a
		/// BoxCollider sized to match the widget.
		/// </summary>
		public
		void				CreateModalMask()
		{
			if(!modal) {
				return;
			}
			if(m_instance == null) {
				return;
			}
			if(m_modalMask == null) {
				m_modalMask = new GameObject("ModalMask");
				m_modalMask.transform.parent = m_instance.transform;
				m_modalMask.transform.localPosition = Vector3.zero;
				m_modalMask.transform.localRotation = Quaternion.identity;
				m_modalMask.transform.localScale = Vector3.one;
				const
				int		size = int.MaxValue >> 1;
				UIWidget widget = m_modalMask.AddComponent<UIWidget>();
				Collider collider = m_modalMask.AddComponent<BoxCollider>();
				widget.width = widget.height = size;
				widget.autoResizeBoxCollider = true;
				widget.ResizeCollider();
			}
		}

		/// <summary>
		/// When the config gives uiRootsMinHeight &gt; 0, both minimum and maximum height are set
		/// to it, which fixes the root's height (720 gives 720 for both). Zero or less leaves the
		/// root as it is.
		/// </summary>
		public
		void				ApplyPlatformConfig()
		{
			PlatformConfig	config = GameConfiguration.platformSpecific;
			if(config == null) {
				return;
			}
			if(m_uiRoot == null) {
				return;
			}
			if(config.uiRootsMinHeight > 0) {
				m_uiRoot.minimumHeight = config.uiRootsMinHeight;
				m_uiRoot.maximumHeight = config.uiRootsMinHeight;
			}
		}

		public delegate
		void				OnButton(UIButton button);

		/// <summary>
		/// Asks each behaviour in collection order, and the first one that returns true handles the
		/// press. Returns false when nothing is loaded or no behaviour handles it.
		/// </summary>
		public virtual
		bool				OnButtonBack()
		{
			if(m_menusBehaviours == null){
				return false;
			}
			if(m_menusBehaviours.Count <= 0) {
				return false;
			}
			foreach(MenuBehaviour menuBehaviour in m_menusBehaviours) {
				if(menuBehaviour != null) {
					if(menuBehaviour.OnButtonBack()) {
						return true;
					}
				}
			}
			return false;
		}
	}

}
