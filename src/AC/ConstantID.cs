using UnityEngine;

namespace AC
{
	public partial class ConstantID
	{
		// The object that has this constant ID, or this instance ID.
		public static ConstantID GetfromInstanceID(int id)
		{
			if (id == 0)
			{
				return null;
			}
			foreach (ConstantID c in Object.FindObjectsOfType<ConstantID>())
			{
				if (c.constantID == id || c.GetInstanceID() == id)
				{
					return c;
				}
			}
			return null;
		}
	}
}
