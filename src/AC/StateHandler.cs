using UnityEngine;

namespace AC
{
	public partial class StateHandler
	{
		public static StateHandler instance { get { return KickStarter.stateHandler; } }

		// True while the game is played with a pad rather than the mouse.
		public static bool PadInput { get { return instance.SettingsManager.inputMethod == InputMethod.KeyboardOrController; } }

		public SettingsManager SettingsManager { get { return KickStarter.settingsManager; } }

		public void ChangeInputMethod(bool pad)
		{
			SettingsManager.inputMethod = pad ? InputMethod.KeyboardOrController : InputMethod.MouseAndKeyboard;
			Cursor.visible = !pad;
		}

		// Falls back to the mouse when no pad is plugged in.
		public void CheckPadPresent()
		{
			foreach (string name in Input.GetJoystickNames())
			{
				if (!string.IsNullOrEmpty(name))
				{
					return;
				}
			}
			if (PadInput)
			{
				ChangeInputMethod(false);
			}
		}

		// A hotspot being switched off is let go by the player's detector and the interaction.
		public void RefreshHotspot(GameObject obj, bool active)
		{
			if (obj == null || active)
			{
				return;
			}
			GameObject scene = GameObject.FindWithTag(KickStarter.gameEngineTag);
			PlayerInteraction interaction = scene != null ? scene.GetComponent<PlayerInteraction>() : null;
			GameObject playerObject = GameObject.FindWithTag(Tags.player);
			Player player = playerObject != null ? playerObject.GetComponent<Player>() : null;
			foreach (Hotspot hotspot in obj.GetComponentsInChildren<Hotspot>(true))
			{
				if (interaction != null && interaction.GetActiveHotspot() == hotspot)
				{
					interaction.DeselectHotspot();
				}
				if (player != null)
				{
					player.hotspotDetector.DisableHotspot(hotspot);
				}
			}
		}

		// Drops what the scene's engine pointed at: the hotspot, the conversation, the cursor.
		public void ResetReferences()
		{
			GameObject scene = GameObject.FindWithTag(KickStarter.gameEngineTag);
			if (scene == null)
			{
				return;
			}
			PlayerInteraction interaction = scene.GetComponent<PlayerInteraction>();
			if (interaction != null)
			{
				interaction.DeselectHotspot();
			}
			PlayerInput input = scene.GetComponent<PlayerInput>();
			if (input != null)
			{
				input.activeConversation = null;
				input.overrideMousePosition = Vector2.zero;
			}
			PlayerCursor cursor = scene.GetComponent<PlayerCursor>();
			if (cursor != null)
			{
				cursor.ResetSelectedCursor();
			}
		}
	}
}
