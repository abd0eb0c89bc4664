/*
 * Cutscene event that loads a scene through the persistent engine's SceneChanger, which is looked
 * up at Start in play mode only.
 */
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItemAttribute("Utility", "Load Scene")]
    public class LoadSceneEvent : CinemaGlobalEvent
    {
        public string SceneName;
        public MenuMode.MENU subMenu;

        public ABCLoadingManager.KINEMATICS_MAPS mapToDisplay = ABCLoadingManager.KINEMATICS_MAPS.NONE;

        protected AC.SceneChanger sceneChanger;

        private void Start()
        {
            if (Application.isPlaying)
            {
                sceneChanger = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<AC.SceneChanger>();
            }
        }

        public override void Trigger()
        {
            if (SceneName != string.Empty && sceneChanger)
            {
                // For the "Menus" scene, the menu mode is switched to subMenu before the load, and
                // mapToDisplay is passed to the scene change; without a SceneChanger nothing
                // happens.
                if(SceneName == "Menus")
                    MenuMode.Menus.SwitchTo(subMenu);
                sceneChanger.ChangeScene(SceneName, false, mapToDisplay);
            }
        }
    }
}
