/*
 * RegisterUI copies a desc's resources and root. Load instantiates each prefab at most once under
 * that root, hidden, and stamps its Pages with the index. Showing a menu pushes its index with the
 * parent page; hiding one first hides, recursively, the stacked menus that page pushed. Activate
 * toggles the object, notifies the active pages, then recomputes the pause from their pauseGame
 * flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galnovo.UI;

namespace Galnovo
{
	/*
	 * The in-game UI pages of the running game mode, from its UIResourceDesc: menu i is resource i,
	 * loaded (hidden) under the desc's object. The shown menus form a stack (the "states", in display
	 * order), each with the page that pushed it; hiding a page hides the menus it pushed.
	 * RemoveMenuFromStates takes a menu off the stack and leaves it shown. Pause listeners hear when the
	 * first page with pauseGame shows and when the last one hides.
	 */
	public class UIManager : Singleton<UIManager>
	{
		public delegate bool PauseDelegate(bool paused);

		private List<UIResourceDescBase.Resource> m_resources = new List<UIResourceDescBase.Resource>();
		private Transform m_root;
		/// <summary>
		/// Indices of the shown menus in push order; the last one is the top, read by
		/// GetLastMenuDisplayed and GetTopMenu.
		/// </summary>
		private List<uint> m_states = new List<uint>();
		/// <summary>
		/// Maps each menu index to the page that pushed it. Entries are never removed, only
		/// overwritten when the index is pushed anew.
		/// </summary>
		private Dictionary<uint, Page> m_parents = new Dictionary<uint, Page>();
		private List<PauseDelegate> m_pauseListeners = new List<PauseDelegate>();
		private bool m_paused;

		public int MenusCount
		{
			get { return m_resources.Count; }
		}

		public void RegisterUI<TEnum, TArray>(UIResourceDesc<TEnum, TArray> desc) where TArray : EnumArray<TEnum, UIResourceDescBase.Resource>, new()
		{
			// Registering again drops the old menus and the stack, but m_parents is left as it
			// was.
			m_resources.Clear();
			m_states.Clear();
			m_root = desc != null ? desc.transform : null;
			for (int i = 0; desc != null && i < desc.Count; ++i)
				m_resources.Add(desc[i]);
		}

		public void RegisterPauseListener(PauseDelegate listener)
		{
			m_pauseListeners.Add(listener);
		}

		public IEnumerator LoadMenus()
		{
			// Each yield runs LoadMenu as a nested coroutine, which waits a frame, so the menus
			// are instantiated one per frame.
			for (uint index = 0; index < MenusCount; ++index)
				yield return LoadMenu(index);
		}

		public IEnumerator LoadMenu(uint index)
		{
			Load(index);
			yield return null;
		}

		public T GetMenu<T>(uint index) where T : Component
		{
			GameObject menu = GetInstance(index);
			return menu != null ? menu.GetComponent<T>() : null;
		}

		public bool IsMenuShown(uint index)
		{
			GameObject menu = GetInstance(index);
			return menu != null && menu.activeSelf;
		}

		public bool GetLastMenuDisplayed(out uint index)
		{
			// Index 0 only fills the out value when the stack is empty; the return value tells the
			// two cases apart.
			index = m_states.Count > 0 ? m_states[m_states.Count - 1] : 0;
			return m_states.Count > 0;
		}

		public void ShowMenu(uint index, bool show)
		{
			ShowMenu(index, show, null);
		}

		internal void ShowMenu(uint index, bool show, Page parent)
		{
			// Showing loads on demand. Hiding only looks up an existing instance, so hiding a menu
			// that was never loaded does nothing.
			GameObject menu = show ? Load(index) : GetInstance(index);
			if (menu == null)
				return;
			if (show)
			{
				if (!m_states.Contains(index))
				{
					m_states.Add(index);
					m_parents[index] = parent;
				}
				if (!menu.activeSelf)
					Activate(index, menu, true);
				return;
			}
			Page page = menu.GetComponent<Page>();
			// A copy is iterated because the recursive hide removes entries. For example, if A
			// pushed B and B pushed C, hiding A hides B, which first hides C.
			foreach (uint child in m_states.ToArray())
			{
				if (child != index && page != null && m_parents[child] == page)
					ShowMenu(child, false);
			}
			m_states.Remove(index);
			if (menu.activeSelf)
				Activate(index, menu, false);
		}

		public void CloseMenu(Page page, bool immediate)
		{
			if (page != null && page.m_menuIndex >= 0)
				ShowMenu((uint)page.m_menuIndex, false);
		}

		public void CloseAll()
		{
			for (uint index = 0; index < MenusCount; ++index)
				ShowMenu(index, false);
			m_states.Clear();
		}

		public void RemoveMenuFromStates(uint index)
		{
			// The menu stays active, but it is no longer hidden along with its parent or found by
			// GetTopMenu.
			m_states.Remove(index);
		}

		// The top shown menu that has a T.
		internal T GetTopMenu<T>() where T : Component
		{
			for (int i = m_states.Count - 1; i >= 0; --i)
			{
				T menu = IsMenuShown(m_states[i]) ? GetMenu<T>(m_states[i]) : null;
				if (menu != null)
					return menu;
			}
			return null;
		}

		private GameObject GetInstance(uint index)
		{
			return index < m_resources.Count && m_resources[(int)index] != null ? m_resources[(int)index].m_instance : null;
		}

		private GameObject Load(uint index)
		{
			UIResourceDescBase.Resource resource = index < m_resources.Count ? m_resources[(int)index] : null;
			if (resource == null)
				return null;
			// A prefab is fetched only when no instance exists yet, so later calls reuse
			// m_instance.
			GameObject prefab = resource.m_instance == null && resource.m_prefab != null ? resource.m_prefab.Prefab : null;
			if (prefab != null)
			{
				resource.m_instance = (GameObject)Object.Instantiate(prefab, m_root);
				resource.m_instance.SetActive(false);
				foreach (Page page in resource.m_instance.GetComponents<Page>())
					page.m_menuIndex = (int)index;
			}
			return resource.m_instance;
		}

		private void Activate(uint index, GameObject menu, bool activated)
		{
			menu.SetActive(activated);
			Page parent;
			m_parents.TryGetValue(index, out parent);
			// The toggled menu itself hears the call only when it is being shown, because a hidden
			// one is already inactive here.
			foreach (UIResourceDescBase.Resource resource in m_resources.ToArray())
			{
				if (resource != null && resource.m_instance != null && resource.m_instance.activeSelf)
				{
					foreach (Page page in resource.m_instance.GetComponents<Page>())
						page.OnPageActivation(parent, index, activated);
				}
			}
			// The pause is recomputed rather than toggled, so with two pausing pages shown, both
			// must be hidden before the game unpauses.
			bool paused = false;
			foreach (UIResourceDescBase.Resource resource in m_resources)
			{
				if (resource != null && resource.m_instance != null && resource.m_instance.activeSelf)
					paused |= System.Array.Exists(resource.m_instance.GetComponents<Page>(), page => page.pauseGame);
			}
			if (paused != m_paused)
			{
				m_paused = paused;
				// Iterating a copy lets a listener register another one during the callback; the
				// bool each listener returns is ignored.
				foreach (PauseDelegate listener in m_pauseListeners.ToArray())
					listener(paused);
			}
		}
	}
}
