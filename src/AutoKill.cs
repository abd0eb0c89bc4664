/*
 * Destroys its GameObject as soon as the component wakes.
 */
using UnityEngine;

public class AutoKill : MonoBehaviour 
{
	void Awake()
	{
		Destroy(gameObject);
	}
}
