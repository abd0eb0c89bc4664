// Stand-in for Adventure Creator: game cameras and the main camera that follows the active one (cut or smooth change) and fades.
using UnityEngine;

namespace AC
{
	/// <summary>
	/// SetGameCamera stores the outgoing camera as lastNavCamera. It then either snaps at once or
	/// saves the start pose, which LateUpdate interpolates until the transition time has passed.
	/// Fades only move the alpha value between the stored start and target.
	/// </summary>
	public class _Camera : MonoBehaviour
	{
		public Camera _camera { get { return GetComponent<Camera>(); } }
	}

	public class GameCamera : _Camera
	{
	}

	public partial class MainCamera : MonoBehaviour
	{
		public _Camera attachedCamera;
		public _Camera lastNavCamera;
		public Transform lookAtTransform;
		public bool isSmoothChanging;
		protected float alpha;
		float m_fadeFrom, m_fadeTo, m_fadeStart, m_fadeTime;
		float m_changeStart, m_changeTime;
		Vector3 m_fromPosition;
		Quaternion m_fromRotation;
		float m_fromFOV;

		public Camera _camera
		{
			get
			{
				Camera c = GetComponent<Camera>();
				return c != null ? c : gameObject.AddComponent<Camera>();
			}
		}

		// Cuts to the camera, or moves to it over the transition time.
		public void SetGameCamera(_Camera camera, float transitionTime = 0f)
		{
			if (camera == null)
			{
				return;
			}
			if (attachedCamera != null && attachedCamera != camera)
			{
				lastNavCamera = attachedCamera;
			}
			attachedCamera = camera;
			isSmoothChanging = transitionTime > 0f;
			if (!isSmoothChanging)
			{
				SnapToAttached();
				return;
			}
			m_fromPosition = transform.position;
			m_fromRotation = transform.rotation;
			m_fromFOV = _camera.fieldOfView;
			m_changeStart = Time.time;
			m_changeTime = transitionTime;
		}

		public void SnapToAttached()
		{
			if (attachedCamera == null)
			{
				return;
			}
			transform.position = attachedCamera.transform.position;
			transform.rotation = attachedCamera.transform.rotation;
			Camera source = attachedCamera._camera;
			if (source != null && source != _camera)
			{
				_camera.fieldOfView = source.fieldOfView;
			}
		}

		public void FadeOut(float time)
		{
			StartFade(1f, time);
		}

		public void FadeIn(float time)
		{
			StartFade(0f, time);
		}

		void StartFade(float to, float time)
		{
			m_fadeFrom = alpha;
			m_fadeTo = to;
			m_fadeStart = Time.time;
			m_fadeTime = time;
			if (time <= 0f)
			{
				alpha = to;
			}
		}

		public bool isFading()
		{
			return alpha != m_fadeTo;
		}

		void LateUpdate()
		{
			if (alpha != m_fadeTo)
			{
				alpha = Mathf.Lerp(m_fadeFrom, m_fadeTo, m_fadeTime > 0f ? (Time.time - m_fadeStart) / m_fadeTime : 1f);
			}
			bool free = false;
			CheckFree(ref free);
			if (attachedCamera == null || free)
			{
				return;
			}
			if (isSmoothChanging)
			{
				float t = Mathf.Clamp01((Time.time - m_changeStart) / m_changeTime);
				transform.position = Vector3.Lerp(m_fromPosition, attachedCamera.transform.position, t);
				transform.rotation = Quaternion.Slerp(m_fromRotation, attachedCamera.transform.rotation, t);
				Camera source = attachedCamera._camera;
				if (source != null && source != _camera)
				{
					_camera.fieldOfView = Mathf.Lerp(m_fromFOV, source.fieldOfView, t);
				}
				isSmoothChanging = t < 1f;
			}
			else
			{
				SnapToAttached();
			}
		}

		partial void CheckFree(ref bool free);
	}
}
