/*
 * Configuration data for animator controllers. ControllersConfig lists one ControllerConfig per
 * character prefab, each with one SceneConfig per scene naming a controller prefab. It also keeps
 * a list of preloaded name–controller pairs. Prefab object references are NonSerialized. Only
 * their names are saved, and the property setters keep each name in step with its reference, so
 * after reloading the names remain and the references are null. Every lookup is a linear scan that
 * returns the first match.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class SceneConfig
{
    /// <summary>
    /// Name stored when the prefab reference is set to null.
    /// </summary>
    const string DEFAULT_NAME = "NO NAME";

    [SerializeField]
    private string m_sceneName = null;

    [SerializeField]
    private string m_controllerPrefabName = null;

    [NonSerialized]
    private UnityEngine.Object m_controllerPrefab = null;

    public SceneConfig() { }

    public SceneConfig(string paramSceneName)
    {
        this.m_sceneName = paramSceneName;
    }

    public string sceneName { get { return m_sceneName; } }
    public string controllerPrefabName { get { return m_controllerPrefabName; } }
    public UnityEngine.Object controllerPrefab
    {
        get { return m_controllerPrefab; }
        // For example, assigning a prefab named "Bar" stores "Bar", and assigning null stores "NO
        // NAME". Assigning the same object again changes nothing.
        set
        {
            if (m_controllerPrefab != value)
            {
                m_controllerPrefab = value;
                m_controllerPrefabName = value != null ? value.name : DEFAULT_NAME;
            }
        }
    }
}

[Serializable]
public class ControllerConfig
{
    const string DEFAULT_NAME = "NO NAME";

    /// <summary>
    /// New entries start as "NO NAME", so unassigned characters all share that name.
    /// </summary>
    [SerializeField]
    private string m_characterPrefabName = DEFAULT_NAME;

    [NonSerialized]
    private UnityEngine.Object m_characterPrefab = null;

    [NonSerialized]
    public bool m_unfold;

    [SerializeField]
    List<SceneConfig> m_scenesConfigs = new List<SceneConfig>();

    public ControllerConfig() { }

    public string characterPrefabName { get { return m_characterPrefabName; } }
    public UnityEngine.Object characterPrefab
    {
        get { return m_characterPrefab; }
        set
        {
            if (m_characterPrefab != value)
            {
                m_characterPrefab = value;
                m_characterPrefabName = value != null ? value.name : DEFAULT_NAME;
            }
        }
    }

    public List<SceneConfig> scenesConfigs { get { return m_scenesConfigs; } }

    /// <summary>
    /// Returns null for an empty name or when no scene matches. If names repeat, the first entry
    /// wins.
    /// </summary>
    public SceneConfig this[string sceneName]
    {
        get
        {
            if (string.IsNullOrEmpty(sceneName)) return null;
            foreach (var scene in m_scenesConfigs)
            {
                if (scene.sceneName == sceneName)
                {
                    return scene;
                }
            }

            return null;
        }
    }

    public void AddScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName)) return;
        // Refuses duplicates, so each scene name appears at most once.
        if (this[sceneName] != null) return;

        m_scenesConfigs.Add(new SceneConfig(sceneName));
    }

    public void RemoveScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName)) return;
        // Removes only the first entry with that name.
        for (int index = 0; index < m_scenesConfigs.Count; ++index)
        {
            if (m_scenesConfigs[index].sceneName == sceneName)
            {
                m_scenesConfigs.RemoveAt(index);

                return;
            }
        }
    }

    /// <summary>
    /// Makes the scene list match the given names. Kept entries stay in place, and new ones are
    /// appended. For example, [A, B] updated with [B, C] becomes [B, C].
    /// </summary>
    public void UpdateScenes(List<string> scenes)
    {
        if (scenes == null) return;

        // Iterates over a copy, because RemoveScene changes m_scenesConfigs during the loop.
        foreach (SceneConfig scene in m_scenesConfigs.ToArray())
        {
            if (!scenes.Contains(scene.sceneName)) RemoveScene(scene.sceneName);
        }

        foreach (string scene in scenes)
        {
            AddScene(scene);
        }
    }
}

[Serializable]
public class ControllersConfig : Config<ControllersConfig>
{
    [SerializeField]
    private List<ControllerConfig> m_datas = new List<ControllerConfig>();

    [NonSerialized]
    private List<string> m_scenes = new List<string>();

    [SerializeField]
    public List<AnimatorControllerChar> m_animatorPreLoadedChar = new List<AnimatorControllerChar>();

    public ControllersConfig() { }

    public List<ControllerConfig> datas { get { return m_datas; } }
    public List<string> scenes { get { return m_scenes; } }
    public List<AnimatorControllerChar> animatorPreLoadedChar { get { return m_animatorPreLoadedChar; } }

    /// <summary>
    /// Looks up a character by its saved prefab name. A query for "NO NAME" returns the first
    /// unassigned entry.
    /// </summary>
    public ControllerConfig this[string characterName]
    {
        get
        {
            if (string.IsNullOrEmpty(characterName)) return null;
            foreach (var character in m_datas)
            {
                if (character.characterPrefabName == characterName) return character;
            }

            return null;
        }
    }

    /// <summary>
    /// Names are listed in list order, including repeated "NO NAME" entries.
    /// </summary>
    public List<string> NamesInControllerConfig()
    {
        List<string> characterNames = new List<string>();
        foreach (var data in m_datas)
        {
            characterNames.Add(data.characterPrefabName);
        }

        return characterNames;
    }

    public int nbControllers
    {
        get { return m_datas.Count; }

        // Growing appends blank ControllerConfig entries, and shrinking removes entries from the
        // end. For example, going from 5 to 3 drops indices 3 and 4.
        set
        {
            if (m_datas.Count != value)
            {
                if (m_datas.Count < value)
                {
                    for (int index = value - m_datas.Count; index > 0; --index)
                    {
                        m_datas.Add(new ControllerConfig());
                    }
                }
                else
                {
                    int numberToRemove = m_datas.Count - value;
                    m_datas.RemoveRange(m_datas.Count - numberToRemove, numberToRemove);
                }
            }
        }
    }

    public void UpdateScenesList()
    {
    }

    /// <summary>
    /// An empty name returns null without a warning. Otherwise the first pair with an equal name
    /// supplies the controller, and a failed search logs a warning and returns null.
    /// </summary>
    public RuntimeAnimatorController GetAnimatorForChar(string charName)
    {
        if (string.IsNullOrEmpty(charName)) return null;

        foreach (var candidate in animatorPreLoadedChar)
        {
            if (candidate.charName == charName) return candidate.animController;
        }

        Debug.LogWarning("Controller not found for " + charName);
        return null;
    }
}
