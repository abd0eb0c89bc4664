/*
 * Label that rebuilds its text each time its anchors are recalculated, so the text layout follows
 * the widget's new size.
 */
using UnityEngine;

/// <summary>
/// ABC add this script to override UILabel method
/// </summary>
public class UIABCLabel : UILabel
{
    protected override void OnAnchor ()
    {
        base.OnAnchor ();

        // After the anchors are recalculated widget should be marked as changed
        MarkAsChanged ();
    
        // After the widget is marked as changed text should be processed and label regenerated
        ProcessText ();
    }
}
