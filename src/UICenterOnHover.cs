/*
 * When a pad is in use, hovering an item scrolls its scroll view so that the item is centred. It
 * switches on the parent's UICenterOnChild and centres through the nearest one among the parents.
 * With none there, it springs a clipped panel so the item sits at the panel's origin, keeping any
 * axis the scroll view cannot move along. Without a pad, or while this component is disabled, it
 * switches the parent's UICenterOnChild off.
 */
using UnityEngine;

/// <summary>
/// Attach this script to the contents of your scroll view, and the scroll view will automatically center on the closest
/// UICenterOnHover upon hovering it (via mouse or touch).
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Hover")]
public class UICenterOnHover : MonoBehaviour
{
    void OnHover ()
    {
        if (enabled && AC.StateHandler.PadInput)
        {
            transform.parent.GetComponent<UICenterOnChild>().enabled = true;//force display of UICenterOnChild library
            UICenterOnChild centerOn = NGUITools.FindInParents<UICenterOnChild>(gameObject);
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);

            if (centerOn != null)
            {
                if (centerOn.enabled)                    
                {
                    centerOn.CenterOn(transform);
                }
            }
            else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
            {
                UIScrollView sv = panel.GetComponent<UIScrollView>();
                // Negating the item's position in panel space gives the panel offset that brings
                // the item to the panel's origin; SpringPanel moves there smoothly with strength
                // 6.
                Vector3 pos = -panel.cachedTransform.InverseTransformPoint(transform.position);

                if (!sv.canMoveHorizontally) pos.x = panel.cachedTransform.localPosition.x;
                if (!sv.canMoveVertically) pos.y = panel.cachedTransform.localPosition.y;

                SpringPanel.Begin(panel.cachedGameObject, pos, 6f);
            }
        }
        else
        {
            transform.parent.GetComponent<UICenterOnChild>().enabled = false;//disable UICenterOnChild library
        }
    }
}
