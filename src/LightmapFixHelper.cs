/*
 * Component whose lighting hooks GameObjectStateUtils.ApplyLightmapFix calls on every active
 * instance.
 */
using UnityEngine;

public class LightmapFixHelper : MonoBehaviour
{
    /// <summary>
    /// Public settings are set in the inspector, and the private fields are per-instance state.
    /// </summary>
    public Transform m_MovePosToCalc;
    public GameObject[] m_CopyObject;

    //Local
    private Vector3 m_StartPos;
    private bool m_StartStatic;
    private GameObject[] m_CopiedObject;
    private UnityEngine.Rendering.ShadowCastingMode[] m_StartCastShadowMode;
    private bool[] m_StartReceiveShadow;
    private Renderer[] m_StartRenderers;
    private int m_state = 0;

    public bool m_SetStatic = true;
    public bool m_CastShadow = true;
    public bool m_ReceiveShadow = true;

    /// <summary>
    /// ContextMenu also lets each hook be run by hand from the component's inspector menu.
    /// </summary>
    [ContextMenu("OnPreLighting")]
    public void OnPreLighting()
    {
    }

    [ContextMenu("OnPostLighting")]
    public void OnPostLighting()
    {
    }
}
