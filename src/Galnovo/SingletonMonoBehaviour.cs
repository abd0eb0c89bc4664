using UnityEngine;

namespace Galnovo
{
	/*
	 * A component of which one instance runs: the one in the scene, or else one made on first use on
	 * its own object kept across scenes.
	 */
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
					if (s_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						s_instance = go.AddComponent<T>();
					}
				}
				return s_instance;
			}
		}
	}
}
