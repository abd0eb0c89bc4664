/*
 * Keeps an animation's playback time across disable and enable: Update saves the time while the
 * animation plays, and OnEnable resumes from it. OnShow and OnAnimEnded reset the time to zero,
 * and OnAnimEnded also hides the parent GameModeTitleHUD.
 */
using UnityEngine;

public class GameModeTitleHUDEventListener : MonoBehaviour
{
	float m_fCurrentFrame = 0.0f;
	Animation myAnimation = null;
	string m_sAnimationName = string.Empty;
	
	public void Awake()
	{
		myAnimation = GetComponent<Animation>();

		// With several clips, the last one enumerated is the one that gets played.
		foreach (AnimationState state in myAnimation)
		{
			m_sAnimationName = state.name;
		}		
	}
	
	public void OnEnable()
	{
		if( m_sAnimationName != string.Empty && myAnimation != null )
		{
			myAnimation.Play( m_sAnimationName );
			myAnimation[ m_sAnimationName ].time = m_fCurrentFrame;
		}
	}
	
	public void Update()
	{	
		if( myAnimation != null && myAnimation.isPlaying && m_sAnimationName != string.Empty )
		{
			m_fCurrentFrame = myAnimation[ m_sAnimationName ].time;
		}
	}
	
	public void OnShow()
	{
		m_fCurrentFrame = 0.0f;
	}
	
	public void OnAnimEnded()
	{
		m_fCurrentFrame = 0.0f;
		this.GetComponentInParent<GameModeTitleHUD>().Hide();
	}
}
