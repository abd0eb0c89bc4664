/*
 * Asks UIManager to load the menu numbered m_menuIndex each time this component is enabled, shows
 * it once loading has finished, and hides it when the component is disabled.
 */
using UnityEngine;
using System.Collections;

namespace Galnovo
{
    public class UIMenuLoader : MonoBehaviour
    {
        [SerializeField]
        public int m_menuIndex;

        Coroutine m_showMenu;
        
        #region Callbacks
        private void OnEnable()
        {
            m_showMenu = StartCoroutine( ShowMenu() );
        }

        private void OnDisable()
        {
            if (m_showMenu != null) StopCoroutine( m_showMenu );
            // Passing false hides the same menu index that ShowMenu loaded and showed.
            Singleton<UIManager>.Instance.ShowMenu((uint)m_menuIndex, false);
        }
        #endregion
        
        #region IEnumerator
        /// <summary>
        /// The show call waits on the nested LoadMenu coroutine. The uint cast of a negative index
        /// wraps, so -1 becomes 4294967295.
        /// </summary>
        private IEnumerator ShowMenu()
        {
            //Load Menu
            yield return StartCoroutine(Singleton<UIManager>.Instance.LoadMenu((uint)m_menuIndex));

            //Ask to show the current menu
            Singleton<UIManager>.Instance.ShowMenu((uint)m_menuIndex, true);
        }
        #endregion
    }
}
