/*
 * Cutscene event that, in play mode only, fills the scene title menu with date and description
 * keys and a title, then shows it.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItemAttribute("Utility", "Scene Title")]
    public class SceneTitleEvent : CinemaGlobalEvent
    {
        public string date_key;
        public string desc_key;
        public SceneTitle.Title Title;

        public override void Trigger()
        {
            if (Application.isPlaying)
            {
                uint scene_title_id = UIGameDesc.Menu.SCENE_TITLE.Val();

                SceneTitle menu = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<SceneTitle>(scene_title_id);
                if (menu)
                {
                    menu.SetInformations(date_key, desc_key, Title);
                }

                // The menu is shown even when it could not be fetched for filling.
                Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu(scene_title_id, true);
            }
        }
    }
}
