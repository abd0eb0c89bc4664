/*
 * Game mode for the paywall scene that only runs the base Awake and adds no behaviour of its own.
 */
using UnityEngine;
using AC;
using Galnovo;

public class ABC_Paywall_GameMode : ABC_GameMode
{
	#region Frame Update

	void Awake()
	{
		base.Awake();
	}

	void OnDestroy()
	{

	}
	#endregion
}
