/*
 * Shows or hides all children of this object, depending on whether pad input is active and on the
 * visible flag. Enabled instances register in a shared static list, and RefreshAll walks that list
 * to update every live instance at once.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;

public class PadButtonVisibility : MonoBehaviour
{
    public bool visible = true;

    private static LocalInstances<PadButtonVisibility> m_instances = new LocalInstances<PadButtonVisibility>();

    public static ReadOnlyCollection<PadButtonVisibility> instances
    {
        get { return m_instances.List; }
    }

    public static void RefreshAll()
    {
        if (instances == null) return;

        // Live instances are copied first and destroyed ones dropped. Refreshing toggles children,
        // and a child carrying this component registers or unregisters as it is enabled or
        // disabled, which would otherwise change the collection while it is being walked.
        List<PadButtonVisibility> validInstances = new List<PadButtonVisibility>();

        foreach (PadButtonVisibility instance in instances)
        {
            if (instance)
            {
                validInstances.Add(instance);
            }
        }

        for (int i = 0; i < validInstances.Count; ++i)
        {
            validInstances[i].Refresh();
        }
    }

    void OnDisable()
    {
        m_instances.UnregisterInstance(this);
    }

    void OnEnable()
    {
        // Children are set before the instance registers, so a newly enabled object is already
        // correct when RefreshAll can reach it.
        Refresh();
        m_instances.RegisterInstance(this);
    }

    void Refresh()
    {
        Transform child = null;
        for (int i = 0; i < transform.childCount; ++i)
        {
            child = transform.GetChild(i);

            // With a pad, children show only when visible is set and a current profile exists
            // whose slot is not Storylines.Discard. Without a pad the flag works the other way:
            // visible hides the children and false shows them.
            if (AC.StateHandler.PadInput)
            {
                if (visible && Profils.current != null && Profils.current.slot != Storylines.Discard)
                    child.gameObject.SetActive(true);
                else
                    child.gameObject.SetActive(false);
            }
            else
            {
                if (visible)
                    child.gameObject.SetActive(false);
                else
                    child.gameObject.SetActive(true);
            }
        }
    }
}
