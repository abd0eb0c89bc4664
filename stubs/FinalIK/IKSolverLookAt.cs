// Stand-in for FinalIK: the look-at solver's target, weight and head bone.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	[Serializable]
	public class IKSolverLookAt
	{
		[Serializable]
		public class LookAtBone
		{
			public Transform transform;
		}

		public Transform target;
		public float IKPositionWeight = 1f;
		public LookAtBone head = new LookAtBone();
	}
}
