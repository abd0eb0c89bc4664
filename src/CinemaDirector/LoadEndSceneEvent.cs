/*
 * Cutscene event that runs the end-game action list, then saves through SaveSaveGame(0) when a
 * profile is active, and finally loads the configured scene through the base event.
 */
using UnityEngine;
using Galnovo;

namespace CinemaDirector
{
    [CutsceneItemAttribute("Utility", "Load End Scene")]
    public class LoadEndSceneEvent : LoadSceneEvent
    {
        public AC.ActionListAsset endGameAction;

        public override void Trigger()
        {
            AC.AdvGame.RunActionListAsset(endGameAction);

            if (Singleton<Profils>.Instance == null || Singleton<Profils>.Instance.activeProfil == null)
            {
                base.Trigger();
                return;
            }

            Singleton<SaveManager>.Instance.saveSystem.SaveSaveGame(0);
            base.Trigger();
        }
    }
}
