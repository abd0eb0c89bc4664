/*
 * Cutscene event that shows a localized line of dialogue through the game engine's Dialog
 * component.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItemAttribute("Utility", "Play speech")]
    public class PlaySpeechEvent : CinemaGlobalEvent
    {
        public string key;
        public AC.Char character;
        public bool endDialog;
        public string speaker;

        private AC.Dialog dialog;
        private bool off_dialog;

        void Awake()
        {
            dialog = GameObject.FindWithTag(Tags.gameEngine).GetComponent<AC.Dialog>();

            // Keys containing "_off_" or "_txt_", in any letter case, are flagged so StartDialog
            // receives them as off dialog.
            string strKey = key.ToLower();
            if (strKey.Contains("_off_") || strKey.Contains("_txt_"))
            {
                off_dialog = true;
            }
        }

        public override void Trigger()
        {
            if (dialog && Application.isPlaying)
            {
                string text = LocalizationManager.GetTranslationByKey(key);
                string speech = null;
                // The speaker label comes from the character's speechLabel when a character is
                // set, otherwise from the speaker key; with neither, null is passed.
                if (character != null)
                {
                    speech = LocalizationManager.GetTranslationByKey(character.speechLabel);
                }
                else if (speaker != null)
                {
                    speech = LocalizationManager.GetTranslationByKey(speaker);
                }
                dialog.StartDialog(null, text, key, null, false, speech, true, endDialog, off_dialog);
            }
        }
    }
}
