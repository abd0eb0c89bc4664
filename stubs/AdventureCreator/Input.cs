// Stand-in for Adventure Creator: player input (mouse state, cursor lock, conversation), hotspots and their buttons, clicking a button runs its list.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	/// <summary>
	/// PlayerInput turns the left mouse button into a MouseState each frame, and Escape ends a
	/// running cutscene. While the state is Normal and interaction is on, PlayerInteraction picks
	/// the active hotspot by raycast under the cursor or as the nearest detected one. ClickButton
	/// then runs the matching enabled button. When several buttons match, the last one wins, and
	/// inventory falls back to the unhandled button.
	/// </summary>
	public enum MouseState { Normal, SingleClick, RightClick, HeldDown, LetGo }
	public enum InteractionType { Use, Inventory }

	public partial class PlayerInput : MonoBehaviour
	{
		public MouseState mouseState = MouseState.Normal;
		public bool cursorIsLocked;
		public bool mouseOverMenu;
		public Conversation activeConversation;
		protected Vector2 mousePosition;

		public bool IsCursorLocked()
		{
			return cursorIsLocked;
		}

		// Follows the engine's mouse: pressed this frame is SingleClick, held is HeldDown, released is LetGo.
		protected virtual void Update()
		{
			mousePosition = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				mouseState = MouseState.SingleClick;
			}
			else if (Input.GetMouseButton(0))
			{
				mouseState = MouseState.HeldDown;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				mouseState = MouseState.LetGo;
			}
			else if (Input.GetMouseButtonDown(1))
			{
				mouseState = MouseState.RightClick;
			}
			else
			{
				mouseState = MouseState.Normal;
			}
			StateHandler state = KickStarter.stateHandler;
			if (state.gameState == GameState.Cutscene && Input.GetKeyDown(KeyCode.Escape))
			{
				KickStarter.actionListManager.EndCutscene();
			}
		}
	}

	public partial class PlayerInteraction : MonoBehaviour
	{
		Hotspot m_hotspot;

		// While gameplay runs, the active hotspot is the one under the cursor, or the player's nearest one.
		void Update()
		{
			StateHandler state = KickStarter.stateHandler;
			if (state.gameState != GameState.Normal || state.interactionIsOff)
			{
				return;
			}
			SettingsManager settings = KickStarter.settingsManager;
			Hotspot found = null;
			if (settings.hotspotDetection == HotspotDetection.PlayerVicinity)
			{
				GameObject playerObject = GameObject.FindWithTag("Player");
				DetectHotspots detector = playerObject != null ? playerObject.GetComponentInChildren<DetectHotspots>() : null;
				float best = float.MaxValue;
				foreach (Hotspot hotspot in detector != null ? detector.nearbyHotspots : new List<Hotspot>())
				{
					float distance = (hotspot.transform.position - playerObject.transform.position).sqrMagnitude;
					if (distance < best)
					{
						best = distance;
						found = hotspot;
					}
				}
			}
			else
			{
				Camera camera = Camera.main;
				RaycastHit hit;
				if (camera != null && Physics.Raycast(camera.ScreenPointToRay(KickStarter.playerInput.GetMousePosition()), out hit, settings.hotspotRaycastLength, 1 << LayerMask.NameToLayer(settings.hotspotLayer)))
				{
					found = hit.collider.GetComponent<Hotspot>();
				}
			}
			SetActiveHotspot(found);
		}

		public Hotspot GetActiveHotspot()
		{
			return m_hotspot;
		}

		public void SetActiveHotspot(Hotspot hotspot)
		{
			m_hotspot = hotspot;
		}

		public void DeselectHotspot()
		{
			SetActiveHotspot(null);
		}

		public void StopInteraction()
		{
			Player player = GameObject.FindWithTag("Player") != null ? KickStarter.player : null;
			if (player != null)
			{
				player.EndPath();
			}
			DeselectHotspot();
		}

		// Runs the active hotspot's button of that icon (use) or item (inventory); false when it has none.
		public bool ClickButton(InteractionType type, int iconID, int invID = -1)
		{
			if (m_hotspot == null)
			{
				return false;
			}
			Button button = null;
			if (type == InteractionType.Inventory)
			{
				foreach (Button b in m_hotspot.invButtons)
				{
					if (b.invID == invID && !b.isDisabled)
					{
						button = b;
					}
				}
				if (button == null && m_hotspot.unhandledInvButton != null && !m_hotspot.unhandledInvButton.isDisabled)
				{
					button = m_hotspot.unhandledInvButton;
				}
			}
			else
			{
				foreach (Button b in m_hotspot.useButtons)
				{
					if (b.iconID == iconID && !b.isDisabled)
					{
						button = b;
					}
				}
			}
			if (button == null)
			{
				return false;
			}
			m_hotspot.RunButton(button);
			return true;
		}
	}

	public class PlayerCursor : MonoBehaviour
	{
		public int selectedCursor = -1;
		public bool cursorEnabled = true;
		public bool contextCursorEnabled = true;

		public void ResetSelectedCursor()
		{
			selectedCursor = -1;
		}
	}

	[System.Serializable]
	public class Button
	{
		public Interaction interaction;
		public ActionListAsset assetFile;
		public int iconID = -1;
		public int invID;
		public bool isDisabled;
		public bool playerAction;
	}

	public partial class Hotspot : MonoBehaviour
	{
		public InteractionSource interactionSource = InteractionSource.InScene;
		public bool provideUseInteraction;
		public bool provideInvInteraction;
		public Button useButton = new Button();
		public List<Button> useButtons = new List<Button>();
		public List<Button> invButtons = new List<Button>();
		public Button unhandledInvButton;
		public Marker walkToMarker;
		public Transform centrePoint;

		public void RunButton(Button button)
		{
			if (interactionSource == InteractionSource.AssetFile)
			{
				AdvGame.RunActionListAsset(button.assetFile);
			}
			else if (button.interaction != null)
			{
				button.interaction.Interact();
			}
		}

		public virtual bool IsSingleInteraction()
		{
			return provideUseInteraction && useButtons.Count == 1;
		}

		public virtual Button GetSingleInteraction()
		{
			return useButtons.Count > 0 ? useButtons[0] : null;
		}

		public virtual int InteractionCount()
		{
			return useButtons.Count;
		}

		public virtual bool HasContextUse()
		{
			return provideUseInteraction && useButtons.Count > 0;
		}

		public virtual void ShowHotspotInputGUI()
		{
		}

		public Vector3 GetIconPosition()
		{
			if (centrePoint != null)
			{
				return centrePoint.position;
			}
			Collider c = GetComponent<Collider>();
			return c != null ? c.bounds.center : transform.position;
		}
	}

	// The hotspots near the player, when hotspots are found by the player's vicinity.
	public class DetectHotspots : MonoBehaviour
	{
		List<Hotspot> m_nearby = new List<Hotspot>();

		public List<Hotspot> nearbyHotspots { get { m_nearby.RemoveAll(h => h == null); return m_nearby; } }

		public void AddHotspot(Hotspot hotspot)
		{
			if (!m_nearby.Contains(hotspot))
			{
				m_nearby.Add(hotspot);
			}
		}

		public void DisableHotspot(Hotspot hotspot)
		{
			m_nearby.Remove(hotspot);
		}

		void OnTriggerEnter(Collider other)
		{
			Hotspot hotspot = other.GetComponent<Hotspot>();
			if (hotspot != null)
			{
				AddHotspot(hotspot);
			}
		}

		void OnTriggerExit(Collider other)
		{
			Hotspot hotspot = other.GetComponent<Hotspot>();
			if (hotspot != null)
			{
				m_nearby.Remove(hotspot);
			}
		}
	}
}
