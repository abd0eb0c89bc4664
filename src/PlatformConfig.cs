/*
 * Settings of one platform type: the UI roots' fixed height (0 keeps NGUI's own) and the settings of
 * the game states, found by the state's class name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlatformConfig
{
	public PLATFORM_TYPE platform;
	public int uiRootsMinHeight;
	public List<GameStateConfig> states = new List<GameStateConfig>();

	public GameStateConfig this[Galnovo.GameState state]
	{
		get { return state != null ? states.Find(s => s.state == state.GetType().Name) : null; }
	}
}
