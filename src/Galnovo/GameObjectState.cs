/*
 * Holds an id component and static helpers used around lightmap baking. ConstantID keeps an
 * integer id that starts at -1 and hides itself from the inspector. GameObjectStateUtils notifies
 * every LightmapFixHelper before or after lighting, switches the static flag on named descendants
 * of a root, and switches shadow casting on static mesh renderers. DynamicToStatic orders its
 * shadow update around the flag change.
 */
using UnityEngine;

namespace Galnovo
{
    [ExecuteInEditMode]
    public class ConstantID : MonoBehaviour
    {
        [HideInInspector]
        public int m_ID = -1;
        void Start()
        {
            // ExecuteInEditMode makes Start run in the editor too, so the component is hidden
            // there as well.
            this.gameObject.GetComponent<ConstantID>().hideFlags = HideFlags.HideInInspector;
        }
    }

    public static class GameObjectStateUtils
    {
        public static void ApplyLightmapFix(bool preLighting)
        {
            if (preLighting == true)
            {
                // FindObjectsOfType returns only active objects, so helpers on inactive objects
                // are not called.
                foreach (LightmapFixHelper helper in GameObject.FindObjectsOfType<LightmapFixHelper>())
                {
                    helper.OnPreLighting();
                }
            }
            else
            {
                foreach (LightmapFixHelper helper in GameObject.FindObjectsOfType<LightmapFixHelper>())
                {
                    helper.OnPostLighting();
                }
            }
        }

        public static void DynamicToStatic(string rootName, string namePart, bool toStatic)
        {
            // When static is being turned off, shadows are switched off first, while the target
            // objects are still static. The call uses Off, and those renderers keep Off after they
            // stop being static.
            if (toStatic == false) CastShadowsOnStaticObjects(toStatic);

            // A null or empty namePart skips the search, but the shadow step still runs.
            if (namePart != null && namePart != string.Empty)
            {
                // GameObject.Find only finds active objects. A missing root leaves every flag
                // unchanged.
                GameObject root = GameObject.Find(rootName);
                if (root != null)
                {
                    // The result includes the root's own Transform, and by default only active
                    // children.
                    System.Object[] allChildren = root.GetComponentsInChildren(typeof(Transform));
                    foreach (Transform child in allChildren)
                    {
                        // Matching is a case-sensitive substring test on the name.
                        if (child.gameObject.name.Contains(namePart))
                        {
                            child.gameObject.isStatic = toStatic;
                        }
                    }
                }
            }

            // When static is being turned on, shadows are enabled after flagging, so the newly
            // static objects get On too.
            if (toStatic == true) CastShadowsOnStaticObjects(toStatic);
        }

        static void ChildrenToStatic(GameObject Go, bool toStatic)
        {
            // The result includes Go itself.
            System.Object[] allChildren = Go.GetComponentsInChildren(typeof(Transform));
            foreach (Transform child in allChildren)
            {
                child.gameObject.isStatic = toStatic;
            }
        }

        /// <summary>
        /// Only renderers on static objects change. Non-static renderers keep their current mode.
        /// </summary>
        public static void CastShadowsOnStaticObjects(bool toCast)
        {
            foreach (MeshRenderer meshRenderer in GameObject.FindObjectsOfType<MeshRenderer>())
            {
                if (meshRenderer.gameObject.isStatic)
                {
                    meshRenderer.shadowCastingMode = toCast ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
                }
            }
        }

    }
}
