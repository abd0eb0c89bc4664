/*
 * Collects, for one scene object, the action-list assets and inline action lists it can run, then
 * works out from them the scenes those lists lead to and a teleport flag. The subclass picks the
 * source: HotspotInfos reads all HotspotConditions components and the use buttons of a Hotspot,
 * and TriggerInfos reads a single trigger. Both constructors gather the lists before calling
 * RetrieveReferencedScenes and CheckTeleport, because those two read actionsLists and would
 * otherwise see nothing. ActionListUtility does the gathering and scanning, and it receives these
 * fields by reference.
 */
using System.Collections.Generic;

using UnityEngine;
using AC;

public class ActionListsInfos
{
    public List<ActionListAsset>                actionsListAssets       = new List<ActionListAsset>();
    /// <summary>
    /// Inline action lists are kept apart from actionsListAssets so that IsReferencingActionList
    /// can match either form.
    /// </summary>
    public List<List<Action>>                   actionsLists            = new List<List<Action>>();    
    public List<string>                         scenes                  = new List<string>();
    public bool                                 teleport;

    // ----------------------------------------------------
    public ActionListsInfos()
    {
    }

    // ----------------------------------------------------
    public void RetrieveActionsLists(AC.AC_Trigger trigger)
    {
        ActionListUtility.RetrieveActionsLists(trigger, ref actionsListAssets, ref actionsLists);
    }
    
    // ----------------------------------------------------
    public void RetrieveActionsLists(HotspotConditions conditions)
    {
        ActionListUtility.RetrieveActionsLists(conditions, ref actionsListAssets, ref actionsLists);
    }
    
    // ----------------------------------------------------
    public void RetrieveActionsLists(List<Button> buttons)
    {
        ActionListUtility.RetrieveActionsLists(buttons, ref actionsListAssets, ref actionsLists);
    }
    
    // ----------------------------------------------------
    public void RetrieveReferencedScenes()
    {
        ActionListUtility.RetrieveReferencedScenes(actionsLists, ref scenes);
    }

    // ----------------------------------------------------
    public void CheckTeleport()
    {
        ActionListUtility.CheckTeleport(actionsLists, ref teleport);
    }
        
    // ----------------------------------------------------
    public bool IsLeadingToScene(string sceneName)
    {
        // An exact, case-sensitive match against the names gathered by RetrieveReferencedScenes,
        // so it stays false until that has run.
        return scenes.Contains(sceneName);
    }
    
    // ----------------------------------------------------
    public bool IsReferencingActionList(ActionListAsset actionListAsset)
    {        
        if(actionListAsset != null)
        {
            if(actionsListAssets.Contains(actionListAsset))
            {
                return true;   
            }

            // List<Action> does not override Equals, so this matches only when the asset's own
            // actions list object was collected, not a list with equal contents.
            if(actionsLists.Contains(actionListAsset.actions))
            {
                return true;    
            }
        }

        return false;   
    }
}


// ----------------------------------------------------
public class HotspotInfos : ActionListsInfos
{
    public Hotspot                              spot;

    // ----------------------------------------------------
    public HotspotInfos(Hotspot hotSpot)
    {
        // A null hotspot leaves spot null and every list empty, so IsLeadingToScene and
        // IsReferencingActionList then return false.
        if(hotSpot == null)
        {
            return;    
        }

        spot = hotSpot;


        RetrieveConditionsActionsLists();
        RetrieveActionsLists(spot.useButtons);
        RetrieveReferencedScenes();

        CheckTeleport();
    }

    // ----------------------------------------------------
    void RetrieveConditionsActionsLists()
    {
        HotspotConditions[] conditions = spot.GetComponents<HotspotConditions>();
        // The guard against a null array means an object with no conditions adds nothing.
        int count = conditions != null ? conditions.Length : 0;
        for(int i = 0; i < count; ++i)
        {
            RetrieveActionsLists(conditions[i]);
        }        
    }

}


// ----------------------------------------------------
public class TriggerInfos : ActionListsInfos
{
    public AC.AC_Trigger                        trigger;

    // ----------------------------------------------------
    public TriggerInfos(AC.AC_Trigger trigger)
    {
        if(trigger == null)
        {
            return;    
        }

        this.trigger = trigger;

        RetrieveActionsLists(trigger);
        RetrieveReferencedScenes();

        CheckTeleport();
    }
}
