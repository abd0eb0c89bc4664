/*
 * Serializable pair of an integer id and a GameObject.
 */
using UnityEngine;

namespace Galnovo
{
    [System.Serializable]
    public class ObjectIndexer
    {
        /// <summary>
        /// Empty constructor used for serialization.
        /// </summary>
        public ObjectIndexer()
        {
        }

        public ObjectIndexer(int id, GameObject o)
        {
            m_id = id;
            m_obj = o;
        }

        public int m_id;
        public GameObject m_obj;
    }
}
