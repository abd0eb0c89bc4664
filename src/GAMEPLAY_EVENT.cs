/*
 * Gameplay events sent through AC.Listeners.gameplay; a cut-scene start may carry what the running
 * automatic help must do with its actions.
 */
public enum GAMEPLAY_EVENT
{
	START_CUT_SCENE,
	END_CUT_SCENE
}

public enum CUT_SCENE_BEHAVIOUR
{
	STOP_CURRENT_ACTIONS,
	PAUSE_CURRENT_ACTIONS
}
