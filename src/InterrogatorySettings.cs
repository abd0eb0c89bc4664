/*
 * Loads the settings asset from Resources through LoadFreezeChecker.ResourcesLoad on every access
 * to Get, with no caching. It logs an error when nothing loads, and returns null then or when the
 * asset is another type.
 */
using AC;
using System;
using UnityEngine;

public class InterrogatorySettings : ScriptableObject
{
    private const string s_FilePath = "Settings/InterrogatorySettings";

    public static InterrogatorySettings Get
    {
        get
        {
            UnityEngine.Object obj = LoadFreezeChecker.ResourcesLoad(InterrogatorySettings.s_FilePath);
            if (obj == null)
            {
                Galnovo.Log.Error("Could not load interrogatory settings");
            }
            return obj as InterrogatorySettings;
        }
    }

    public ActionListAsset defaultActionList;
}
