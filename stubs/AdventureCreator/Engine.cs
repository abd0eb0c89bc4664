// Stand-in for Adventure Creator: the engine objects (made when a scene lacks them), the managers' settings, the game state and scene changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AC
{
	/// <summary>
	/// KickStarter's static properties find the tagged engine objects, making them and adding any
	/// missing parts whenever they are read, so reading one brings up that whole engine object.
	/// Reading the player likewise spawns one when none is tagged. StateHandler works out the game
	/// state again every frame from the running lists and the open conversation, unless it is
	/// paused, and copies it into the last non-paused state.
	/// </summary>
	public enum GameState { Normal, Cutscene, DialogOptions, Paused }
	public enum SoundType { SFX, Music, Speech }

	public class KickStarter : MonoBehaviour
	{
		public const string gameEngineTag = "GameEngine";
		public const string persistentEngineTag = "PersistentEngine";

		static readonly Type[] s_persistentParts = { typeof(StateHandler), typeof(Options), typeof(RuntimeInventory), typeof(RuntimeVariables), typeof(SceneChanger), typeof(SaveSystem), typeof(LevelStorage), typeof(ActionListManager) };
		static readonly Type[] s_sceneParts = { typeof(KickStarter), typeof(SceneSettings), typeof(PlayerInput), typeof(PlayerInteraction), typeof(PlayerCursor), typeof(Dialog), typeof(NavigationManager) };

		// The object kept across scenes; made from Resources/PersistentEngine when there, else from its parts.
		public static GameObject persistentEngine { get { return Engine(persistentEngineTag, s_persistentParts, true); } }

		// The scene's own engine object.
		public static GameObject gameEngine { get { return Engine(gameEngineTag, s_sceneParts, false); } }

		static GameObject Engine(string tag, Type[] parts, bool keep)
		{
			GameObject go = GameObject.FindWithTag(tag);
			if (go == null)
			{
				GameObject prefab = Resources.Load<GameObject>(tag);
				go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(tag);
				go.name = tag;
				go.tag = tag;
				if (keep)
				{
					DontDestroyOnLoad(go);
				}
			}
			foreach (Type part in parts)
			{
				if (go.GetComponent(part) == null)
				{
					go.AddComponent(part);
				}
			}
			return go;
		}

		static T Part<T>(GameObject go) where T : Component
		{
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		public static StateHandler stateHandler { get { return Part<StateHandler>(persistentEngine); } }
		public static Options options { get { return Part<Options>(persistentEngine); } }
		public static RuntimeInventory runtimeInventory { get { return Part<RuntimeInventory>(persistentEngine); } }
		public static RuntimeVariables runtimeVariables { get { return Part<RuntimeVariables>(persistentEngine); } }
		public static SceneChanger sceneChanger { get { return Part<SceneChanger>(persistentEngine); } }
		public static SaveSystem saveSystem { get { return Part<SaveSystem>(persistentEngine); } }
		public static LevelStorage levelStorage { get { return Part<LevelStorage>(persistentEngine); } }
		public static ActionListManager actionListManager { get { return Part<ActionListManager>(persistentEngine); } }
		public static SceneSettings sceneSettings { get { return Part<SceneSettings>(gameEngine); } }
		public static PlayerInput playerInput { get { return Part<PlayerInput>(gameEngine); } }
		public static PlayerInteraction playerInteraction { get { return Part<PlayerInteraction>(gameEngine); } }
		public static PlayerCursor playerCursor { get { return Part<PlayerCursor>(gameEngine); } }
		public static Dialog dialog { get { return Part<Dialog>(gameEngine); } }
		public static NavigationManager navigationManager { get { return Part<NavigationManager>(gameEngine); } }

		public static SettingsManager settingsManager { get { return AdvGame.GetReferences().settingsManager; } }
		public static InventoryManager inventoryManager { get { return AdvGame.GetReferences().inventoryManager; } }
		public static SpeechManager speechManager { get { return AdvGame.GetReferences().speechManager; } }
		public static CursorManager cursorManager { get { return AdvGame.GetReferences().cursorManager; } }
		public static VariablesManager variablesManager { get { return AdvGame.GetReferences().variablesManager; } }

		// The player in the scene, made from the settings' player prefab when there is none.
		public static Player player
		{
			get
			{
				GameObject go = GameObject.FindWithTag("Player");
				Player p = go != null ? go.GetComponent<Player>() : null;
				if (p == null)
				{
					p = ResetPlayer(null, 0, false, Quaternion.identity);
				}
				return p;
			}
		}

		public static MainCamera mainCamera
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				if (go == null)
				{
					go = new GameObject("MainCamera", typeof(Camera));
					go.tag = "MainCamera";
				}
				return Part<MainCamera>(go);
			}
		}

		// Replaces the player with a copy of the given one, else of the settings' one, else a blank one; kept across scenes.
		public static Player ResetPlayer(Player _ref, int _ID, bool resetReferences, Quaternion _rotation)
		{
			GameObject old = GameObject.FindWithTag("Player");
			if (old != null)
			{
				old.tag = "Untagged";
				Destroy(old);
			}
			Player source = _ref != null ? _ref : settingsManager.player;
			GameObject go = source != null ? (GameObject)Instantiate(source.gameObject) : new GameObject("Player", typeof(Rigidbody), typeof(Player));
			go.tag = "Player";
			go.transform.rotation = _rotation;
			DontDestroyOnLoad(go);
			if (resetReferences)
			{
				stateHandler.ResetReferences();
			}
			return go.GetComponent<Player>();
		}

		// The scene's engine object: it makes the rest of the engine.
		void Awake()
		{
			tag = gameEngineTag;
			GameObject scene = gameEngine;
			GameObject keep = persistentEngine;
		}
	}

	public partial class StateHandler : MonoBehaviour
	{
		public GameState gameState = GameState.Normal;
		GameState m_lastNonPaused = GameState.Normal;
		public bool cursorIsOff;
		public bool inputIsOff;
		public bool interactionIsOff;
		public bool menuIsOff;
		public bool movementIsOff;
		public bool cameraIsOff;
		public bool triggerIsOff;
		public bool playerIsOff;

		public GameState GetLastNonPausedState()
		{
			return m_lastNonPaused;
		}

		public void RestoreLastNonPausedState()
		{
			gameState = m_lastNonPaused;
		}

		// Blocking lists make a cutscene, an open conversation the dialog options; pause is set from outside.
		void Update()
		{
			if (gameState == GameState.Paused)
			{
				return;
			}
			bool blocked = false;
			foreach (ActionList list in KickStarter.actionListManager.activeLists)
			{
				blocked |= list.actionListType == ActionListType.PauseGameplay;
			}
			PlayerInput input = KickStarter.gameEngine.GetComponent<PlayerInput>();
			gameState = blocked ? GameState.Cutscene : input != null && input.activeConversation != null ? GameState.DialogOptions : GameState.Normal;
			m_lastNonPaused = gameState;
		}

		// Each scene gets its engine object, as the scene's GameEngine would hold it.
		void OnLevelWasLoaded(int level)
		{
			GameObject scene = KickStarter.gameEngine;
		}
	}

	public class References : ScriptableObject
	{
		public SettingsManager settingsManager;
		public InventoryManager inventoryManager;
		public SpeechManager speechManager;
		public CursorManager cursorManager;
		public VariablesManager variablesManager;

		void OnEnable()
		{
			if (settingsManager == null) settingsManager = CreateInstance<SettingsManager>();
			if (inventoryManager == null) inventoryManager = CreateInstance<InventoryManager>();
			if (speechManager == null) speechManager = CreateInstance<SpeechManager>();
			if (cursorManager == null) cursorManager = CreateInstance<CursorManager>();
			if (variablesManager == null) variablesManager = CreateInstance<VariablesManager>();
		}
	}

	public enum InputMethod { MouseAndKeyboard, KeyboardOrController, TouchScreen }
	public enum HotspotDetection { MouseOver, PlayerVicinity }

	public class SettingsManager : ScriptableObject
	{
		public InputMethod inputMethod = InputMethod.MouseAndKeyboard;
		public HotspotDetection hotspotDetection = HotspotDetection.MouseOver;
		public string hotspotLayer = "Hotspot";
		public string deactivatedLayer = "Ignore Raycast";
		public float hotspotRaycastLength = 100f;
		public Player player;
		public SaveMethod saveMethod = SaveMethod.Binary;

		public Player GetDefaultPlayer()
		{
			return player;
		}
	}

	public class SpeechManager : ScriptableObject
	{
		public bool separateLines;
		public float separateLinePause = 1f;
		public bool displayForever;
		public float screenTimeFactor = 0.1f;
		public float minimumDisplayTime = 1f;
	}

	public class CursorManager : ScriptableObject
	{
	}

	public class SceneSettings : MonoBehaviour
	{
		public MeshCollider raycastHelper;
		// Name of the NavigationEngine subclass the scene's navigation uses; none walks straight.
		public string navigationEngine = "";
	}

	// Scene data kept across scene changes: the game keeps its own (ABCGameConfigurator), so there is nothing here to clear.
	public class LevelStorage : MonoBehaviour
	{
		/// <summary>
		/// The body is empty, so nothing is cleared here, whereas Adventure Creator's LevelStorage
		/// clears the data it has stored for every scene.
		/// </summary>
		public void ClearAllLevelData()
		{
		}
	}

	public partial class SceneChanger : MonoBehaviour
	{
		public string previousScene = "";
	}

	// Scene-wide id of an object, shared by its saved states and the actions that name it.
	public partial class ConstantID : MonoBehaviour
	{
		public int constantID;
		public bool isSharedID;

		public static ConstantID Find(int id)
		{
			foreach (ConstantID c in FindObjectsOfType<ConstantID>())
			{
				if (c.constantID == id)
				{
					return c;
				}
			}
			return null;
		}
	}
}
