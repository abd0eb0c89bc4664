/*
 * Base of the components that receive an animation's events: the animator calls the method the
 * event names on the object's components, with the event's AnimationEvent.
 */
using UnityEngine;

public class AnimEvent : MonoBehaviour
{
}
