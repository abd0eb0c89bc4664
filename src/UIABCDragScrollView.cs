/*
 * Turns keyboard or controller axis input into NGUI scroll events for the scroll view this drag
 * area belongs to. Each frame, when Adventure Creator's input method is keyboard or controller, it
 * reads the axes listed for the scroll view's movement direction. It keeps the first reading
 * outside a small dead zone and sends it, scaled by speedFactor, as an OnScroll message to this
 * object, which the base drag scroll view passes on to its scroll view.
 */
using UnityEngine;

/// <summary>
/// This script should be attached to a panel that contains draggable contents.
/// </summary>

public class UIABCDragScrollView : UIDragScrollView
{
    public InputMatching.InputKey[] verticalKeys;
    public InputMatching.InputKey[] horizontalKeys;
    public float speedFactor = 0.8f;

    void Update()
    {
        if (AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController && scrollView)
        {
            float value = 0;
            // Only the axes for the scroll view's own movement are read, so a scroll view set to
            // any other movement never scrolls from here.
            if (scrollView.movement == UIScrollView.Movement.Vertical && verticalKeys.Length > 0)
            {
                for (int i = 0; i < verticalKeys.Length; ++i)
                {
                    value = Input.GetAxis(InputMatching.GetMatching(verticalKeys[i]));
                    if (IsMiniumValue(value))
                    {
                        break;
                    }
                }
            }
            else if (scrollView.movement == UIScrollView.Movement.Horizontal && horizontalKeys.Length > 0)
            {
                for (int i = 0; i < horizontalKeys.Length; ++i)
                {
                    value = Input.GetAxis(InputMatching.GetMatching(horizontalKeys[i]));
                    if (IsMiniumValue(value))
                    {
                        break;
                    }
                }
            }

            // When no axis left the dead zone, value still holds the last key's small reading, or
            // 0 when nothing was read, so nothing is sent. Example: an axis at -0.5 with
            // speedFactor 0.8 sends -0.4.
            if (IsMiniumValue(value))
            {
                UICamera.Notify(gameObject, "OnScroll", value * speedFactor);
            }
        }
    }

    bool IsMiniumValue(float value)
    {
        // Readings from -0.1 to 0.1 inclusive count as idle.
        return value < -0.1f || value > 0.1f;
    }
}
