/*
 * Makes a given camera the main camera, either by copying its scripts onto the current main camera
 * or by handing the main role over to it. SetMainCam is the entry point. SWITCH goes through
 * SwitchCams, which wires, retags and enables the destination; any other method goes through
 * ReplaceComponents, which delegates the script copy to GameObjectUtils and then moves the enabled
 * flag. A static pending request is cleared on each SetMainCam call, and OnFadeFinished replays it
 * when a fade-in finishes.
 */
using UnityEngine;

public static class CameraUtils
{
    #region Enums

    public enum METHOD
    {
        SWITCH,
        REPLACE_COMPONENTS,

        /// <summary>
        /// Alias sharing REPLACE_COMPONENTS' value, so a DEFAULT request takes the replace path in
        /// SetMainCam.
        /// </summary>
        DEFAULT = REPLACE_COMPONENTS
    }

    public enum DEFFERED
    {
        NO,
        YES
    }

    #endregion

    #region Inner types

    /// <summary>
    /// Holds one pending camera request; Reset puts the method back to REPLACE_COMPONENTS, the same
    /// value as DEFAULT.
    /// </summary>
    public class DeferredCamSwitch
    {
        #region Attibutes

        public object m_cam;
        public object m_origin;
        public METHOD m_method = METHOD.REPLACE_COMPONENTS;

        #endregion

        #region Methods

        public void Defer(object cam, object origin, METHOD method)
        {
            m_cam = cam;
            m_origin = origin;
            m_method = method;
        }

        public void Reset()
        {
            m_cam = null;
            m_origin = null;
            m_method = METHOD.REPLACE_COMPONENTS;
        }

        #endregion
    }

    #endregion

    #region Static attributes

    private static DeferredCamSwitch m_deferredCamSwitch = new DeferredCamSwitch();

    #endregion

    #region Replacement methods

    private static bool ReplaceComponents(GameObject src, GameObject dst, TypesFilter filter)
    {
        Camera srcCam = (src != null) ? src.GetComponent<Camera>() : null;
        Camera dstCam = (dst != null) ? dst.GetComponent<Camera>() : null;
        // Activity moves only when both objects carry a Camera and dst is the current main camera;
        // otherwise only the scripts are replaced.
        bool doTransferActivity = (srcCam != null) && (dstCam != null) && (dstCam == Camera.main);

        if (!GameObjectUtils.ReplaceComponents(src, dst, filter))
        {
            return false;
        }

        Debug.Log(string.Format("<color=orange>REPLACED camera <color=white>{0}</color> components with <color=white>{1}</color> components</color>", dst.name, src.name));

        if (doTransferActivity)
        {
            srcCam.enabled = false;
            dstCam.enabled = true;
            Debug.Log(string.Format("<color=orange>TRANSFERED camera <color=white>{0}</color> activity to <color=white>{1}</color></color>", src.name, dst.name));
        }

        return true;
    }

    private static bool ReplaceComponents(object src, object dst, TypesFilter filter)
    {
        // GetObject yields null unless the argument is, or belongs to, a GameObject with a Camera;
        // GameObjectUtils then rejects the null and this returns false.
        return ReplaceComponents(GameObjectUtils.GetObject<Camera>(src), GameObjectUtils.GetObject<Camera>(dst), filter);
    }

    #endregion

    #region Switch methods

    private static bool SetParent(GameObject child, GameObject parent)
    {
        if (child == null)
        {
            return false;
        }

        if (parent == null)
        {
            return false;
        }

        if (child == parent)
        {
            return false;
        }

        // World position and rotation plus local scale are saved and reapplied after reparenting,
        // so the child stays where it was in the world and keeps its own scale.
        Vector3 worldPosition = child.transform.position;
        Quaternion worldRotation = child.transform.rotation;
        Vector3 localScale = child.transform.localScale;

        child.transform.parent = parent.transform;

        child.transform.position = worldPosition;
        child.transform.rotation = worldRotation;
        child.transform.localScale = localScale;

        return true;
    }

    private static void CopyTransform(GameObject src, GameObject dst)
    {
        if (src == null)
        {
            return;
        }

        if (dst == null)
        {
            return;
        }

        // Position and rotation are copied in world space, but scale is copied as local scale.
        dst.transform.position = src.transform.position;
        dst.transform.rotation = src.transform.rotation;
        dst.transform.localScale = src.transform.localScale;
    }

