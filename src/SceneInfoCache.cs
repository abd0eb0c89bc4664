/*
 * Exposes a single shared SceneInfo through static calls. Each retrieval first calls UpdateCache,
 * so the snapshot is rebuilt lazily after a level change. Any scene event forces a full rebuild.
 * Also provides a component search that looks through a GameObject's children.
 */
using System;
using System.Collections.ObjectModel;

using UnityEngine;

using Object = UnityEngine.Object;

public static class SceneInfoCache {
    private static SceneInfo m_infos = new SceneInfo();

    /// <summary>
    /// The event kind and parameters are ignored; every event triggers a rebuild.
    /// </summary>
    public static void OnSceneEvent(SCENE_EVENT evt, params object[] paramsList) {
        RebuildCache();
    }

    public static void UpdateCache() {
        m_infos.Update(SceneInfo.UPDATE_OPTION.NONE);
    }

    public static void RebuildCache() {
        m_infos.Update(SceneInfo.UPDATE_OPTION.FORCE_REBUILD);
    }

    public static GameObject RetrieveGameObjectLeadingToScene(string sceneName) {
        UpdateCache();
        return m_infos.GetGameObjectLeadingToScene(sceneName);
    }

    public static GameObject RetrieveInteractionSpotForActionsList(AC.ActionListAsset actionListAsset) {
        UpdateCache();
        return m_infos.GetInteractionSpotForActionList(actionListAsset);
    }

    public static HotspotInfos RetrieveDoorLeadingTo(Room room) {
        UpdateCache();
        return m_infos.GetDoorLeadingTo (room);
    }

    public static ReadOnlyCollection<HotspotInfos> doors {
        get {
            UpdateCache();
            return m_infos.doors;
        }
    }

    /// <summary>
    /// Checks the object's own MonoBehaviours first, then searches each child's whole subtree in
    /// index order before moving to the next child. Because the match uses an "is" test, interfaces
    /// can be searched for, but only MonoBehaviour components are considered.
    /// </summary>
    public static T GetComponent<T>(GameObject obj) where T : class {
        MonoBehaviour[] monoBehaviours = obj.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour monoBehaviour in monoBehaviours) {
            if (monoBehaviour is T) {
                return monoBehaviour as T;
            }
        }

        int childCount = obj.transform.childCount;
        for (int i = 0; i < childCount; i++) {
            Transform childTransform = obj.transform.GetChild(i);
            GameObject childGameObject = childTransform.gameObject;
            T monoBehaviour = GetComponent<T>(childGameObject);
            if (monoBehaviour != null) {
                return monoBehaviour;
            }
        }
        return null;
    }
}
