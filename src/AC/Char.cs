using UnityEngine;

namespace AC
{
	public partial class Char
	{
		// The hat the character wears outdoors.
		public GameObject hat;

		public CharLookAt charLookAt { get { return GetComponent<CharLookAt>(); } }

		public void ControlHat(bool wear)
		{
			if (hat != null)
			{
				hat.SetActive(wear);
			}
		}
	}
}
