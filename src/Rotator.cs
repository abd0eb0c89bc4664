/*
 * Turns an object to a rotation over a time, at an even pace, then removes itself.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	Quaternion m_from;
	Quaternion m_to;
	float m_duration;
	float m_time;

	public static Rotator RotateTo(GameObject target, Quaternion rotation, float time)
	{
		Rotator rotator = target.GetComponent<Rotator>();
		if (rotator == null)
			rotator = target.AddComponent<Rotator>();
		rotator.m_from = target.transform.rotation;
		rotator.m_to = rotation;
		rotator.m_duration = time;
		rotator.m_time = 0;
		return rotator;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		float t = m_duration > 0 ? Mathf.Clamp01(m_time / m_duration) : 1;
		transform.rotation = Quaternion.Slerp(m_from, m_to, t);
		if (t >= 1)
			Destroy(this);
	}
}
