/*
 * Marks a clickable spot with a BoxCollider that carries a localized tooltip and reports itself to
 * a listener delegate. SyntheGroup gives each element its OnClick as the listener, then drives
 * Show, Activate and ShowTooltip. The tooltip is only created on the first Show(true), at the text
 * anchor. At Start the object moves onto its anchor, which defaults to its parent.
 */
using UnityEngine;
using Galnovo;
using SOLMEREN;
using AC;

[System.Serializable]
[RequireComponent (typeof(BoxCollider))]
public class Synthe : MonoBehaviour
{
	#region public functions

	public delegate void Listener(Synthe synthe);

	public GameObject m_anchor = null;
    public GameObject m_textAnchor = null;

    public float blurParam0 = 0.05f;
    public float blurParam1 = 0.2f;

    void CreateTooltip()
    {
        if( m_tooltip == null )
        {
            m_tooltip = SceneTooltip.CreateInstance( m_textAnchor == null ? gameObject : m_textAnchor );
        }
    }

	public Listener listener
    {
        set { m_listener = value; }
        get { return m_listener; }
    }

	public SceneTooltip tooltip
	{
		get { return m_tooltip; }
	}

	public bool IsNPCRelated()
	{
		// Walks from this transform up through every ancestor, so an NPC component on any parent
		// counts, not only one on this object.
		for( Transform currentObject = transform; currentObject != null; currentObject = currentObject.parent )
        {
            if (currentObject.gameObject.GetComponent<NPC>() != null)
            {
				return true;
			}
		}
		return false;
	}
	
	public void Show( bool show )
	{
        if (show)
        {
            CreateTooltip();

            // The text is reloaded from m_loc every time the tooltip is shown, not only when it is
            // created.
            if (m_tooltip != null)
            {
                m_tooltip.text = m_loc.txt;
            }
        }

        if (m_tooltip != null)
        {
            m_tooltip.Show(show);
        }
    }

    /// <summary>
    /// Unlike Show, this never creates the tooltip or refreshes its text, so it does nothing until
    /// Show(true) has run once.
    /// </summary>
    public void ShowTooltip(bool show)
    {
        if(m_tooltip != null)
        {
            m_tooltip.Show(show);
        }
    }

	public void Activate( bool activate )
	{
		gameObject.SetActive( activate );
	}

	public void OnMouseDown()
	{
	}

	public void ShowSynthe()
	{
		if (m_listener != null)
        {
			m_listener(this);
        }
	}

	#endregion
	
	#region native interface

	void Start()
	{
		// Both anchors fall back to the parent, or to this object when it has no parent. A self
		// anchor skips the reparenting below.
		if (m_anchor == null)
		{
			m_anchor = transform.parent == null ? gameObject : transform.parent.gameObject;
        }

        if (m_textAnchor == null)
        {
            m_textAnchor = transform.parent == null ? gameObject : transform.parent.gameObject;
        }

        if (m_anchor != null && m_anchor != gameObject)
		{
			transform.parent = m_anchor.transform;
			transform.position = m_anchor.transform.position;
			transform.rotation = m_anchor.transform.rotation;
		}

	}

	#endregion

	void OnDrawGizmos()
	{
		if (GetComponent<Collider>() != null)
		{
			// The editor gizmo is a translucent green box the size of the collider's world bounds.
			Gizmos.color = new Color(0f, 1f, 0.2f, 0.3f);
			Gizmos.DrawCube(transform.position, GetComponent<Collider>().bounds.size);
		}

	}

	SceneTooltip m_tooltip;
    private Listener m_listener = null;
	public Loc	m_loc;

}
