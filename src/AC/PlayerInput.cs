using UnityEngine;

namespace AC
{
	public partial class PlayerInput
	{
		// Where the pointer is, when a puzzle drives it instead of the mouse; zero when none.
		public Vector2 overrideMousePosition;

		// The locked pad pointer goes back to the middle of the screen.
		public bool NeedToResetPointer;

		bool m_clampScreen;
		Vector2 m_lockedPosition;

		public static PlayerInput instance { get { return KickStarter.playerInput; } }

		public Vector2 GetMousePosition()
		{
			if (overrideMousePosition != Vector2.zero)
			{
				return overrideMousePosition;
			}
			if (cursorIsLocked)
			{
				if (NeedToResetPointer || m_lockedPosition == Vector2.zero)
				{
					m_lockedPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
					NeedToResetPointer = false;
				}
				return m_lockedPosition;
			}
			if (m_clampScreen)
			{
				return new Vector2(Mathf.Clamp(mousePosition.x, 0f, Screen.width), Mathf.Clamp(mousePosition.y, 0f, Screen.height));
			}
			return mousePosition;
		}

		public Vector2 GetLeftStickPosition()
		{
			return new Vector2(InputMatching.GetAxis(InputMatching.InputKey.AxisLeftHorizontal), InputMatching.GetAxis(InputMatching.InputKey.AxisLeftVertical));
		}

		// Keeps the pointer inside the screen while a puzzle piece is dragged.
		public void SetClampScreen(bool clamp)
		{
			m_clampScreen = clamp;
		}

		public bool IsLocked()
		{
			StateHandler state = KickStarter.stateHandler;
			return state.inputIsOff || state.gameState == GameState.Cutscene;
		}
	}
}
