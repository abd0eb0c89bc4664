/*
 * A button component that, on Init, appends its id as a four-digit suffix to its GameObject's name
 * and activates the object. It forwards click, select, press and release events to its parent menu
 * by SendMessage, passing itself as the argument. SetName later swaps that suffix for a new index.
 */
using UnityEngine;

public class BtnElement : MonoBehaviour
{
	protected int m_Id;
	protected GameObject m_oMenuParent;
	protected Transform m_oButton;
	protected int m_iNameId = -1;
	
	public int Ident
	{
		get {return m_Id;}
	}
	
	public int Id
	{
		get { return m_Id; }
	}
	
	public int NameId
	{
		get{return m_iNameId;}
	}
	
	public virtual void Init( int iId, GameObject oMenuParent, GameObject oDragPanel )
	{
		m_Id = iId;	
		m_iNameId = iId;
		m_oMenuParent = oMenuParent;
		m_oButton = transform;
		
		string sName = transform.name;
		// Formatting with "0000" pads the id, so an object named "Item" with id 7 becomes
		// "Item0007". SetName finds this exact text to replace it.
		sName += m_iNameId.ToString( "0000" );
		transform.name = sName;
		
		gameObject.SetActive(true);
	}

	public void OnClick()
	{
		NotifyParent( "OnClick" );
	}

	public void OnSelect()
	{
		NotifyParent( "OnSelect" );
	}
	
	public void OnPress()
	{
		NotifyParent( "OnPress" );
	}
	
	public void OnRelease()
	{
		NotifyParent( "OnRelease" );
	}

	public void SetName( int iIndex )
	{
		// Does nothing before Init, while m_iNameId is still -1, or when the index is unchanged.
		// Replace swaps every occurrence of the old four-digit text, including any elsewhere in
		// the name.
		if( m_iNameId != -1 && iIndex != m_iNameId )
		{
			string sName = transform.name.Replace( m_iNameId.ToString( "0000" ) , iIndex.ToString( "0000" ));
			transform.name = sName;
			m_iNameId = iIndex;
		}
	}

	void NotifyParent( string method )
	{
		if( m_oMenuParent )
		{
			// With DontRequireReceiver, a parent that lacks a matching method ignores the message
			// without an error.
			m_oMenuParent.SendMessage( method , this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
