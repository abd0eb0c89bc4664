/*
 * On enable, creates the configured number of copies of each prefab as children of this object and
 * records them per element; on disable, destroys every recorded copy, so the copies exist only
 * while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Galnovo
{
	[AddComponentMenu("Scripts/Prefab Instancier")]
	public class PrefabInstancier : MonoBehaviour
	{
		/// <summary>
		/// One prefab and how many copies of it to create.
		/// </summary>
		[Serializable]
		class Element
		{
			// Prefab to instanciate.
			[SerializeField] GameObject m_prefab;
			// Quantity to instanciate.
			[SerializeField] int m_count;

			#region Access

			public GameObject Prefab{ get{ return m_prefab; }}
			public int Count{ get{ return m_count; }}

			#endregion
		}

		#region Datas
		// Array containing the datas to instanciate at beginning.
		[SerializeField] Element[] m_elements;

		// List of instances per class. 
		List<GameObject>[] m_instances;

		#endregion

		#region Behaviours

		/// <summary>
		/// The instance array is rebuilt on every enable; lists stay null for entries with a
		/// missing prefab or a count of zero or less.
		/// </summary>
		void OnEnable()
		{
			// Allocate a list for each different element.
			m_instances = new List<GameObject>[m_elements.Length];
			// For each element.
			for (int index = 0; index < m_elements.Length; ++index )
			{
				// Checks the prefab exists and not destroyed.
				if(m_elements[index].Prefab != null)
				{
					// Instanciate prefab N times as asked.
					for (int qty = 0; qty < m_elements[index].Count; ++qty)
					{
						// Lazy allocation.
						if(m_instances[index] == null)
						{
							m_instances[index] = new List<GameObject>();
						}
						// Instanciate the prefab.
						GameObject instance = GameObject.Instantiate(m_elements[index].Prefab) as GameObject;
						// Remap the in-instance prefab on the script.
						Vector3 localPosition = instance.transform.localPosition;
						Quaternion localRotation = instance.transform.localRotation;
						Vector3 localScale = instance.transform.localScale;
						// Assigning parent keeps the world pose, so the local position, rotation
						// and scale read above are reapplied afterwards, making the prefab's own
						// offsets relative to this object.
						instance.transform.parent = this.transform;
						instance.transform.localPosition = localPosition;
						instance.transform.localRotation = localRotation;
						instance.transform.localScale = localScale;
						m_instances[index].Add(instance);
					}
				}
			}
		}

		void OnDisable()
		{
			// Destroys all objects in the list.
			foreach(List<GameObject> list in m_instances)
			{
				// Lists left null by OnEnable are skipped, and copies already destroyed elsewhere
				// compare equal to null and are passed over.
				if(list != null)
				{
					foreach(GameObject instance in list)
					{
						if(instance != null)
						{
							Destroy(instance);
						}
					}
				}
			}
		}

		#endregion
	}
}
