/*
 * A check action that branches on whether the in-app purchase for the chosen episode has been
 * bought. End loads that episode's purchase element from a resource path chosen by the enum and
 * stores it in a static field that every instance shares. It passes true to ProcessResult only
 * when the element loaded and the in-app manager reports its product as PURCHASED.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

[System.Serializable]
public class ActionCheckInApp : ActionCheck
{
    public ActionCheckInApp()
    {
        this.isDisplayed = true;
        title = "Custom: Check InApp Purchased";
    }

    public enum Episode
    {
        episode_01,
        episode_02,
        episode_03
    }

    public Episode episode;
    /// <summary>
    /// Static, so each End call on any instance overwrites the same element.
    /// </summary>
    public static ABCNonConsommableInAppElement episodeInApp = null;

    public void LoadEpisode()
    {
        string filePath = null;

        switch (episode)
        {
            case Episode.episode_01:
                filePath = "InApp/Episodes/abc_episode01";
                break;

            case Episode.episode_02:
                filePath = "InApp/Episodes/abc_episode02";
                break;

            case Episode.episode_03:
                filePath = "InApp/Episodes/abc_episode03";
                break;

            default:
                break;
        }

        // When no path is chosen, the static field keeps whatever an earlier call loaded.
        if (!string.IsNullOrEmpty(filePath))
        {
            episodeInApp = LoadFreezeChecker.ResourcesLoad(filePath) as ABCNonConsommableInAppElement;
        }
    }

    public override int End(List<Action> actions)
    {
        LoadEpisode();
        return ProcessResult(episodeInApp != null && Galnovo.InAppManager.Instance.GetPreviousBuyStatus(episodeInApp.ProductId) == Galnovo.AInAppService.EProductStatus.PURCHASED, actions);
    }

}
