using System;
using UnityEngine;

namespace Galnovo
{
	/*
	 * A serialized array with one entry per value of an enum, indexed by the enum or its int.
	 */
	[Serializable]
	public class EnumArray<TEnum, TValue>
	{
		[SerializeField]
		private TValue[] m_values = new TValue[Enum.GetValues(typeof(TEnum)).Length];

		public int Length { get { return m_values.Length; } }

		public TValue this[int index]
		{
			get { return index >= 0 && index < m_values.Length ? m_values[index] : default(TValue); }
		}

		public TValue this[TEnum index]
		{
			get { return this[Convert.ToInt32(index)]; }
		}
	}
}
