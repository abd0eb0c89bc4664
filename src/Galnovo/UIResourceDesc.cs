using System;
using UnityEngine;

namespace Galnovo
{
	/*
	 * A view holding the UI pages of a game mode, one prefab per value of TEnum; UIManager.RegisterUI
	 * takes it.
	 */
	public abstract class UIResourceDesc<TEnum, TArray> : UIResourceDescBase
		where TArray : EnumArray<TEnum, UIResourceDescBase.Resource>, new()
	{
		[SerializeField]
		private TArray m_resources = new TArray();

		public int Count { get { return m_resources.Length; } }

		public Resource this[int index] { get { return m_resources[index]; } }
	}
}
