using System.Collections.Generic;
using UnityEngine;

/*
 * Scene component describing what an observation state looks at: whether the player stays shown
 * and which objects stay visible while the rest of the scene is hidden.
 */
public class ObservationController : MonoBehaviour
{
	public bool HideCharacter = true;
	public List<GameObject> stayVisibleObjects = new List<GameObject>();

	public static ObservationController GetfromInstanceID(int constantID)
	{
		return AC.Serializer.returnComponent<ObservationController>(constantID);
	}

	public bool HasObject(GameObject obj)
	{
		return stayVisibleObjects.Contains(obj);
	}
}
