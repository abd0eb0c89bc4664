/*
 * Hides the scene's "UI Root(Clone)" object while this state is active and reactivates it on exit,
 * caching the lookup.
 */
using UnityEngine;
using Galnovo;

public class MenusState : Galnovo.GameState
{

    private GameObject ui_root;

    protected override void Enter(FSMState stateFrom)
    {
        if (ui_root == null)
            ui_root = GameObject.Find("UI Root(Clone)");
        
        if(ui_root)
            ui_root.SetActive(false);
    }

    protected override void Exit(FSMState stateTo)
    {
        if (ui_root)
            ui_root.SetActive(true);
    }

	private void Start()
	{
	
	}
} //class
