/*
 * Adds a step that records an unlock in the current profile's data according to m_type.
 * Achievements and character location, age and fact are written at once. Vignettes, characters and
 * reconstitutions first show a help page as an event with OnTutoClosed as callback, and that
 * callback writes the unlock. Those entries change only once the page is closed.
 */
using System;

using UnityEngine;

using Galnovo;

using AC;

[Serializable]
public class ActionUnlock : AC.Action
{
	[SerializeField]
	public ACT_UNLOCK m_type;
	
	/// <summary>
	/// Serves as the vignette index for VIGNETTE and as the fact index for CHARACTER_FACT.
	/// </summary>
	[SerializeField]
	public int m_index;
	
	[SerializeField]
	public ACHIEVEMENT m_achievement;
	
	[SerializeField]
	public CHARACTER m_character;

	[SerializeField]
	public MenuReconstitutions.LOCATION m_reconstitution;
	
	bool waitTuto = false;


	public ActionUnlock()
	{
		isDisplayed = true;
		title = "Custom: Unlock profil datas";
	}

	float ShowTuto( HelpPages.Ident ident )
	{		
		if(HelpPages.ShowTuto(ident, OnTutoClosed))
		{	
			isRunning = true;
			waitTuto = true;
			return 0.2f;
		}
		
		return 0;
	}

	public void OnTutoClosed()
	{	
		waitTuto = false;
		
		// The profile is read again at callback time rather than kept from Run.
		Profil profil = Profils.current;

		switch(m_type)
		{
		case ACT_UNLOCK.VIGNETTE :							
			profil.datas.UnlockVignette(m_index);
			break;

		case ACT_UNLOCK.CHARACTER:
			profil.datas.unveilCharacterInfo(m_character, CHARACTER_INFO.CHARACTER, 0);
			break;
			
		case ACT_UNLOCK.RECONSTITUTION:
			profil.datas.SetRecoFlag(m_reconstitution, true);
			break;
		}
	}
	
	public override float Run()
	{
		base.Run();
		
		// While isRunning is set, the step ends once waitTuto is false and otherwise waits 0.2 s
		// before the next poll.
		if(isRunning && waitTuto == false)
		{		
			isRunning = false;
			return 0;
		}
		else if(isRunning)
		{
			return 0.2f;
		}

		Profil profil = Profils.current;
		
		// With no current profile nothing is unlocked and the step returns 0.
		if(profil != null)
		{
			switch(m_type)
			{
			case ACT_UNLOCK.VIGNETTE :
				// Nothing is written here; OnTutoClosed unlocks the vignette after the timeline
				// help page closes.
				HelpPages.ShowTutoAsEvent(HelpPages.Ident.TIMELINE, OnTutoClosed);
				return 0;
												
			case ACT_UNLOCK.ACHIEVEMENT :
				profil.datas.UnlockAchievement((int)m_achievement);
				break;
				
			case ACT_UNLOCK.CHARACTER :		
				HelpPages.ShowTutoAsEvent(HelpPages.Ident.CHARACTER_SHEET, OnTutoClosed);
				break;
				
			case ACT_UNLOCK.CHARACTER_LOCATION:
				profil.datas.unveilCharacterInfo(m_character, CHARACTER_INFO.LOCATION, 0);
				break;
				
			case ACT_UNLOCK.CHARACTER_AGE:
				profil.datas.unveilCharacterInfo(m_character, CHARACTER_INFO.AGE, 0);
				break;
				
			case ACT_UNLOCK.CHARACTER_FACT:
				profil.datas.unveilCharacterInfo(m_character, CHARACTER_INFO.FACT, m_index);
				break;
				
			case ACT_UNLOCK.RECONSTITUTION:
				HelpPages.ShowTutoAsEvent(HelpPages.Ident.RECONSTITUTION, OnTutoClosed);
				return 0;
			}
		}

		return 0;
	}
}
