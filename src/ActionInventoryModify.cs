/*
 * An action that, if the player holds item targetItem, opens the inventory and half a second later
 * runs that item's modify action list. AssignValues fetches the inventory manager that the second
 * pass needs. Outside ABC_InGame_GameMode, with targetItem -1, or without the item, Run finishes
 * at once.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;


public class ActionInventoryModify : Action
{
    private InventoryManager mInvMan;
    public int targetItem = -1;
    public int arrayId = -1;

    public ActionInventoryModify()
    {
        this.title = "Inventory: Modify Item";
        this.isDisplayed = true;
        this.isRunning = false;
    }

    public override void AssignValues(List<ActionParameter> parameters)
    {
        base.AssignValues(parameters);
        mInvMan = AdvGame.GetReferences().inventoryManager;
    }

    public override float Run()
    {
        base.Run();

        if (targetItem != -1)
        {
            var gamestate = Galnovo.GameManager.Instance.GameMode as ABC_InGame_GameMode;
            if (gamestate != null)
            {
                var mainhud = HUDManager.mainHUDScript;

                // The first pass shows the inventory and returns 0.5, so the next pass takes the
                // else branch, runs the item's modifyActionList and ends.
                if (!isRunning)
                {
                    // if we got the object, show the inventory
                    if (mainhud.HasItem(targetItem))
                    {
                        mainhud.ShowInventory();
                        isRunning = true;
                        return 0.5f;
                    }
                    else
                    {
                        Debug.Log("do not have item...");
                    }
                }
                else
                {
                    AdvGame.RunActionListAsset(mInvMan.GetItem(targetItem).modifyActionList);
                    isRunning = false;
                    return 0.0f;
                }
            }
        }

        return 0f;
    }
}
