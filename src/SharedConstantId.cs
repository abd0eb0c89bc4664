/*
 * Looks up the AC.ConstantID component on an owner GameObject and caches it, looking it up again
 * only when the owner reference changes. It yields that component's constantID, or 0 when there is
 * no owner or no component.
 */
using UnityEngine;

public class SharedConstantId
{
    GameObject	m_owner		=	null;
    GameObject	m_ownerRef	=	null;
    AC.ConstantID   m_constantID = null;

	public GameObject owner { set { if(m_owner != value) { m_owner = value; m_ownerRef = null; m_constantID = null; } } }

    public int constantID
	{ 
		get
		{ 
			if(!object.ReferenceEquals(m_ownerRef, m_owner))
			{
				m_ownerRef		=	m_owner;
				m_constantID    =   m_owner != null ? m_owner.GetComponent<AC.ConstantID>() : null;
			}

			return m_constantID != null ? m_constantID.constantID : 0;
		}
	}

	public static implicit operator int(SharedConstantId sharedConstantId)
	{
		return sharedConstantId.constantID;
	}
}
