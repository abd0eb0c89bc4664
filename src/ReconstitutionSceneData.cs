/*
 * Lists, per plan id, the scene objects to hide and to show, and looks up the entry for a given
 * plan.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ReconstitutionScenePlan
{
    public int planId;
    public GameObject[] objectsToHide;
    public GameObject[] objectsToShow;
}

public class ReconstitutionSceneData : MonoBehaviour {
    public List<ReconstitutionScenePlan> plans;

    public ReconstitutionScenePlan GetSceneData(int planId)
    {
        // Linear search; the first matching entry wins, and a null list or no match gives null.
        for (var i = 0; plans != null && i < plans.Count; ++i)
        {
            if (plans[i].planId == planId)
                return plans[i];
        }
        return null;
    }
}
