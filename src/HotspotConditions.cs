/*
 * Chooses which buttons the Hotspot on the same object offers, based on quest conditions.
 * InteractiveConditions picks the first entry of useButtonsList whose conditions pass and calls
 * SetInteraction. SetInteraction copies that entry's use and inventory buttons onto the hotspot
 * and turns each interaction on only when its list is non-empty.
 */
using System.Collections.Generic;

using UnityEngine;
using AC;
using Galnovo;


[RequireComponent(typeof(Hotspot))]
public class HotspotConditions : InteractiveConditions 
{
		
	protected Hotspot hotspot;
	
	public List<ButtonWithQuestConditions> useButtonsList = new List<ButtonWithQuestConditions>();

	/// <summary>
	/// Fetches the hotspot on first use, so callers can reach it before Start has run.
	/// </summary>
	public Hotspot Hotspot
	{
		get
		{
			if(hotspot == null)
				hotspot = GetComponent<Hotspot>();

			return hotspot;
		}
	}


	//--------------------------------------------
	// InteractiveConditions
	//--------------------------------------------
	public override InteractionWithQuestConditions InteractionButtonsListElement(int index)
	{
		return useButtonsList[index];
	}
	
	public override int InteractionButtonsListCount()
	{
		return useButtonsList.Count;
	}

	protected override void Start() 
	{
		// The field must be set before base.Start, because base.Start leads to SetInteraction,
		// which reads it directly.
		hotspot = GetComponent<Hotspot>();

		base.Start();
	}
	
	protected override void SetInteraction(int index)
	{
		base.SetInteraction(index);

		ButtonWithQuestConditions buttonWithQuestConditions = InteractionButtonsListElement(index) as ButtonWithQuestConditions;
		
		if(hotspot != null)
		{
			// The lists are assigned by reference, so the hotspot and this entry share the same
			// List objects.
			hotspot.useButtons = buttonWithQuestConditions.useButtons;
			hotspot.provideUseInteraction = !(buttonWithQuestConditions.useButtons.Count == 0);
			hotspot.invButtons = buttonWithQuestConditions.invButtons;
			hotspot.provideInvInteraction = !(buttonWithQuestConditions.invButtons.Count == 0);

			// If no Hotspot actions
			if ( !hotspot.provideUseInteraction && !hotspot.provideInvInteraction && KickStarter.player )
			{
				// With neither kind of interaction, and a player present, the player's hotspot
				// detector is told to disable this hotspot.
				KickStarter.player.hotspotDetector.DisableHotspot(hotspot);
			}
		}
	}
}