    private static bool SwitchCams(object src, object dst)
    {
        Camera srcCam = GameObjectUtils.GetComponent<Camera>(src);
        Camera dstCam = GameObjectUtils.GetComponent<Camera>(dst);

        if (srcCam == null)
        {
            return false;
        }

        if (dstCam == null)
        {
            return false;
        }

        if (dstCam == srcCam)
        {
            return false;
        }

        // GameObject.Find only sees active scene objects, so a destination it cannot find by name
        // is replaced by an instantiated copy with the same name, and the rest of the switch works
        // on that copy.
        if (GameObject.Find(dstCam.gameObject.name) == null)
        {
            GameObject go = GameObjectInstance.Instantiate<GameObject>(dstCam.gameObject);
            go.name = dstCam.gameObject.name;
            dstCam = go.GetComponent<Camera>();

            if (dstCam == null)
            {
                return false;
            }
        }

        CopyTransform(srcCam.gameObject, dstCam.gameObject);

        GameObject srcLookAt = WidgetUtility.GetWidget(srcCam.gameObject, "LookAt");
        GameObject srcPole = WidgetUtility.GetWidget(srcCam.gameObject, "Pole");

        GameObject dstLookAt = WidgetUtility.GetWidget(dstCam.gameObject, "LookAt");

        // Missing widgets are created under the destination and placed on the source's widgets; if
        // the source has no such widget, the new one stays at the world origin.
        if (dstLookAt == null)
        {
            dstLookAt = new GameObject("LookAt");

            SetParent(dstLookAt, dstCam.gameObject);
            CopyTransform(srcLookAt, dstLookAt);
        }

        GameObject dstPole = WidgetUtility.GetWidget(dstCam.gameObject, "Pole");

        if (dstPole == null)
        {
            dstPole = new GameObject("Pole", typeof(AudioListener));

            SetParent(dstPole, dstCam.gameObject);
            CopyTransform(srcPole, dstPole);
        }

        AC.MainCamera srcOrbitScript = srcCam.gameObject.GetComponent<AC.MainCamera>();
        AC.MainCamera dstOrbitScript = dstCam.gameObject.GetComponent<AC.MainCamera>();

        if (dstOrbitScript == null)
        {
            dstOrbitScript = dstCam.gameObject.AddComponent<AC.MainCamera>();
        }

        if (dstOrbitScript != null)
        {
            // The orbit script aims at the destination's LookAt and takes the source script's
            // attached camera, snapping to it at once when there is one.
            dstOrbitScript.lookAtTransform = (dstLookAt != null) ? dstLookAt.transform : null;
            dstOrbitScript.attachedCamera = (srcOrbitScript != null) ? srcCam.GetComponent<AC.MainCamera>().attachedCamera : null;
            if (dstOrbitScript.attachedCamera != null)
            {
                dstOrbitScript.SnapToAttached();
            }
        }

        dstCam.gameObject.SetActive(true);
        dstCam.gameObject.layer = srcCam.gameObject.layer;
        dstCam.depth = srcCam.depth;
        dstCam.useOcclusionCulling = srcCam.useOcclusionCulling;

        // The MainCamera tag, which Camera.main looks up, moves from source to destination along
        // with the enabled state.
        srcCam.gameObject.tag = "Untagged";
        srcCam.enabled = false;

        dstCam.gameObject.tag = "MainCamera";
        dstCam.enabled = true;

        Debug.Log(string.Format("<color=orange>SWITCHED from camera <color=white>{0}</color> to camera <color=white>{1}</color></color>", srcCam.name, dstCam.name));

        // True only if Camera.main now resolves to the destination.
        return Camera.main == dstCam;
    }
    #endregion

    #region Public methods

    public static void SetMainCam(object camera, object origin, METHOD method, DEFFERED deferred)
    {
        // Any stored pending request is dropped on every call, including the replay from
        // OnFadeFinished.
        m_deferredCamSwitch.Reset();

        if (method == METHOD.SWITCH)
        {
            SwitchCams(Camera.main, camera);
        }
        else
        {
            // The new camera is the source and Camera.main the destination, so the main camera
            // object keeps its identity and takes the new camera's scripts; low quality adds
            // SSAOEffect to the filter's type list.
            if (ABCOptions.Get() && ABCOptions.Get().abcOptions.quality == EGameQuality.Low)
            {
                ReplaceComponents(camera, Camera.main, new TypesFilter(TypesFilter.TYPE.EXCLUSIVE, typeof(AC.MainCamera), typeof(SSAOEffect)));
            }
            else
            {
                ReplaceComponents(camera, Camera.main, new TypesFilter(TypesFilter.TYPE.EXCLUSIVE, typeof(AC.MainCamera)));
            }
        }
    }

    #endregion

    #region Callbacks

    private static void OnFadeFinished(FADE_STATUS fadeStatus, params object[] Params)
    {
        // Only a finished fade-in with a stored camera replays the request.
        if (fadeStatus == FADE_STATUS.FADE_IN && m_deferredCamSwitch.m_cam != null)
        {
            SetMainCam(m_deferredCamSwitch.m_cam, m_deferredCamSwitch.m_origin, m_deferredCamSwitch.m_method, DEFFERED.NO);
        }
    }

    #endregion
}
