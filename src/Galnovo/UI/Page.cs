using UnityEngine;

namespace Galnovo.UI
{
	/*
	 * A UI page. UIManager loads it (hidden) and knows it by its menu index; Open and Close show and
	 * hide it through the UIManager, or directly for a page it does not hold. Each shown page hears
	 * OnPageActivation when a menu shows or hides, with the page that pushed that menu (null when none).
	 * While a page with pauseGame is shown, the game is paused.
	 */
	public class Page : MonoBehaviour
	{
		public bool pauseGame;
		internal int m_menuIndex = -1;

		protected Galnovo.UIManager UIManager
		{
			get { return Galnovo.UIManager.Instance; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public virtual void OnPageActivation(Page parent, uint childIndex, bool activated)
		{
		}

		public void Open()
		{
			if (m_menuIndex >= 0)
				UIManager.ShowMenu((uint)m_menuIndex, true);
			else
				gameObject.SetActive(true);
		}

		public void Close()
		{
			if (m_menuIndex >= 0)
				UIManager.ShowMenu((uint)m_menuIndex, false);
			else
				gameObject.SetActive(false);
		}
	}
}
