/*
 * Relays animation events to registered handlers and attaches props to bones. Listen finds the
 * first Animator in a hierarchy, adds an AnimEvents component to its GameObject if none exists,
 * and adds or removes a Handler delegate in that component's list. TriggerEvent, called by an
 * animation event, walks the list. It drops null entries and skips handlers whose target behaviour
 * is disabled or whose target GameObject is inactive. PickupEvent reads key:value tokens from the
 * event string, finds the object, root and bone, and reparents the object. Tokens are split with
 * StringUtils.GetDelimitedFields, and bones are found with AnimUtils.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SOLMEREN;

/////////
// 
// An animation events utility/handler.
//
// One of the issue encountered when using Unity animation events is the limited
// number of parameters you are allowed to give with your event.
//
// This AnimEvents class defines a convenient way to dispatch a SINGLE AnimationEvent
// to a list of listeners that are registered with a specific event handler.
//
// This set up is mainly useful when you need to have several MonoBehavior instances
// listening to ONLY one specific animation (with no need to go through the entire hierarchy).
//
// Using this handler you can let the script find and "listen" to your character animator,
// if no AnimEvents found it will add the component to the the same GameObject.
//
// MonoBehavior instances "listening" to animation events need to define a method to be
// called when an animation evet is dispatched. This method *MUST* be defined with a void
// return type and accept an AnimationEvent as single parameter:
//
//	private void AnimationPartFadeEvent(UnityEngine.AnimationEvent evt) { ... }
//
//	You have to "bind" your method handler with the AnimEvents
//  instance of your animator controller.
// 
//	void Start()
//	{
//		AnimEvents.Listen(this.gameObject, AnimationPartFadeEvent, true);
//	}
// 
//	This will ensure your handler is called, ie will add it to the event listeners list.
//	
//	The "Listen" method will search for an Animator instance; if no AnimEvents component
//	is found on its GameObject, one will be added.
//
//	Note that you can easily remove the added listener,
//	the subscribed handler will then be removed from the event listeners list:
//	
//	AnimEvents.Listen(this.gameObject, AnimationPartFadeEvent, false);
//
////

public class AnimEvents : MonoBehaviour
{
    public delegate void Handler(AnimationEvent evt);

    /// <summary>
    /// Built by CreateList from Awake and again from Listen. AddComponent on an inactive GameObject
    /// does not run Awake, so Listen must create the list itself before adding.
    /// </summary>
    private List<Handler> m_handlers;

    #region Static API

    // Attach to gameObject's Animator
    // AnimEvents is added if not found
    public static bool Listen(Animator animator, Handler handler, bool listen)
    {
        if (animator == null) return false;
        if (handler == null) return false;

        AnimEvents fetch = animator.gameObject.GetComponent<AnimEvents>();
        AnimEvents ready = fetch != null ? fetch : animator.gameObject.AddComponent<AnimEvents>();

        if (ready != null)
        {
            // Needed here as well as in Awake: a component just added to an inactive GameObject
            // has no list yet.
            ready.CreateList();

            if (listen) return ready.AddListener(handler);
            else return ready.RemoveListener(handler);
        }

        return false;
    }

    // Looking for an Animator instance in the gameObject hierarchy
    public static bool Listen(GameObject gameObject, Handler handler, bool listen)
    {
        // The animator is the first one found in gameObject and its descendants, so handlers
        // attach to that animator's GameObject, which may be a child of gameObject.
        return AnimEvents.Listen(AnimUtils.GetAnimator(gameObject), handler, listen);
    }

    #endregion

    #region MonoBehavior

    void Awake()
    {
        CreateList();
    }

    #endregion

    private void CreateList()
    {
        if (m_handlers == null)
        {
            m_handlers = new List<Handler>();
        }
    }

    /// <summary>
    /// Logs every received event with rich-text colour tags, including a separate line for a null
    /// event.
    /// </summary>
    private static void DebugOutputEvent(AnimationEvent evt)
    {
        if (evt == null) {
            Debug.Log("<color=magenta><color=white>RECEIVED NULL</color> anim event</color>");
            return;
        }

        Debug.Log(
            string.Format(
                "<color=magenta><color=white>RECEIVED</color> anim event - params: int(<color=white>{0}</color>) float(<color=white>{1}</color>) obj(<color=white>{2}</color>) string(<color=white>{3}</color>)</color>",
                evt.intParameter,
                evt.floatParameter,
                evt.objectReferenceParameter != null ? evt.objectReferenceParameter.ToString() : "null",
                evt.stringParameter
            )
        );
    }

    // Register a listener (handler)
    private bool AddListener(Handler handler)
    {
        if (handler == null) return false;
        if (m_handlers == null) return false;

        // Delegate equality compares method and target. Adding the same method of the same
        // instance twice keeps one entry, and a delegate created anew from that method still
        // matches.
        if (!m_handlers.Contains(handler))
        {
            m_handlers.Add(handler);
        }

        return true;
    }

    // Un-register a listener (handler)
    private bool RemoveListener(Handler handler)
    {
        if (handler == null) return false;
        if (m_handlers == null) return false;

        // At most one matching entry exists, because AddListener refuses duplicates, so a single
        // Remove is enough.
        if (m_handlers.Contains(handler))
        {
            m_handlers.Remove(handler);
        }

        return true;
    }

    private void RemoveListeners()
    {
        if (m_handlers != null)
        {
            m_handlers.Clear();
        }
    }

    // Call back from the Animator
    // Used to dispatch the event to the specific instance of AnimEvents only 
    public void NewEvent(AnimationEvent animEvent)
    {
        DebugOutputEvent(animEvent);
    }

    // Trigger the event to the list of listeners (handlers)
    // Hack: failing to acount that some listener (handler) is invalid (e.g their target has been disabled during the course of the game).
    // When we find a disabled listener we skip it, a null one is removed, and we keep going through the list of listeners.
    // That is the way I found to allow developers to switch off some of the listeners (e.g. objects), without breaking down the entire logic.
    // Say for example, when a pickup happens and the target object that is picked up is deactivated as a result of being collected we do not want the logic to fail.
    public void TriggerEvent(AnimationEvent animEvent)
    {
        DebugOutputEvent(animEvent);

        if (m_handlers == null) return;

        int index = 0;
        // index only advances past non-null entries. A removal shifts the next entry into the
        // current slot. For example, [A, null, B] invokes A, removes the null leaving [A, B], then
        // invokes B at index 1.
        while (index < m_handlers.Count)
        {
            Handler current = m_handlers[index];
            if (current != null)
            {
                ++index;

                // To determine whether to skip a handler we check if the target is disabled.
                // That decision to such a hack was made because the Unity equality test with null corrupts on objects that are disabled.
                if (IsTargetDisabled(current)) continue;

                current.Invoke(animEvent);
            }
            else
            {
                // Removes data of invalid listeners.
                m_handlers.RemoveAt(index);
            }
        }
    }

    // Determines whether the target object is disabled.
    private bool IsTargetDisabled(Handler handler)
    {
        // A static method's delegate has a null target and is never treated as disabled.
        object target = handler != null ? handler.Target : null;

        GameObject gameTarget = target != null && target is GameObject ? target as GameObject : null;
        MonoBehaviour behaviourTarget = target != null && target is MonoBehaviour ? target as MonoBehaviour : null;

        if (gameTarget != null && !gameTarget.activeSelf) return true;
        // Only the behaviour's own enabled flag is checked here. An enabled behaviour on an
        // inactive GameObject is still invoked.
        if (behaviourTarget != null && !behaviourTarget.enabled) return true;

        return false;
    }

    // Parse animation event string parameter to retrieve the "object" name.
    // # Syntax expected: "object:op_ryan_providence")
    private string ParseObjectName(string field)
    {
        // Returns the text after the first ':' with whitespace trimmed, or null when there is no
        // colon. For example, "bone:Hand" gives "Hand".
        List<string> splitted = StringUtils.GetDelimitedFields(field, ':');

        return splitted.Count > 1 ? splitted[1] : null;
    }

    // Ex: "pickup: true"
    private bool ParseBoolString(string field)
    {
        List<string> splitted = StringUtils.GetDelimitedFields(field, ':');

        string rawValue = splitted.Count > 1 ? splitted[1] : null;

        if (!string.IsNullOrEmpty(rawValue))
        {
            // Comparison ignores case, so "TRUE" and "True" give true. Any other value, such as
            // "yes" or "1", gives false.
            return rawValue.ToLower().CompareTo("true") == 0;
        }

        // A key with no value counts as true, which matches PickupEvent's defaults.
        return true;
    }

    // Hack: enabling / disabling the re-used prefab mesh becasue - http://forum.unity3d.com/threads/sharing-and-re-using-prefabs.281832/
    private void EnableMeshRenderer(GameObject obj, bool enable)
    {
        // Takes the first MeshRenderer found in obj or its descendants, because a null name
        // matches every object.
        MeshRenderer meshRenderer = obj != null ? AnimUtils.GetComponent<MeshRenderer>(obj, null) : null;
        if (meshRenderer != null)
        {
            meshRenderer.enabled = enable;
        }
    }

    // Specific to attach/detach objects to the hand bone.
    // In the animation event the event holds a series of parameters separated by a white space and/or a comma sign.
    // Ex: "pickup: true, snap: true, visible: false, object: op_ryan_providence, root: bach_root_Maelcum, bone: R_WeaponSocket_Bone"
    public void PickupEvent(AnimationEvent animEvent)
    {
        DebugOutputEvent(animEvent);

        if (animEvent == null) return;
        if (string.IsNullOrEmpty(animEvent.stringParameter)) return;

        // Tokens are split on commas and trimmed, and each key is recognised by its "key:" prefix.
        // If a key repeats, the later token overrides the earlier one.
        List<string> tokens = StringUtils.GetDelimitedFields(animEvent.stringParameter, ',');

        // Keys left out keep these defaults: attach, snap to the bone and show the mesh.
        bool pickup = true;
        bool snap = true;
        bool visible = true;
        string objectName = null;
        string rootName = null;
        string boneName = null;

        foreach (string token in tokens)
        {
            if (token.StartsWith("pickup:"))
            {
                pickup = ParseBoolString(token);
            }

            else if (token.StartsWith("snap:"))
            {
                snap = ParseBoolString(token);
            }

            else if (token.StartsWith("visible:"))
            {
                visible = ParseBoolString(token);
            }

            else if (token.StartsWith("object:"))
            {
                objectName = ParseObjectName(token);
            }

            else if (token.StartsWith("root:"))
            {
                rootName = ParseObjectName(token);
            }

            else if (token.StartsWith("bone:"))
            {
                boneName = ParseObjectName(token);
            }
        }

        // GameObject.Find only finds active objects, so the prop must be active when the event
        // fires. Without an object name, nothing below happens.
        GameObject targetObject = !string.IsNullOrEmpty(objectName) ? GameObject.Find(objectName) : null;
        // With no root given, the search for the bone starts at this component's own GameObject.
        GameObject targetRoot = !string.IsNullOrEmpty(rootName) ? GameObject.Find(rootName) : this.gameObject;

        Animator animator = AnimUtils.GetAnimator(targetRoot);

        Transform boneTransform = null;

        if (animator != null)
        {
            // The bone name is used as an unanchored regular expression. It matches the first
            // transform under the animator whose name contains a match.
            boneTransform = !string.IsNullOrEmpty(boneName) ?
                    AnimUtils.GetBoneTransform(
                        animator,
                        boneName,
                        AnimUtils.BONE_SEARCH_OPT.USE_REGEX
                    ) : null;
        }
        else
        {
            // Without an animator, the bone is looked up by regex name across the root's whole
            // hierarchy.
            boneTransform = !string.IsNullOrEmpty(boneName) ?
                AnimUtils.GetTransform(targetRoot, boneName) : null;
        }

        if (targetObject != null)
        {
            this.EnableMeshRenderer(targetObject, visible);
            // With pickup true and no bone found, the parent becomes null, which places the object
            // at the scene root, the same as a detach.
            targetObject.transform.parent = pickup ? boneTransform : null;

            // Setting parent keeps the world pose. Snapping afterwards zeroes the local pose so
            // the object sits exactly on the bone's origin and rotation.
            if (snap)
            {
                targetObject.transform.localPosition = Vector3.zero;
                targetObject.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
