// Stand-in for FinalIK: the look-at component; it holds its solver and poses nothing.
using UnityEngine;

namespace RootMotion.FinalIK
{
	public class LookAtIK : MonoBehaviour
	{
		public IKSolverLookAt solver = new IKSolverLookAt();
	}
}
