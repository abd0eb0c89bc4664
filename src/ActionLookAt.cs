///-------------------------------------------------------------------------------------------------
// file:	Assets\Scripts\ActionLookAt.cs
//
// summary:	Action look at class

using UnityEngine;
using System.Collections.Generic;
using AC;

/**
 * Orders a character to look at an object.
 **/
[System.Serializable]
public class ActionLookAt : Action
{
    public int constantIDObserver;
    public int constantIDTarget;
    public int parameterID = -1;
    public int parameterIDTarget = -1;
    public Char observer;
    public GameObject target;

    /// <summary>
    /// When true, Run clears the observer's target and disables its CharLookAt instead of aiming
    /// it.
    /// </summary>
    public bool disable;

    public ActionLookAt()
    {
        this.isDisplayed = true;
        title = "Character: Look At";
    }


    private void Execute()
    {
        // A null target leaves the observer's current lookAtTarget as it is, although Run has
        // already enabled the CharLookAt.
        if (target == null)
        {
            return;
        }

        // A target with its own CharLookAt is looked at through its lookAtAnchor; any other object
        // is looked at through its transform.
        CharLookAt cLookAt = target.GetComponent<CharLookAt>();

        if (cLookAt)
        {
            observer.charLookAt.lookAtTarget = cLookAt.lookAtAnchor;
        }
        else
        {
            observer.charLookAt.lookAtTarget = target.transform;
        }
    }


    override public void AssignValues(List<ActionParameter> parameters)
    {
        observer = AssignFile <Char> (parameters, parameterID, constantIDObserver, observer);
        target = AssignFile(parameters, parameterIDTarget, constantIDTarget, target);
    }


    override public float Run()
    {
        // Without an observer nothing changes. Every path returns 0, so the action completes in
        // one call.
        if (observer == null)
        {
            return 0.0f;
        }

        if (disable)
        {
            observer.charLookAt.lookAtTarget = null;
            observer.charLookAt.enabled = false;
        }
        else
        {
            observer.charLookAt.enabled = true;
            Execute();
        }
        return 0.0f;
    }
}
