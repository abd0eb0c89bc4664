using UnityEngine;
using AC;

/**
 * <summary>
 * End the current synthe and back to navigation
 * </summary>
 */
 [System.Serializable]
public class ActionEndSynthe : Action
{
    public ActionEndSynthe()
    {
        this.isDisplayed = true;
        title = "Gameplay: End Synthe";
    }


    override public float Run()
    {
        base.Run();

        Galnovo.GameManager.Instance.GameMode.ChangeState<NavigationState>();
        
        return 0f;
    }
}
