/*
 * Serializable data for a reconstitution. Plans each carry a clip and link to a next plan by id,
 * or branch through options that each name their own next plan. A ScriptableObject asset holds
 * these plans together with clips, scene names, a prefab and an exit action list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ReconstitutionPlan
{
    public string label;
    public AnimationClip clip;

    public bool hasOptions;
    public ReconstitutionOption[] options;

    public int nextPlanId;

    /// <summary>
    /// Starts at -1 unless set on the asset.
    /// </summary>
    public float fov = -1;
}

[Serializable]
public class ReconstitutionOption
{
    public string text;
    public int nextPlanId;

    public List<string> bonesHierarchy;
    public ReconstitutionUI.Position direction;
}

[Serializable]
public class ReconstitutionClip
{
    public AnimationClip clip;
    public bool wrongEnd;
    public bool goodEnd;

    public bool hasFadeIn;
    public bool hasFadeOut;

    public int frameCut;

    public string locID;
    public string speakerID;
    public int startFrame;
}


// Asset View

public class ReconstitutionData : ScriptableObject
{
    public string scene;
    public string exitScene;
    public GameObject prefab;
    [HideInInspector]
    public string stepName;
    public AC.ActionListAsset exitActionList;

    public List<ReconstitutionClip> clips;
    public List<ReconstitutionPlan> plans;

    public int[] rightPath;
}
