/*
 * Attribute that tags a field with a name string given to its constructor.
 */
using UnityEngine;
using System;

namespace Galnovo
{
	[AttributeUsage(AttributeTargets.Field)] // now only targets fields, can be changed
	public class SwitchableAttribute : Attribute
	{
		public string name;

		public SwitchableAttribute(string s)
		{
			name = s;
		}
	}
}
