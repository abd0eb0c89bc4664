/*
 * Forwards trigger entries from a collider named "Achievements" to the linked UIAchievement's
 * OnTrophyCollide.
 */
using UnityEngine;

public class UIAchievementCollider : MonoBehaviour
{
	public UIAchievement m_uiAchievement;
	void OnTriggerEnter (Collider other)
	{
		if (other.name == "Achievements" && m_uiAchievement != null)
		{
			m_uiAchievement.OnTrophyCollide();
		}
	}
}
