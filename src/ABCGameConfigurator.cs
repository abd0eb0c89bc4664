/*
 * Keeps session-wide game state in a singleton: the current and previous scene, the current room,
 * flags that other code reads and writes, and a registry of deactivated objects. Each registered
 * object is stored with the game mode's state at the moment it was added. Entries can later be
 * dropped for one kind of state or all at once, and the whole registry is emptied when the
 * "OnLoadingScene" message arrives. Assigning a scene clears the room, and assigning a different
 * room passes the new room to CameraKeyManager.
 */
using System.Collections.Generic;
using Galnovo;
using UnityEngine;

public class ABCGameConfigurator : Singleton<ABCGameConfigurator>
{
    //Quizz activity
    public const int ConversationMaxQuestions = 4; //nb reflexion

    //Reflexion activity
    public const int MaxEgoPoints = 1080;

    private string currentScene;
    private string lastScene;
    private string currentRoom;

    /// <summary>
    /// Maps each deactivated object to the GameState that was current when it was registered;
    /// ClearDeactivatedObjectsInState uses that value to pick entries.
    /// </summary>
    private Dictionary<GameObject, GameState> deactivatedObjects = new Dictionary<GameObject, GameState>();

    private ABC_GameMode.OnExitPreparationFinished m_onExitPreparationFinished;
    private ABC_GameMode.OnExitFadeInPreparationFinished m_onExitFadeInPreparationFinished;
    private bool m_bActionStateTransition;

    private bool m_syntheTimed = false;
    private bool m_loadedProfile = false;

    public bool SyntheTimed
    {
        get
        {
            return m_syntheTimed;
        }
    }

    public float fCurrentTimeScale = 1.0f; // used when pausing, to set back the previous timeScale
    public int menuWhereToGo = -1;
    /// <summary>
    /// Returns a fresh list of the keys, so callers can add or remove entries while iterating it
    /// without touching the registry.
    /// </summary>
    public List<GameObject> DeactivatedObjects { get { return new List<GameObject>(deactivatedObjects.Keys); } }
    public ABC_GameMode.OnExitPreparationFinished ExitPreparationFinished { get { return m_onExitPreparationFinished; } set { m_onExitPreparationFinished = value; } }
    public ABC_GameMode.OnExitFadeInPreparationFinished ExitFadeInPreparationFinished { get { return m_onExitFadeInPreparationFinished; } set { m_onExitFadeInPreparationFinished = value; } }
    public bool ActionStateTransition { get { return m_bActionStateTransition; } set { m_bActionStateTransition = value; } }

    public AC.ActionListAsset transitionActionList;

    public bool autoPlayReconstitution = false;
    public bool fromDebugMenu = false;

    public bool specialEnd = false;

    public bool quitPuzzleByPause = false;

    List<string> exteriorScenes = new List<string>()
    {
        "and_street",
        "bex_street",
        "chu_01_cliff_dawn", 
        "chu_02_cliff_morning", 
        "chu_01_house_dawn", 
        "chu_02_house_morning", 
        "lon_pen_street_afternoon",
        "lon_sco_01_street_morning",
        "lon_sco_02_street_afternoon",
        "lon_whi_street_morning",
    };

    /// <summary>
    /// Exact, case-sensitive match against the list above; any scene name not listed counts as not
    /// exterior.
    /// </summary>
    public bool IsInExterior(string scene)
    {
        if (exteriorScenes.Contains(scene))
        {
            return true;
        }
        return false;
    }

    public string CurrentScene
    {
        get
        {
            return currentScene;
        }
        set
        {
            currentScene = value;
            // A new scene starts with no room, so the next non-null CurrentRoom assignment always
            // counts as a change, even if it is the previous room name.
            currentRoom = null;
        }
    }
    public string LastScene
    {
        get
        {
            return lastScene;
        }
        set
        {
            lastScene = value;
        }
    }
    public string CurrentRoom
    {
        get
        {
            return currentRoom;
        }
        set
        {
            // Only a different value notifies CameraKeyManager; reassigning the same room does
            // nothing, and the tag change is skipped while no manager instance exists.
            if (currentRoom != value)
            {
                currentRoom = value;
                if (CameraKeyManager.instance != null)
                    CameraKeyManager.instance.ChangeTag(currentRoom);
            }
        }
    }

    public bool LoadedProfile
    {
        get
        {
            return m_loadedProfile;
        }
        set
        {
            m_loadedProfile = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
    }

    public void AddDeactivatedObject(GameObject objectToDeactivate)
    {
        // A duplicate add keeps the first entry with its original state, not the current one.
        if (!deactivatedObjects.ContainsKey(objectToDeactivate))
        {
            deactivatedObjects.Add(objectToDeactivate, Singleton<GameManager>.Instance.GameMode.CurrentState);
        }
    }

    public void RemoveDeactivatedObject(GameObject objectToDeactivate)
    {
        if (deactivatedObjects.ContainsKey(objectToDeactivate))
        {
            deactivatedObjects.Remove(objectToDeactivate);
        }
    }

    public void ClearDeactivatedObjects()
    {
        deactivatedObjects.Clear();
    }

    public void ClearDeactivatedObjectsInState<T>() where T : GameState
    {
        // Keys are gathered first and removed afterwards because a Dictionary cannot be changed
        // while it is being enumerated; the is test also matches subclasses of T.
        List<GameObject> list = new List<GameObject>();
        foreach (KeyValuePair<GameObject, GameState> pair in deactivatedObjects)
        {
            if (pair.Value is T)
            {
                list.Add(pair.Key);
            }
        }
        foreach (GameObject currentObject in list)
        {
            deactivatedObjects.Remove(currentObject);
        }
    }

    protected override void ProcessMessage(int a_messageId)
    {
        base.ProcessMessage(a_messageId);

        // Messages arrive as integer ids, so the message name's hash code is compared; a loading
        // message empties the whole registry.
        if (a_messageId == "OnLoadingScene".GetHashCode())
        {
            ClearDeactivatedObjects();
        }
    }
}
