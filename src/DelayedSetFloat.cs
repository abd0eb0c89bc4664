/*
 * Applies one float parameter to an Animator when this component is destroyed, logging the call
 * first. Destroying the component is what triggers the write.
 */
using UnityEngine;

public class DelayedSetFloat : MonoBehaviour
{
	// This is mainly for serialization.
	public Animator m_animator;
	public float m_floatIdleParam;

	public string m_floatIdle = string.Empty;

	void OnDestroy()
	{
		// The log still runs when no animator is set, printing NULL, but SetFloat is then skipped.
		string l_strMsg = m_animator != null ? m_animator.ToString() : "NULL";

		Debug.Log( string.Format( "DelayedSetFloat() {0}.SetFloat( {1}, {2} )", l_strMsg, m_floatIdle.ToString(), m_floatIdleParam.ToString() ) ); 

		if ( m_animator != null )
		{
			m_animator.SetFloat( m_floatIdle, m_floatIdleParam );
		}
	}
}
