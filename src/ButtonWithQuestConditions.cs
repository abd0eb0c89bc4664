/*
 * Pairs a set of quest conditions with the use and inventory buttons to put on a hotspot when
 * those conditions hold.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using AC;

[Serializable]
public class ButtonWithQuestConditions : InteractionWithQuestConditions
{
	public List<Button> useButtons = new List<Button>();
	public List<Button> invButtons = new List<Button>();
}
