/*
 * Component whose public Quit method forwards to Application.Quit.
 */
using UnityEngine;

namespace Galnovo
{
	[AddComponentMenu("Scripts/Galnovo/Application/Application Actions")]
	public class ApplicationActions : MonoBehaviour
	{
		public void Quit()
		{
			Application.Quit();
		}
	}
}
