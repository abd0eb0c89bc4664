/*
 * Lookup and directory helpers for hd/sd tooling.
 */
using UnityEngine;
using System.IO;

namespace Galnovo
{
	public static class HdSdUtils
	{
		/// <summary>
		/// Searches the whole scene first, then only the direct children of parent by exact name.
		/// parent must be non-null whenever the scene search fails.
		/// </summary>
		public static GameObject Find(GameObject parent, string nameToFind)
		{
			GameObject obj = null;
			// GameObject.Find only returns active objects.
			obj = GameObject.Find(nameToFind);

			if (obj == null)
			{
				int count = parent.transform.childCount;
                for (int i = 0; i < count; i++)
				{
                    Transform t = parent.transform.GetChild(i);
                    if (t.gameObject.name == nameToFind) return t.gameObject;
				}

				return null;
			}

			return obj;
		}

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent directories.
        /// </summary>
        public static void ExistOrCreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

	}
}
