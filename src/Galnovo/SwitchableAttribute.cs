/*
 * Attribute that tags a field with a name string given to its constructor.
 */
using UnityEngine;
using System;

namespace Galnovo
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class SwitchableAttribute : Attribute
	{
		public string name;

		public SwitchableAttribute(string s)
		{
			name = s;
		}
	}
}
