/*
 * Holds per-axis shake settings and routes them to shake components: ShakeParameters stores
 * coordinate system, peak intensity and duration, FrequencyShakeParameters adds a period, and
 * ShakeComponent keeps one entry per degree of freedom, handing it out only when that axis is
 * enabled in the translationAxis or rotationAxis masks.
 */
using UnityEngine;

namespace Galnovo
{
[System.Serializable]
public class ShakeParameters
{
	// Which system must be applied ?
	public enum CoordinateSystem { Local, World };

	// Is the shaking in parent, or world system ?
	[SerializeField] CoordinateSystem m_coordinateSystem;
	// The maximum intensity of the shake.
	[SerializeField] float m_intensity;
	// The duration of the shake.
	[SerializeField] float m_duration;

	#region Access

	public CoordinateSystem coordinateSystem { get { return m_coordinateSystem; }}
	public float intensity { get { return m_intensity; }}
	public float duration { get { return m_duration; }}

	#endregion
}

[System.Serializable]
public class FrequencyShakeParameters : ShakeParameters
{
	// This value describe the period the curve use to shake.
	[SerializeField] float m_period;

	#region Access

	public float period { get { return m_period; }}

	#endregion
}

public abstract class ShakeComponent<t_ParameterClass> : ShakeComponentBase
	where t_ParameterClass : ShakeParameters
{
	#region Data

	// Contains the configuration for each of the 6 degrees of freedom.
	[SerializeField] t_ParameterClass[] m_parameters = new t_ParameterClass[(int)Movement.Axis.Both];

	#endregion

	#region Protected Accessors

	/// <summary>
	/// Translation degrees test bit dof of translationAxis, rotation degrees test bit dof minus
	/// XRotation of rotationAxis; e.g. YRotation tests bit 1 of rotationAxis. Disabled axes give
	/// null, which RandomShake skips.
	/// </summary>
	protected t_ParameterClass GetParameters(int a_degreeOfFreedom)
	{
		if((a_degreeOfFreedom < (int)Movement.Axis.XRotation && ((int)translationAxis & 1 << a_degreeOfFreedom) != 0) ||
			(a_degreeOfFreedom >= (int)Movement.Axis.XRotation && ((int)rotationAxis & 1 << (a_degreeOfFreedom - (int)Movement.Axis.XRotation)) != 0))
		{
			return m_parameters[a_degreeOfFreedom];
		}
		return null;
	}

	/// <summary>
	/// Lets the non-generic base read the same entries without knowing the parameter type.
	/// </summary>
	protected override ShakeParameters GetBaseParameters(int a_degreeOfFreedom)
	{
		return GetParameters(a_degreeOfFreedom);
	}
	#endregion
}
}
