/*
 * Keeps a shadow object on the ground under its parent. Each Update casts a ray down from the
 * parent and takes the nearest hit not on the parent itself. The object is moved there plus an
 * offset, and its renderer is hidden when nothing is hit. A static flag switches the objects on or
 * off: it is applied to every registered instance when it changes, and to each new one in Awake.
 */
using System;
using UnityEngine;
using System.Collections.ObjectModel;

[Serializable]
public class Shadow: MonoBehaviour
{
    /// <summary>
    /// An instance will not be processed if it isn't active in Hierarchy
    /// </summary>
    private static LocalInstances<Shadow> m_instances = new LocalInstances<Shadow>();
    /// <summary>
    /// Only a change of value reaches the instances, each of which calls SetActive with it.
    /// </summary>
    public static bool InstancesEnabled { get { return m_instancesEnabled; } set { if (m_instancesEnabled != value) { m_instancesEnabled = value; ReadOnlyCollection<Shadow> instances = m_instances.List; if (instances != null) { for (int i = 0; i < instances.Count; ++i) instances[i].Activate(m_instancesEnabled); } } } }
    private static bool m_instancesEnabled = false;
 
    /// <summary>
    /// Public Member
    /// </summary>
    public Vector3 m_originOffset = new Vector3(0f, 0.1f, 0f);
    /// <summary>
    /// Added to the ground point to place the shadow.
    /// </summary>
    public Vector3 m_offset = new Vector3(0f, 0.1f, 0f);

    /// <summary>
    /// Private Member
    /// </summary>
    private GameObject m_projector;
    private bool m_groundCol = false;
    private Vector3 m_groundPos = Vector3.zero;

    /// <summary>
    /// Methods
    /// </summary>
    private void Show(bool show)
    {
        if (GetComponent<Renderer>() != null)
            GetComponent<Renderer>().enabled = show;
    }

    private void Activate(bool activate)
    {
        gameObject.SetActive(activate);
    }

    private void CacheDependencies()
    {
        // The parent acts as the projector; without one, no ground is searched and the shadow
        // stays hidden.
        m_projector = transform.parent != null ? transform.parent.gameObject : null;
    }

    private bool IgnoreCollision(ref RaycastHit raycastHit)
    {
        // Only colliders on the parent's own GameObject are skipped, not those on its children.
        return raycastHit.collider.gameObject == m_projector;
    }

    private bool GetGroundCollision()
    {
        if (m_projector == null)
        {
            m_groundCol = false;
            return false;
        }

        // Check ground collision
        RaycastHit[] hitHits = Physics.RaycastAll(m_projector.transform.position + m_originOffset, Vector3.down, float.MaxValue);
        int allMaxHitHits = hitHits.Length;
        float minHitHits = float.MaxValue;
        GameObject gameObjectHitHits = null;
        Vector3 groundCollisionPoint = Vector3.zero;
        for (int allIndexHits = 0; allIndexHits < allMaxHitHits; allIndexHits++)
        {
            RaycastHit raycastHitHits = hitHits[allIndexHits];
            if (IgnoreCollision(ref raycastHitHits))
                continue;

            if (minHitHits > raycastHitHits.distance)
            {
                minHitHits = raycastHitHits.distance;
                gameObjectHitHits = raycastHitHits.collider.gameObject;
                groundCollisionPoint = raycastHitHits.point;
            }
        }

        m_groundCol = gameObjectHitHits != null;

        if (m_groundCol)
        {
            // Placement of the shadow
            m_groundPos = groundCollisionPoint + m_offset;
        }

        return m_groundCol;
    }

    //==============

    void Awake()
    {
        // In order to Update even if disabled
        m_instances.RegisterInstance(this);

        // Activate as requested (this is also in case instance is instanciated after request has been made)
        Activate(m_instancesEnabled);
    }

	/// <summary>
	/// Places the shadow once before the first frame.
	/// </summary>
	void Start () { Update(); }

    void OnDestroy()
    {
        m_instances.UnregisterInstance(this);
    }

    void Update()
    {
        // Looked up again every frame while there is no parent.
        if (m_projector == null)
            CacheDependencies();

        GetGroundCollision();

        Show(m_groundCol); // Hide shadows if no collision solution
        if (m_groundCol)
            transform.position = m_groundPos;
    }
}
