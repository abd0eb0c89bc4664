/*
 * An editor action titled End chapter; Run does no work and asks to be called again after 0.2
 * seconds on every call.
 */
using UnityEngine;
using AC;


[System.Serializable]
public class ActionEndChapter : Action
{
    public enum Episode
    {
        episode_01,
        episode_02,
        episode_03
    }

    public Episode episode;
    public static ABCNonConsommableInAppElement episodeInApp = null;

    private string videoName;

    private bool run = true;

    /// <summary>
    /// Sets editor constructor
    /// </summary>
    public ActionEndChapter()
    {
        this.isDisplayed = true;
        title = "Engine: End chapter";
    }

    /// <summary>
    /// Run override 
    /// </summary>
    /// <returns></returns>
    override public float Run()
    {
        return 0.2f;
    }
}
