/*
 * Adds a step that shows the tutorial page m_ident and waits for it to close. The first Run calls
 * HelpPages.ShowTuto with OnTutoClosed as callback and returns 0.2. Later runs keep returning 0.2
 * until the callback clears waitTuto, and then the step ends. CHARACTER_BUSY is shown as an event
 * and is not waited on.
 */
using System;

using UnityEngine;

using Galnovo;

using AC;

public class ActionTutorial : AC.Action {
    
	[SerializeField]
	private HelpPages.Ident m_ident;

	bool waitTuto = false;
	
	public ActionTutorial()
	{
		title = "Gameplay: Begin Tutorial";
		isDisplayed = true;
	}

	public override float Run()
	{
		base.Run();

		if(isRunning && waitTuto == false)
		{		
			isRunning = false;
			return 0;
		}
		else if(isRunning)
		{
			return 0.2f;
		}

		if (m_ident == HelpPages.Ident.CHARACTER_BUSY)
		{
			HelpPages.ShowTutoAsEvent(HelpPages.Ident.CHARACTER_BUSY, null);
			return 0f;
		}
		
		isRunning = true;
		waitTuto = true;
		if(HelpPages.ShowTuto(m_ident, OnTutoClosed))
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
	}
}
