/*
 * Automatic-help step for an object with a close-up controller, moving the game into or out of
 * that close-up before giving control back. Start links the controller to this component, so the
 * helper can check whether the active CloseUpState belongs to it. In the pre-help state it enters
 * the close-up. Otherwise it looks at the first active quest entry and leaves the close-up if the
 * entry's interaction spot is elsewhere. Every path ends in ResignSelf(true), either at once or
 * after the transition and a wait in WaitQuitCloseUp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoHelpCloseUp : AutoHelp
{
	private CloseUpController controller;
	
	public void Start()
	{
		controller = gameObject.GetComponent<CloseUpController>();
		
		if (controller != null)
			controller.AutoHelp = this;
	}
	
	//-----------------------------------------------------------------------
	//  Start Automatic Help  (callback function)
	//-----------------------------------------------------------------------

	public override void StartAutomaticHelp()
	{
		if (Galnovo.Singleton<AutomaticHelp>.Instance.CurrentState == AutomaticHelp.State.PreALAutomaticHelp)
		{
			CloseUpState closeUpState = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.CurrentState as CloseUpState;
			// Already showing this close-up, so the transition is skipped and the wait runs
			// directly.
			if (closeUpState != null && closeUpState.Controller == controller)
			{
				OnStateTransitionFinished();
				return;
			}
			
			// We need to change state to use the closeUp
			((ABC_GameMode)Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode).PrepareStateTransition(Galnovo.GameMode.StateAction.Change, typeof(CloseUpState), null, OnStateTransitionFinished, false, new object[] { controller });
		}
		else
		{
			List<QuestEntry> entries = null;
			// Only the first active child quest is searched, and only entries accepted by
			// ValidateEntry are collected.
			Config<QuestLog>.Instance.activeQuests.activeChilds[0].GetEntries(ref entries, QuestEntry.STATE.ACTIVE,
			                                                                  AutomaticHelp.ValidateEntry);
			if (entries != null && entries.Count > 0)
			{
				AC.ActionListAsset action = entries[0].actions;
				GameObject target = SceneInfoCache.RetrieveInteractionSpotForActionsList(action);

				// We just used one close-up (the right one)
				if (target != this.gameObject)
				{
					ABC_GameMode gameMode = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_GameMode;
					// If the game mode is not an ABC_GameMode, the code falls through to the
					// already-in-close-up path.
					if (gameMode != null)
					{
						Galnovo.Singleton<AutomaticHelp>.Instance.CurrentState = AutomaticHelp.State.QuitCloseUp;
						gameMode.PrepareStateTransition(Galnovo.GameMode.StateAction.Change, typeof(NavigationState), null, OnStateTransitionFinished, false, null);
						return;
					}
				}

				// We are already in
				Galnovo.Singleton<AutomaticHelp>.Instance.CurrentState = AutomaticHelp.State.AlreadyInCloseUp;
				ResignSelf(true);
				return;
			}
			
			// No solution here, go to the next one
			ResignSelf(true);
		}
	}
	
	/// <summary>
	/// Callback for the state transition; it also runs directly when no transition is needed.
	/// </summary>
	public void OnStateTransitionFinished()
	{
		StartCoroutine(WaitQuitCloseUp());
	}
	
	private IEnumerator WaitQuitCloseUp()
	{
		//	Small wait to handle asynchrone quick action
		yield return new WaitForSeconds(0.5f);
		
		//	On attend le bon vouloir d'ArcCore
		while (AC.ActionListManager.instance.IsGameplayBlocked())
		{
			// Polls once per frame until action lists stop blocking gameplay, so help does not
			// resume mid-cutscene.
			yield return new WaitForEndOfFrame();
		}
		
		ResignSelf(true);
		
		yield return null;
	}

	//-----------------------------------------------------------------------
	//  Resign Automatic Help  (callback function)
	//-----------------------------------------------------------------------
	
	public override void ResignAutomaticHelp()
	{
		ResignSelf(false);
	}
}
