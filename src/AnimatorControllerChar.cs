/*
 * Pairs a character name with the runtime animator controller that
 * ControllersConfig.GetAnimatorForChar returns for that name.
 */
using UnityEngine;

/// <summary>
/// contain the animator which wll be added during the splashscreen and durring release
/// </summary>

	public struct AnimatorControllerChar
	{
		public string charName;
		public RuntimeAnimatorController animController;

		public AnimatorControllerChar(string characterName, RuntimeAnimatorController anim)
		{
			this.charName = characterName;
			this.animController = anim;
		}
	}
