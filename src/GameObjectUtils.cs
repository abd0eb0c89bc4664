/*
 * Copies MonoBehaviour scripts from one GameObject onto another through reflection.
 * ReplaceComponents first destroys the destination's scripts, then adds one new component per
 * source script and copies its instance fields. A TypesFilter can spare types from both steps, and
 * color correction scripts stay on the destination when either object's name contains
 * "Interrogatoire". GetObject and GetComponent turn a GameObject-or-Component argument into the
 * form callers need.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class GameObjectUtils
{
    #region Private methods

    private static bool RemoveComponents(GameObject obj, TypesFilter filter, bool willBeReplacedByInterrogatoryCam)
    {
        MonoBehaviour[] components = (obj != null) ? obj.GetComponents<MonoBehaviour>() : null;
        if (components == null)
        {
            return false;
        }

        foreach (MonoBehaviour component in components)
        {
            string sComponent = component.ToString();
            bool colorCorrection = sComponent.Contains("ColorCorrectionLookup");

            if (filter != null && filter.Exclude(component.GetType()))
            {
                continue;
            }
            if (willBeReplacedByInterrogatoryCam && colorCorrection)
            {
                continue;
            }
            // Object.Destroy takes effect at the end of the frame, so the old scripts are still
            // attached while the copies are added.
            UnityEngine.Object.Destroy(component);
        }

        return true;
    }

    private static bool Copy(object src, object dst)
    {
        if (src == dst)
        {
            return true;
        }

        if (src == null)
        {
            return false;
        }

        if (dst == null)
        {
            return false;
        }

        var srcType = src.GetType();
        var dstType = dst.GetType();

        if (srcType != dstType)
        {
            return false;
        }

        if (srcType.IsValueType)
        {
            dst = src;
            return true;
        }

        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // GetFields returns public and private instance fields of the runtime type, but not
        // private fields declared on its base classes.
        FieldInfo[] fields = srcType.GetFields(flags);

        foreach (FieldInfo field in fields)
        {
            if (field.Name == "dofHdrShader") //fix unexplained NullReferenceException
            {
                continue;
            }

            object originalValue = field.GetValue(src);
            field.SetValue(dst, originalValue);

            object copiedValue = field.GetValue(dst);
            // The value read back is the reference just stored, or a box of the same value type,
            // so this recursive call returns true and the copy is in effect shallow.
            if (!Copy(originalValue, copiedValue))
            {
                return false;
            }
        }

        return true;
    }

    private static bool CopyComponent(Component original, GameObject dst)
    {
        if (original == null)
        {
            return false;
        }

        if (dst == null)
        {
            return false;
        }

        if (original.gameObject == dst)
        {
            return false;
        }

        Type type = original.GetType();

        // A component of the same runtime type is added and then filled from the original.
        Component copy = dst.AddComponent(type);

        return Copy(original, copy);
    }

    private static bool CopyComponents(ICollection<MonoBehaviour> components, GameObject dst, TypesFilter filter)
    {
        if (components == null)
        {
            return false;
        }

        if (dst == null)
        {
            return false;
        }

        foreach (MonoBehaviour component in components)
        {
            // EXCLUSIVE MODE: If we are in exclusive mode, we might have filters...
            if (filter != null && filter.Exclude(component.GetType()))
            {
                continue;
            }

            // A failed copy of one component does not stop the others; the result is true whenever
            // both arguments exist.
            CopyComponent(component, dst);
        }

        return true;
    }

    #endregion

    #region Public methods

    public static bool ReplaceComponents(GameObject src, GameObject dst, TypesFilter filter)
    {
        if (src == null)
        {
            return false;
        }

        if (dst == null)
        {
            return false;
        }

        if (src == dst)
        {
            return false;
        }

        // With this flag, RemoveComponents keeps destination components whose text contains
        // "ColorCorrectionLookup"; the source's scripts are still copied over.
        bool willBeReplacedByInterrogatoryCam = (src.name.ToString().Contains("Interrogatoire") || dst.name.ToString().Contains("Interrogatoire"));

        // Removal runs before copying, and both use the same filter, so an excluded type is
        // neither destroyed on dst nor copied from src.
        if (!RemoveComponents(dst, filter, willBeReplacedByInterrogatoryCam))
        {
            return false;
        }

        if (!CopyComponents(src.GetComponents<MonoBehaviour>(), dst, filter))
        {
            return false;
        }

        return true;
    }

    public static GameObject GetObject<T>(object param) where T : Component
    {
        GameObject go = null;
        if (param != null)
        {
            if (param is GameObject)
            {
                go = param as GameObject;
            }
            else if (param is Component)
            {
                go = (param as Component).gameObject;
            }
        }
        // A Component argument resolves to its GameObject, which is returned only if it also has a
        // T; for T = Camera, a Transform on an object without a Camera gives null.
        return (go != null) && (go.GetComponent<T>() != null) ? go : null;
    }

    public static T GetComponent<T>(object param) where T : Component
    {
        Component com = null;
        if (param != null)
        {
            if (param is GameObject)
            {
                com = (param as GameObject).GetComponent<T>();
            }
            else if (param is Component)
            {
                com = param as Component;
            }
        }
        // A Component argument is returned only if it is itself a T; other components on the same
        // object are not searched.
        return (com != null) && (com is T) ? com as T : default(T);
    }

    #endregion
}
