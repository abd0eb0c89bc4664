/*
 * Abstract base for UI descriptions, holding a nested serializable Resource type.
 */
using UnityEngine;

namespace Galnovo
{
    //////////////////////////////////////////
    // UIResourceDescBase class
    public abstract class UIResourceDescBase : MonoBehaviour
    {
        #region Resource class
        [System.Serializable]
        public class Resource
        {
            [SerializeField]
            public PrefabPointer m_prefab = new PrefabPointer();
            [System.NonSerialized]
            public GameObject m_instance = null;
        }
        #endregion
    }
}
