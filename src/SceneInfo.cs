/*
 * Keeps a snapshot of the loaded scene's hotspots, triggers, teleporting hotspots (stored as
 * doors) and markers, and answers lookups against it. The snapshot is rebuilt only when the loaded
 * level index changes or a rebuild is forced. Lookups find the object leading to a scene, the
 * object to visit for an action list, the door whose teleport lands in a room, and markers by
 * constant ID. For an action list, a close-up is tried first, then a synthe group, a hotspot and
 * finally a trigger. Objects added after the last rebuild are not seen until the next one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

using AC;

using ConstantID = AC.ConstantID;

public class SceneInfo {
    public SceneInfo() {
        // -1 matches no loaded level index, so the first Update always builds the lists.
        m_level = -1;
    }

    public enum UPDATE_OPTION {
        NONE,
        FORCE_REBUILD
    }

    /// <summary>
    /// These are read-only wrappers over the live lists, so callers see later rebuilds but cannot
    /// change the contents.
    /// </summary>
    public ReadOnlyCollection<HotspotInfos> spots {
        get {
            return m_spots.AsReadOnly();
        }
    }

    public ReadOnlyCollection<TriggerInfos> triggers {
        get {
            return m_triggers.AsReadOnly();
        }
    }

    public ReadOnlyCollection<HotspotInfos> doors {
        get {
            return m_doors.AsReadOnly();
        }
    }

    public ReadOnlyCollection<Marker> markers {
        get {
            return m_markers.AsReadOnly();
        }
    }

    public void Rebuild() {
        Update(UPDATE_OPTION.FORCE_REBUILD);
    }

    /// <summary>
    /// Stores the current level index and returns true only when it differs from the stored one.
    /// </summary>
    bool UpdateScene() {
        int level = Application.loadedLevel;
        if (m_level != level) {
            m_level = level;
            return true;
        }
        return false;
    }

    public void Update(UPDATE_OPTION option) {
        if (UpdateScene() || option == UPDATE_OPTION.FORCE_REBUILD) {
            Debug.Log(string.Format("<color=green>Updating scene infos for: <color=white>{0}</color></color>", m_level));

            // The lists are cleared before refilling so a rebuild never duplicates entries.
            m_spots.Clear();
            m_triggers.Clear();
            m_doors.Clear();
            m_markers.Clear();

            // Uses the registered Hotspot instances when that collection exists. Otherwise it
            // searches the scene for Hotspot objects.
            if (Hotspot.instances != null) {
                ReadOnlyCollection<Hotspot> spots = Hotspot.instances;
                int count = spots == null ? 0 : spots.Count;
                for (int i = 0; i < count; ++i) {
                    m_spots.Add(new HotspotInfos(spots[i]));
                }
            } else {
                Hotspot[] spots = Object.FindObjectsOfType<Hotspot>();
                foreach (Hotspot spot in spots) {
                    m_spots.Add(new HotspotInfos(spot));
                }
            }

            AC_Trigger[] triggers = Object.FindObjectsOfType<AC_Trigger>();
            foreach (AC_Trigger trigger in triggers) {
                m_triggers.Add(new TriggerInfos(trigger));
            }

            // Doors are taken from m_spots, so this must run after the hotspots are filled. Each
            // door entry is the same object that appears in spots.
            foreach (var spot in m_spots) {
                if (spot.teleport == true)
                    m_doors.Add(spot);
            }

            m_markers.AddRange(Object.FindObjectsOfType<Marker>());
        }
    }

    /// <summary>
    /// Looks only at the immediate parent and returns null as soon as any link in the chain is
    /// missing.
    /// </summary>
    public static T GetParent<T>(MonoBehaviour child) where T : MonoBehaviour {
        GameObject go = child != null ? child.gameObject : null;
        Transform parent = go != null ? go.transform.parent : null;
        GameObject goParent = parent != null ? parent.gameObject : null;

        T parentComponent = goParent != null ? goParent.GetComponent<T>() : null;
        return parentComponent;
    }

    /// <summary>
    /// Returns the first matching hotspot in list order, or logs and returns null when none
    /// matches.
    /// </summary>
    public GameObject GetGameObjectLeadingToScene(string sceneName) {
        foreach (HotspotInfos spot in m_spots) {
            if (spot.IsLeadingToScene(sceneName))
                return spot.spot.gameObject;
        }
        Debug.Log(string.Format("<color=red>Could not find hot spot leading to scene <color=white>{0}</color></color>", sceneName));
        return null;
    }

    /// <summary>
    /// Climbs two levels up from each hotspot that references the asset. It returns that
    /// grandparent only if it has a CloseUpController; otherwise it moves on to the next hotspot.
    /// </summary>
    public GameObject GetActionListCloseUpMarker(ActionListAsset actionListAsset) {
        if (actionListAsset != null) {
            foreach (HotspotInfos spot in m_spots) {
                if (spot.IsReferencingActionList(actionListAsset)) {
                    Transform markerTransform = spot.spot.gameObject.transform.parent; // should be CloseUpMarker
                    if (markerTransform) {
                        markerTransform = markerTransform.parent; // should be CloseUp
                        if (markerTransform) {
                            CloseUpController closeup = markerTransform.GetComponent<CloseUpController>();
                            if (closeup) {
                                Debug.Log(string.Format("<color=green>found closeup parent transform <color=white>{0}</color> for action list: <color=white>{1}</color></color>", markerTransform.name, actionListAsset.name));
                                return markerTransform.gameObject;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the actions in order. A synthe action yields its linked group, or else the group with
    /// its constantID. A state-change action aimed at SyntheState, by type or by name, yields the
    /// group with the ID in its SyntheParameter.
    /// </summary>
    public SyntheGroup GetActionListSyntheGroup(ActionListAsset actionListAsset) {
        List<Action> actions = actionListAsset != null ? actionListAsset.actions : null;
        if (actions == null)
            return null;
        foreach (Action action in actions) {
            ActionSynthe actionSynthe = action != null && action is ActionSynthe ? action as ActionSynthe : null;
            if (actionSynthe != null) {
                SyntheGroup synthe = actionSynthe.linkedSynthe == null ? SyntheGroup.GetfromInstanceID(actionSynthe.constantID) : actionSynthe.linkedSynthe;
                if (synthe != null)
                    return synthe;
            }

            ActionGALNOVOState actionState = action != null && action is ActionGALNOVOState ? action as ActionGALNOVOState : null;
            if (actionState != null && actionState._stateAction == Galnovo.GameMode.StateAction.Change) {
                if ((actionState._stateType != null && actionState._stateType == typeof(SyntheState)) || string.Compare(actionState._stateTypeString, "SyntheState") == 0) {
                    StateParameter stateParameter = actionState._stateParameters;
                    SyntheParameter synthe_parameter = stateParameter != null && stateParameter is SyntheParameter ? stateParameter as SyntheParameter : null;
                    SyntheGroup synthe = synthe_parameter != null ? SyntheGroup.GetfromInstanceID(synthe_parameter.constantID) : null;
                    if (synthe != null)
                        return synthe;
                }
            }
        }
        // Fallback: any group whose completion asset is this asset, or shares the same actions
        // list object. The asset is non-null here, since a null asset already returned above.
        ReadOnlyCollection<SyntheGroup> syntheGroups = SyntheGroup.instances;
        if (syntheGroups != null) {
            foreach (SyntheGroup syntheGroup in syntheGroups) {
                if (syntheGroup.m_actionsOnCompletion == actionListAsset || (syntheGroup.m_actionsOnCompletion != null && syntheGroup.m_actionsOnCompletion.actions == actionListAsset.actions)) {
                    Debug.Log(string.Format("<color=green>found synthe group <color=white>{0}</color> for action list: <color=white>{1}</color></color>", syntheGroup.name, actionListAsset.name));
                    return syntheGroup;
                }
            }
        }
        return null;
    }

    public Hotspot GetActionListHotSpot(ActionListAsset actionListAsset) {
        if (actionListAsset != null) {
            foreach (HotspotInfos spot in m_spots) {
                if (spot.IsReferencingActionList(actionListAsset)) {
                    Debug.Log(string.Format("<color=green>found hot spot <color=white>{0}</color> for action list: <color=white>{1}</color></color>", spot.spot.name, actionListAsset.name));
                    return spot.spot;
                }
            }
        }
        return null;
    }

    public AC_Trigger GetActionListTrigger(ActionListAsset actionListAsset) {
        if (actionListAsset != null) {
            foreach (TriggerInfos trigger in m_triggers) {
                if (trigger.IsReferencingActionList(actionListAsset)) {
                    Debug.Log(string.Format("<color=green>found trigger <color=white>{0}</color> for action list: <color=white>{1}</color></color>", trigger.trigger.name, actionListAsset.name));
                    return trigger.trigger;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Tries the lookups in priority order and returns the first object found. A null asset logs a
    /// placeholder message instead of its name.
    /// </summary>
    public GameObject GetInteractionSpotForActionList(ActionListAsset actionListAsset) {
        if (actionListAsset != null) {
            GameObject closeUp = GetActionListCloseUpMarker(actionListAsset);
            if (closeUp != null) {
                return closeUp;
            }
            SyntheGroup syntheGroup = GetActionListSyntheGroup(actionListAsset);
            if (syntheGroup != null) {
                return syntheGroup.gameObject;
            }
            Hotspot hotSpot = GetActionListHotSpot(actionListAsset);
            if (hotSpot != null) {
                return hotSpot.gameObject;
            }
            AC_Trigger acTrigger = GetActionListTrigger(actionListAsset);
            if (acTrigger != null) {
                return acTrigger.gameObject;
            }
        }
        Debug.Log(string.Format("<color=red>Could not find interaction spot referencing action list: <color=white>{0}</color></color>", actionListAsset != null ? actionListAsset.ToString() : "NULL action list asset"));
        return null;
    }

    /// <summary>
    /// For every teleport action of every door, the target marker is checked by object reference
    /// first, then by markerID through GetMarker. The door is returned if the room contains either
    /// marker. A markerID of 0 counts as no ID.
    /// </summary>
    public HotspotInfos GetDoorLeadingTo(Room room) {
        if (room == null)
            return null;
        foreach (HotspotInfos hotspot in doors) {
            foreach (List<Action> actionsList in hotspot.actionsLists) {
                foreach (Action action in actionsList) {
                    if (action is ActionTeleport) {
                        ActionTeleport teleport = action as ActionTeleport;
                        Marker markerByObject = teleport.teleporter != null ? teleport.teleporter : null;
                        Marker markerByID = teleport.markerID != 0 ? GetMarker(teleport.markerID) : null;
                        GameObject goMarkerByObj = markerByObject != null ? markerByObject.gameObject : null;
                        GameObject goMarkerByID = markerByID != null ? markerByID.gameObject : null;
                        if (goMarkerByObj != null && room.Contains(goMarkerByObj)) {
                            return hotspot;
                        } else if (goMarkerByID != null && room.Contains(goMarkerByID)) {
                            return hotspot;
                        }
                    }
                }
            }
        }
        Debug.Log(string.Format("<color=red>Could not find hot spot leading to room: <color=white>{0}</color></color>", room.name));
        return null;
    }

    /// <summary>
    /// A linear scan over the cached markers comparing their ConstantID components. An id of 0 is
    /// never matched and only logs.
    /// </summary>
    public Marker GetMarker(int id) {
        if (id != 0) {
            foreach (Marker marker in m_markers) {
                ConstantID constantID = marker.GetComponent<ConstantID>();
                if (constantID != null && constantID.constantID == id) {
                    return marker;
                }
            }
        }
        Debug.Log(string.Format("<color=red>Could not find marker with id: <color=white>{0}</color></color>", id));
        return null;
    }

    /// <summary>
    /// The level index the lists were last built for.
    /// </summary>
    private int m_level = -1;
    private List<HotspotInfos> m_spots = new List<HotspotInfos>();
    private List<TriggerInfos> m_triggers = new List<TriggerInfos>();
    private List<HotspotInfos> m_doors = new List<HotspotInfos>();
    private List<Marker> m_markers = new List<Marker>();
}
