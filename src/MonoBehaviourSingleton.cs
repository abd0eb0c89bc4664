/*
 * Keeps one static instance per component type T, which marks it to survive scene loads. The
 * instance is created either on a new GameObject it owns or on a given anchor object. Awake adopts
 * the first instance that wakes and OnDestroy clears it. m_ownsHost lets DeleteInstance destroy
 * the whole created GameObject, or only the component when it sits on an anchor.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T m_instance;
	static bool m_ownsHost;
	// PUBLIC INTERFACE =========================================
	public static T instance {
		get { return m_instance; }
	}

	/// INTERFACE -------------------------------------------------
	public static T CreateInstance() {
		if (m_instance == null) {
			m_instance = new GameObject(typeof(T).Name, new System.Type[] { typeof(T) }).GetComponent<T>();
			// Only this overload sets ownership; the anchor overload leaves it false, so the
			// anchor object outlives deletion.
			m_ownsHost = m_instance != null;
		}
		if (m_instance != null) {
			DontDestroyOnLoad(m_instance);
		}
		return m_instance;
	}
	public static T CreateInstance(GameObject anchor) {
		if (m_instance == null && anchor != null) {
			m_instance = anchor.AddComponent<T>();
		}
		if (m_instance != null) {
			DontDestroyOnLoad(m_instance);
		}
		return m_instance;
	}
	public static void DeleteInstance() {
		if (m_instance != null) {
			if (m_ownsHost) {
				Destroy(m_instance.gameObject);
			} else {
				Destroy(m_instance);
			}
		}
		m_ownsHost = false;
	}

	/// MonoBehaviour ------------------------------------------------
	protected virtual void Awake() {
		if (m_instance == null) {
			m_instance = this as T;
		}
	}
	protected virtual void OnDestroy() {
		if (m_instance == this) {
			m_instance = null;
			m_ownsHost = false;
		}
	}
}
