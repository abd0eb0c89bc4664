/*
 * Base class for menu components that finds the nearest Page above it in the transform hierarchy.
 * Awake walks up starting from the parent, never the element itself, and caches the first Page
 * found. ParentPage returns that cached Page, and it stays null when no ancestor has a Page.
 */
using UnityEngine;

namespace Galnovo.UI
{
    public abstract class Element : MonoBehaviour
    {
        private Page m_parent;

        public Page ParentPage { get { return m_parent; } }

        //////////////////////////////////////////////////
        public static Page FindParentPage(Element a_element)
        {
            Page res = null;

            Transform elementParent = a_element.transform.parent;
            // The walk stops at the first ancestor that carries a Page, or just past the root,
            // where transform.parent is null.
            while (elementParent != null && res == null)
            {
                res = elementParent.GetComponent<Page>();
                elementParent = elementParent.parent;
            }

            return res;
        }

        //////////////////////////////////////////////////
        protected virtual void Awake()
        {
            // This runs once in Awake, so moving the element under another parent later does not
            // change ParentPage.
            m_parent = Element.FindParentPage(this);
        }

        private void UpdateParent()
        {
            m_parent = null;

            Transform elementParent = transform.parent;
            while (elementParent != null && m_parent == null)
            {
                m_parent = elementParent.GetComponent<Page>();
                elementParent = elementParent.parent;
            }
        }
    }
}
