/*
 * Moves the menus back one step when Execute is called, but only in the menus game mode.
 */
using UnityEngine;

public class ButtonBack : MonoBehaviour {
	public void Execute() {
		if(SOLMEREN.GameMode.isMenusGameMode) {
			MenuMode.Menus.Back();
		}
	}
}
