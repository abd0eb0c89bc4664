/*
 * What a game state brings with it on a platform: its environment (a Resources path), its music
 * prefab and its camera prefab. state is the class name of the game state.
 */
using System;
using UnityEngine;

[Serializable]
public class GameStateConfig
{
	public string state;
	public string environment;
	public GameObject music;
	public GameObject camera;
}
