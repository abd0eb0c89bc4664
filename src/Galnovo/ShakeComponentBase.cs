using UnityEngine;

namespace Galnovo
{
	/*
	 * Shakes its object while enabled: each frame the subclass gives an offset for the enabled axes
	 * (bit masks, X/Y/Z), applied around the rest pose; the intensity of each degree of freedom fades
	 * out over its duration (a duration of 0 keeps it).
	 */
	public abstract class ShakeComponentBase : MonoBehaviour
	{
		public int translationAxis = 7;
		public int rotationAxis = 7;

		private float m_startTime;
		private Vector3 m_restPosition;
		private Quaternion m_restRotation;

		protected abstract void UpdateShake(ref Vector3 a_translation, ref Vector3 a_eulerRotation);

		protected abstract ShakeParameters GetBaseParameters(int a_degreeOfFreedom);

		public float GetCurrentIntensity(int a_degreeOfFreedom)
		{
			ShakeParameters parameters = GetBaseParameters(a_degreeOfFreedom);
			if (parameters == null)
				return 0f;
			if (parameters.duration <= 0f)
				return parameters.intensity;
			return parameters.intensity * Mathf.Clamp01(1f - (Time.time - m_startTime) / parameters.duration);
		}

		protected virtual void OnEnable()
		{
			m_startTime = Time.time;
			m_restPosition = transform.localPosition;
			m_restRotation = transform.localRotation;
		}

		protected virtual void OnDisable()
		{
			transform.localPosition = m_restPosition;
			transform.localRotation = m_restRotation;
		}

		protected virtual void LateUpdate()
		{
			Vector3 translation = Vector3.zero;
			Vector3 rotation = Vector3.zero;
			UpdateShake(ref translation, ref rotation);
			transform.localPosition = m_restPosition + translation;
			transform.localRotation = m_restRotation * Quaternion.Euler(rotation);
		}
	}
}
