/*
 * Links scene events to the reconstitution state of the current game mode. OnEnable looks up both
 * and logs an error when either is missing, and each handler then passes its call to that state.
 */
using Galnovo;
using UnityEngine;

public class ReconstitutionController : MonoBehaviour {
    private ABC_Reconstitution_GameMode mRecon;
    private ReconstitutionState mReconState;

    void OnEnable()
    {
        mRecon = GameManager.Instance.GameMode as ABC_Reconstitution_GameMode;
        if (mRecon == null)
        {
            Log.Error("Not In Reconstitution Mode while there is a Reconstitution Controller");
        }
        else
        {
            mReconState = mRecon.CurrentState as ReconstitutionState;
            if (mReconState == null)
            {
                Log.Error("Missing Reconstitution State!");
            }
        }
    }

    public void OnBeginChoice()
    {
        mReconState.BeginSlowMotion(true);
    }

    void OnFadeOut()
    {
        mReconState.FadeOut();
    }

    void OnFadeIn()
    {
        mReconState.FadeIn();
    }

    public void OnDialog(string key)
    {
        // "a|b" shows sub a titled b; a key with no '|' uses the default title.
        var keys = key.Split('|');
        var title = keys.Length > 1 ? keys[1] : "menu_name_hp";
        mReconState.ShowSub(keys[0], title);
    }

    void OnClipEnd()
    {
        mReconState.OnClipEnd();
    }

    void OnClipCut()
    {
        mReconState.OnClipCut();
    }
}
