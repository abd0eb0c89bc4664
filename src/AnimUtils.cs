/*
 * Depth-first searches through GameObject hierarchies. GetComponent and GetTransform check the
 * given object first, then each child's whole subtree in child order, and stop at the first match.
 * GetTransform matches names with regular expressions. GetBoneTransform finds bones either through
 * a humanoid avatar's mapping or by name among the transforms under an animator. The GameObject
 * overloads first locate an animator with GetAnimator and then use the Animator versions.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

// ANIMUTILS :
// A collection of utility methods dedicated to helping you to search the single Animator component instance
// attached to a character hierarchy game objects or casting the hierarchy to get the bone game objects.
//
// Specifically, available methods :
//
// Animator GetAnimator(GameObject obj, string name = null);
// 
// 	Returns the Animator component instance found within the passed in GameObject
// instance. Searching children is supported. The search can be also filtered with 
// a name matching the value of GameObject::name property.
// IMPORTANT :
// - ancestors are not inspected
// - the method exits on the first match
//
// (Bone) Transform GetBoneTransform(Animator animator, string boneName, AnimUtils.BONE_SEARCH_OPT option);
//
//	Returns a Bone Transform.
//	Each time the name matching is driven by the parameter - string boneName.
//	The option parameter, enumerated type AnimUtils.BONE_SEARCH_OPT offers support for :
//	- prefixed name matching - no search option, the API will match "radix:boneName", ignoring case
//	- regular expression matching - using search option AnimUtils.BONE_SEARCH_OPT.USE_REGEX option the API will use RegEx as matching criteria
//
//	Transform GetTransform(GameObject obj, string name);
//
//	Returns a Transform search in child of given GameObject parent
//
//////////

/// <summary>
/// Anim utils.
/// </summary>
public static class AnimUtils
{
    public enum BONE_SEARCH_OPT
    {
        NONE,
        USE_REGEX // Configures the matching method
    }

    public enum TIME_OPT
    {
        NONE,
        NORMALIZED
    }

    /// <summary>
    /// With a name, only GameObjects whose name is exactly equal are checked for the component, but
    /// the search still descends into the children of non-matching ones. Inactive children are
    /// visited too.
    /// </summary>
    public static T GetComponent<T>(GameObject obj, string name) where T : Component
    {
        if (obj == null) return null;

        if (string.IsNullOrEmpty(name) || obj.name == name)
        {
            T current = obj.GetComponent<T>();
            if (current != null)
            {
                return current;
            }
        }

        for (int i = 0, n = obj.transform.childCount; i < n; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            T match = GetComponent<T>(child, name);
            if (match != null)
            {
                return match;
            }
        }

        return null;
    }

    // Transform
    public static Transform GetTransform(GameObject obj, string name)
    {
        if (obj == null) return null;

        // The match is unanchored and uses regex syntax. For example, "Hand" matches "L_Hand_01",
        // and a '.' in the name matches any character.
        if (Regex.IsMatch(obj.name, name, RegexOptions.CultureInvariant))
        {
            return obj.transform;
        }

        for (int i = 0, n = obj.transform.childCount; i < n; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            Transform match = GetTransform(child, name);
            if (match != null)
            {
                return match;
            }
        }

        return null;
    }

    // Animator
    public static Animator GetAnimator(GameObject gameObject, string name = null)
    {
        Animator anim = GetComponent<Animator>(gameObject, name);
        return anim;
    }

    /// <summary>
    /// Returns the text before the first '('. For example, "Hero(Clone)" gives "Hero". A name with
    /// no '(' or starting with '(' is returned whole.
    /// </summary>
    public static string GetRadix(string name)
    {
        if (string.IsNullOrEmpty(name)) return string.Empty;

        int index = name.IndexOf('(');
        string radix = index > 0 ? name.Substring(0, index) : name;

        return radix;
    }

    public static Transform GetBoneTransform(Animator animator, HumanBodyBones bone)
    {
        if (animator == null) return null;
        if (!animator.hasTransformHierarchy) return null;

        // A result needs an animator with its transform hierarchy present and a valid humanoid
        // avatar. Otherwise it is null.
        Avatar avatar = animator.avatar != null && animator.avatar.isHuman == true && animator.avatar.isValid == true ? animator.avatar : null;
        Transform transform = avatar != null ? animator.GetBoneTransform(bone) : null;

        return transform;
    }

    // NOTE:
    // When used with the option staying to AnimUtils.BONE_SEARCH_OPT.USE_REGEX - the method is using the boneName parameter as a regular expression.
    public static Transform GetBoneTransform(Animator animator, string boneName, BONE_SEARCH_OPT option)
    {
        if (animator == null) return null;
        if (!animator.hasTransformHierarchy) return null;
        if (string.IsNullOrEmpty(boneName)) return null;

        // Here the avatar only has to be valid, not humanoid. GetComponentsInChildren includes the
        // animator's own transform and leaves out inactive children.
        Transform parent = animator.avatar != null && animator.avatar.isValid == true ? animator.transform : null;
        Transform[] bones = parent != null ? parent.GetComponentsInChildren<Transform>() : null;

        int length = bones != null ? bones.Length : 0;

        if (length > 0)
        {
            if (option == BONE_SEARCH_OPT.NONE)
            {
                // NOTE :
                // Unity bone nodes defined in the runtime are not using the expected format boneName.
                // They qualify the hierarchy hierarchy name itself, adding the value using prefix:name syntax.
                // To get around that issue we append the prefix using the animator transform name.
                string alternateName = AnimUtils.GetRadix(parent.name) + ":" + boneName;

                for (int i = 0; i < length; ++i)
                {
                    if (string.Compare(bones[i].name, alternateName, System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return bones[i].gameObject.transform;
                    }
                }
            }

            else
            {
                for (int i = 0; i < length; ++i)
                {
                    // The first transform whose name contains a match is returned, in
                    // GetComponentsInChildren order.
                    if (Regex.IsMatch(bones[i].name, boneName, RegexOptions.CultureInvariant))
                    {
                        return bones[i].gameObject.transform;
                    }
                }
            }
        }

        return null;
    }

    public static Transform GetBoneTransform(GameObject gameObject, HumanBodyBones bone)
    {
        // The animator is the first one found in gameObject's subtree, and null if there is none.
        Animator animator = GetAnimator(gameObject);
        return GetBoneTransform(animator, bone);
    }

    // NOTE:
    // When used with the option staying to AnimUtils.BONE_SEARCH_OPT.USE_REGEX - the method is using the boneName parameter as a regular expression.
    public static Transform GetBoneTransform(GameObject gameObject, string boneName, BONE_SEARCH_OPT option)
    {
        Animator animator = GetAnimator(gameObject);
        return GetBoneTransform(animator, boneName, option);
    }
}
