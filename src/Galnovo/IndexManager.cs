/*
 * Scene component that keeps a list of id-to-object entries and looks them up by id or by
 * GameObject. Both lookups are linear scans that return the first match, or null when there is
 * none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Galnovo
{
    [ExecuteInEditMode]
    public class IndexManager : MonoBehaviour
    {
        public List<ObjectIndexer> m_sceneObjects;

        /// <summary>
        /// Gives a non-null list even before serialized data is loaded.
        /// </summary>
        public IndexManager()
        {
            m_sceneObjects = new List<ObjectIndexer>();
        }
        public ArrayList cachedObjects;

        /// <summary>
        /// With duplicate ids, the earlier entry wins.
        /// </summary>
        public ObjectIndexer FindByID(int id)
        {
            ObjectIndexer result = null;
            foreach (ObjectIndexer sceneObj in m_sceneObjects)
            {
                if (sceneObj.m_id == id)
                {
                    result = sceneObj;
                    break;
                }

            }

            return result;
        }

        /// <summary>
        /// Compares instance IDs. obj must be non-null.
        /// </summary>
        public ObjectIndexer FindByGameObject(GameObject obj)
        {
            ObjectIndexer result = null;
            foreach (ObjectIndexer sceneObj in m_sceneObjects)
            {
                if (sceneObj.m_obj.GetInstanceID() == obj.GetInstanceID())
                {
                    result = sceneObj;
                    break;
                }

            }
            return result;
        }
    }
}
