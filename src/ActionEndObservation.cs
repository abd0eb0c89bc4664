///-------------------------------------------------------------------------------------------------
// file:	Assets\Scripts\ActionEndObservation.cs
//
// summary:	Action end observation class

using UnityEngine;
using AC;

/**
 * ends a particular instance of observation
 **/
[System.Serializable]
public class ActionEndObservation : Action
{
    public bool isWaiting = false;
    public bool wait = true;
    
    public ActionEndObservation()
    {
        this.isDisplayed = true;
        title = "Gameplay: End Observation";
    }    


    override public float Run()
    {
        base.Run();
        isRunning = false;
        return 0f;
    }   
}
