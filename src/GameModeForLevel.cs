/*
 * Asset mapping scenes to game mode types through two parallel lists, where entry i of SceneNames
 * pairs with entry i of GameModesForScenes; the instance is loaded from resources on first use.
 */
using Ini;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameModeForLevel : ScriptableObject
{
    static GameModeForLevel instance;

    public List<string> SceneNames = new List<string>();        // name of the scene, for debug only
    public List<EABCGameModes> GameModesForScenes = new List<EABCGameModes>();      // the gamemodes for the scenes

    public static GameModeForLevel Instance
    {
        get 
        {
            // If the resource load returns null, the next access tries again.
            if (instance == null)
            {
                instance = AssetTools.LoadResource<GameModeForLevel>();
            }
            return instance;
        }
    }
	
	/// <summary>
	/// The index must be inside GameModesForScenes or the list indexer throws; a value outside the
	/// five handled modes returns null.
	/// </summary>
	public Type GetGameModeForScene(int sceneIdx)
	{
        switch (GameModesForScenes[sceneIdx])
        {
            case EABCGameModes.InGame:
                return typeof(ABC_InGame_GameMode);

            case EABCGameModes.Menu:
                return typeof(ABC_Menus_GameMode);

            case EABCGameModes.Cinematic:
                return typeof(ABC_Cinematic_GameMode);

            case EABCGameModes.Reconstitution:
                return typeof(ABC_Reconstitution_GameMode);

            case EABCGameModes.Paywall:
                return typeof(ABC_Paywall_GameMode);
        }
		
		
		return null;
	}

    /// <summary>
    /// The first matching name gives the index into the mode list, e.g. a scene at position 2 uses
    /// GameModesForScenes[2]; an unknown name returns null, so the two lists must stay aligned.
    /// </summary>
    public Type GetGameModeForScene(string sceneName)
    {
        for (int i = 0; i < SceneNames.Count; i++)
        {
            if (SceneNames[i] == sceneName)
            {
                return GetGameModeForScene(i);
            }
        }
        return null;
    }
}
