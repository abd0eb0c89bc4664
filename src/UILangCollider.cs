/*
 * Calls UILang's OnLangCollide when a collider named "Achievements" enters the trigger.
 */
using UnityEngine;

public class UILangCollider : MonoBehaviour {

	public	UILang	m_uiLang;

	void OnTriggerEnter (Collider other)
	{
		if (other.name == "Achievements" && m_uiLang != null)
		{
			m_uiLang.OnLangCollide();
		}
	}
}
