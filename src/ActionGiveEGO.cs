///-------------------------------------------------------------------------------------------------
// file:	Assets\Scripts\ActionGiveEGO.cs
//
// summary:	Action give ego class

using UnityEngine;
using AC;
 
/**
 * Gives ego to the player
 **/
[System.Serializable]
public class ActionGiveEGO : Action
{
    public int score;

    bool waitTuto = false;

    public ActionGiveEGO()
    {
        this.isDisplayed = true;
        title = "Gameplay: Add EGO";
    }


    override public float Run()
    {
        base.Run();

        // A second call while running ends the action; with waitTuto set, it instead polls every
        // 0.2 s until OnTutoClosed clears it.
        if (isRunning && !waitTuto)
        {
            isRunning = false;
            return 0.0f;
        }
        else if (isRunning)
        {
            return 0.2f;
        }

        // The score goes to the active profile together with parent, and the EGO help page is
        // shown as an event; Run returns 0 without setting isRunning.
        Profil profil = Galnovo.Singleton<Profils>.Instance.activeProfil;
        if (profil != null)
            profil.datas.AddEgo(score, parent);

        HelpPages.ShowTutoAsEvent(HelpPages.Ident.EGO);

        return 0f;
    }

    public void OnTutoClosed()
    {
        waitTuto = false;
    }
}
