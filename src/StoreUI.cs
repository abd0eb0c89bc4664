/*
 * Store screen that adds nothing to the GameUI base behaviour.
 */
using UnityEngine;
using Galnovo;

public class StoreUI : GameUI 
{
}
