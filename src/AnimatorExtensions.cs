/*
 * Reports whether an Animator layer is playing, or moving into, a given state.
 */
using UnityEngine;

public static class AnimatorExtensions
{
    /// <summary>
    /// a_stateId is compared with fullPathHash, so it must be the full-path hash. A null animator
    /// returns false.
    /// </summary>
    public static bool IsAnimPlaying( this Animator a_animator, int a_stateId, int a_layerId )
    {
        if (a_animator != null)
        {
            var info = a_animator.GetCurrentAnimatorStateInfo( a_layerId );
            if (info.fullPathHash == a_stateId)
            {
                // A transition out of the matching state still counts as playing.
                if (a_animator.IsInTransition(a_layerId))
                {
                    return true;
                }
                else
                {
                    // Without a transition, a non-looping state at normalizedTime 1.3 returns
                    // false, while a looping state always returns true.
                    return (info.loop || info.normalizedTime <= 1.0f);
                }
            }
            else if (a_animator.IsInTransition(a_layerId))
            {
                // The current state differs, but a transition into the target state counts as
                // playing.
                return (a_animator.GetNextAnimatorStateInfo(a_layerId).fullPathHash == a_stateId);
            }

        }

        return false;
    }
}
