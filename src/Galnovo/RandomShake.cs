/*
 * Each time UpdateShake is called, picks a fresh uniform random value for every enabled degree of
 * freedom and writes it into the matching translation or euler rotation component of the ref
 * vectors.
 */
using UnityEngine;

namespace Galnovo
{
[AddComponentMenu("Scripts/Movement/Random Shake")]
public class RandomShake : ShakeComponent<ShakeParameters>
{
	/// <summary>
	/// Axes with no parameters keep whatever values the caller passed in.
	/// </summary>
	protected override void UpdateShake(ref Vector3 a_translation, ref Vector3 a_eulerRotation)
	{
		// For all dofs.
		for(int dof = 0;dof < (int)Movement.Axis.Both;++dof)
		{
			// If the parameters does exist.
			ShakeParameters parameters = GetParameters(dof);
			if(parameters != null)
			{
				// Get the noise.
				float noise = GetCurrentIntensity(dof);
				// Compute the lowest and the highest bounds.
				float lowBound = Mathf.Min(-noise, noise);
				// Min and max keep the range ordered even when the intensity is negative.
				float highBound = Mathf.Max(-noise, noise);

				// The loop index is cast back to the axis enum to choose which component to
				// overwrite.
				switch((Movement.Axis)dof)
				{
					case Movement.Axis.X: a_translation[0] = UnityEngine.Random.Range(lowBound, highBound);	break;
					case Movement.Axis.Y: a_translation[1] = UnityEngine.Random.Range(lowBound, highBound);	break;
					case Movement.Axis.Z: a_translation[2] = UnityEngine.Random.Range(lowBound, highBound);	break;
					case Movement.Axis.XRotation: a_eulerRotation[0] = UnityEngine.Random.Range(lowBound, highBound); break;
					case Movement.Axis.YRotation: a_eulerRotation[1] = UnityEngine.Random.Range(lowBound, highBound); break;
					case Movement.Axis.ZRotation: a_eulerRotation[2] = UnityEngine.Random.Range(lowBound, highBound); break;
						default: Assertion.UnreachableCode(); break;
				}
			}
		}
	}
}
}
