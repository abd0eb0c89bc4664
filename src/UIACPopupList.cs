/*
 * Popup list that stops handling NGUI events as soon as it is shown.
 */
using UnityEngine;

public class UIACPopupList : UIPopupList
{
	/// <summary>
	/// Show the popup list with all the items.
	/// </summary>
    public override void Show()
    {
        base.Show();

        // Disable all events
        handleEvents = false;
    }
}
