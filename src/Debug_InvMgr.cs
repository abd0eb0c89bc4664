/*
 * Rebuilds the runtime inventory from completed quest steps when the game was launched from the
 * debug menu. Init fetches the completed entries, clears the local inventory and adds each
 * catalogue item whose start step is completed and whose end step is not, capped at five.
 */
using UnityEngine;
using AC;
using Galnovo;
using System.Collections.Generic;

public class Debug_InvMgr : Singleton<Debug_InvMgr>
{
    InventoryManager mACInventoryManager;
    RuntimeInventory mRuntimeInventory;

    public override void Awake()
    {
        base.Awake();
        UpdateReference();
    }

    public void Init()
    {  
        QuestLog ql = Config<QuestLog>.Instance;

        UpdateReference();

        if (ql != null)
        {
            List<QuestEntry> qes = ql.activeQuests.GetEntries( QuestEntry.STATE.COMPLETED);
            OnQuestsRetrieved(qes);        
        }
    }

    /// <summary>
    /// Items are added one at a time in catalogue order and skipped if already present. A sixth
    /// needed item logs an error and stops the loop.
    /// </summary>
    void OnQuestsRetrieved(List<QuestEntry> entries)
    {
        if (!ABCGameConfigurator.Instance.fromDebugMenu)
            return;

        if (mACInventoryManager == null || mRuntimeInventory == null)
            return;

        // 1) clear empty inv
        mRuntimeInventory.localItems.Clear();
     

        // 2) add any item that should be added
        if (mACInventoryManager != null)
        { 
            int itemcount = 0;
            for (int i = 0; i < mACInventoryManager.items.Count; i++)
            {
                if (NeedItem(mACInventoryManager.items[i], entries))
                {
                    if (itemcount < 5 && mRuntimeInventory.GetItem(mACInventoryManager.items[i].id) == null)
                    {
                        mRuntimeInventory.Add(mACInventoryManager.items[i].id, 1, false, -1);
                        itemcount++;
                    }
                    else if (itemcount >= 5)
                    {
                        Log.Error("TOO MANY ITEMS!!");
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// An item is needed when its start step appears completed and its end step does not. Example:
    /// a completed start with no end entry gives readyForAdd false and wasAdded false, so the
    /// result is true. A missing start step keeps readyForAdd true, so the result is false.
    /// </summary>
    bool NeedItem(InvItem item, List<QuestEntry> entries)
    {
        bool readyForAdd = true;
        bool wasAdded = false;

        for (int i = 0; i < entries.Count; i++)
        {
            QuestEntry qe = entries[i];

            if (qe.loc.key == item.questStepIdStart)
            {
                readyForAdd = qe.state.cur != (int)QuestEntry.STATE.COMPLETED;
            }
            if (qe.loc.key == item.questStepIdEnd)
            {
                wasAdded = (qe.state.cur == (int)QuestEntry.STATE.COMPLETED);
            }
        }
        return !readyForAdd && !wasAdded;
    }

    /// <summary>
    /// Either reference may stay null, in which case OnQuestsRetrieved does nothing.
    /// </summary>
    void UpdateReference()
    {

        AC.References acRef = AC.AdvGame.GetReferences();
        if (acRef != null)
        {
            mACInventoryManager = acRef.inventoryManager;
        }

        GameObject acMmgr = GameObject.FindWithTag(Tags.persistentEngine);
        if (acMmgr != null)
        {
            mRuntimeInventory = acMmgr.GetComponent<RuntimeInventory>();
            if (mRuntimeInventory == null)
            {
                Log.Error("Could not find Runtime Inventory !!!");
            }
        }

    }
}
