/*
 * Moves its object (a camera) to a destination over interpolationTime, turning around lookAt: the
 * direction and distance from lookAt go from the start's to the destination's, the object keeps
 * looking at lookAt, and the camera's field of view goes from startFOV to endFOV. It ends on the
 * destination's position and rotation, then removes itself when destroyAtEnd.
 */
using UnityEngine;

public class AroundRotator : MonoBehaviour
{
	public Transform lookAt;
	public Transform destinationTarget;
	public float interpolationTime = 1;
	public float startFOV = 60;
	public float endFOV = 60;
	public bool destroyAtEnd;

	Vector3 m_startOffset;
	float m_time = -1;

	public void StartRotation()
	{
		m_startOffset = transform.position - Center();
		m_time = 0;
	}

	Vector3 Center()
	{
		return lookAt != null ? lookAt.position : destinationTarget.position;
	}

	void Update()
	{
		if (m_time < 0 || destinationTarget == null)
			return;
		m_time += Time.deltaTime;
		float t = interpolationTime > 0 ? Mathf.Clamp01(m_time / interpolationTime) : 1;
		Vector3 center = Center();
		Vector3 endOffset = destinationTarget.position - center;
		Vector3 offset = Vector3.Slerp(m_startOffset.normalized, endOffset.normalized, t) * Mathf.Lerp(m_startOffset.magnitude, endOffset.magnitude, t);
		transform.position = center + offset;
		if (lookAt != null && offset != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(-offset);
		Camera cam = GetComponent<Camera>();
		if (cam != null)
			cam.fieldOfView = Mathf.Lerp(startFOV, endFOV, t);
		if (t < 1)
			return;
		transform.rotation = destinationTarget.rotation;
		m_time = -1;
		if (destroyAtEnd)
			Destroy(this);
	}
}
