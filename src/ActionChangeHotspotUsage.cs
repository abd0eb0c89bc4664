/*
 * A scripted action that changes one hotspot according to subAction: it either enables or disables
 * the hotspot by moving its GameObject between two layers, or points one of its use interactions
 * at a different action list asset. AssignValues resolves the hotspot from hotspotID and turns the
 * settings manager's layer names into layer numbers, so it needs to run before Run for the enable
 * and disable cases to use real layers. Run looks the hotspot up again if it is still null, then
 * dispatches on subAction and always returns 0, so the action finishes in one call.
 */
using UnityEngine;
using AC;


[System.Serializable]
public class ActionChangeHotspotUsage : Action
{
	public int hotspotID;
	/// <summary>
	/// Icon ID compared with each use button's iconID to choose which interaction ChangeActionList
	/// rewires.
	/// </summary>
	public int cursorID;
    public enum ESubAction:int
    {
        EnableHotspot = 0,
        DisableHotspot = 1,
        ChangeActionList = 2,
        ToggleCursor = 3
    };
    public ESubAction subAction;
    public bool enableCursor;

    public AC.Hotspot hotspot;
    public AC.ActionListAsset actionList;
    private AC.CursorManager cursorManager;

    /// <summary>
    /// Layer numbers filled in by AssignValues from the settings manager's deactivated layer and
    /// hotspot layer names.
    /// </summary>
    public int offLayer;
    public int onLayer;

	public ActionChangeHotspotUsage ()
	{
        this.isDisplayed = true;
        this.title = "Hotspot: Change Usage";

		cursorManager = null;
	}
	
	
	override public float Run ()
	{
        base.Run();

        // First, verify if the referenced hotspot is valid
        if (hotspot == null)
        {
            // With no direct reference set, the hotspot is looked up by its constant ID.
            hotspot = AC.Serializer.returnComponent<AC.Hotspot>(hotspotID);
        }

        if (hotspot == null)
        {
            Galnovo.Log.Error("No hotspot specified, aborting action");
            hotspot = AC.Serializer.returnComponent<AC.Hotspot>(hotspotID);
            if (hotspot == null)
            {
                Debug.Log("c'est mort");
                return 0.0f;
            }
            Debug.Log("ça vie!");
        }

        switch (subAction)
        {
            case ESubAction.EnableHotspot:
            case ESubAction.DisableHotspot:
                {
                    SetHotspotStatus(subAction == ESubAction.EnableHotspot);
                }
                break;

            case ESubAction.ToggleCursor:
                {
                    ToggleCursor();
                }
                break;

            case ESubAction.ChangeActionList:
                {
                    ChangeActionList();
                }
                break;
        }

        return 0.0f;
	}


	override public void AssignValues ()
	{
        hotspot = AssignFile<AC.Hotspot>(hotspotID, hotspot);

        offLayer = LayerMask.NameToLayer(AdvGame.GetReferences().settingsManager.deactivatedLayer);
        onLayer = LayerMask.NameToLayer(AdvGame.GetReferences().settingsManager.hotspotLayer);
    }

    private void SetHotspotStatus(bool enabled)
    {
        // Enabling or disabling only moves the GameObject between the hotspot layer and the
        // deactivated layer; its components are left as they are.
        hotspot.gameObject.layer = (enabled? onLayer: offLayer);
    }

    private void ToggleCursor()
    {
        
    }

    private void ChangeActionList()
    {
        if (actionList == null)
        {
            Galnovo.Log.Warning("Cannot modify hotspot, new action list missing");
            return;
        }

        // Find interaction
        Button interaction = null;

        // A multi-interaction hotspot keeps its interactions in useButtons, and the first one
        // whose icon equals cursorID wins; a single-interaction hotspot has only useButton, which
        // is taken only if its icon matches too.
        if (!hotspot.IsSingleInteraction())
        {
            for (int i = 0; i < hotspot.useButtons.Count; i++)
            {
                if (hotspot.useButtons[i].iconID == cursorID)
                {
                    interaction = hotspot.useButtons[i];
                    break;
                }
            }
        }
        else
        {
            if (hotspot.useButton.iconID == cursorID)
            {
                interaction = hotspot.useButton;
            }
        }

        if (interaction != null)
        {
            // From now on the matched interaction runs the new action list asset.
            interaction.assetFile = actionList;
        }
        else
        {
            Debug.LogError("Could not change interaction");
        }       
    }
}
