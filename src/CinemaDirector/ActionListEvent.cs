/*
 * Cutscene event that runs the assigned action list asset when triggered, and does nothing if none
 * is set.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItemAttribute("Utility", "Action List Event")]
    public class ActionListEvent : CinemaGlobalEvent
    {
        public AC.ActionListAsset assetFile;

        public override void Trigger()
        {
            if (assetFile != null)
            {
                AC.AdvGame.RunActionListAsset(assetFile);
            }
        }
    }
}
