/*
 * Pairs a SCENE value with a scene name.
 */
using UnityEngine;
namespace MenuMode
{
	public class Scene
	{
		public SCENE @enum;
		public string name;
		public Scene(SCENE @enum, string name)
		{
			this.@enum = @enum;
			this.name = name;
		}
	}
}
