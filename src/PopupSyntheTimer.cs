/*
 * Shows a timer widget whose animation is frozen and positioned by hand. Static properties store
 * cur and max on the single registered instance, and the cur setter derives prc = cur / max. Show
 * stores a static visibility flag, and ShowInternal applies it to the timer and its shadow. On
 * reveal it sets speed to zero and normalized time to 1 - prc, and Update reapplies the visibility
 * and that time every frame.
 */
using UnityEngine;

public class PopupSyntheTimer
	: MonoBehaviour
{
	private
	GameObject				m_obj;
	private
	GameObject				m_shadow;
	private
	Animation				m_anim;
	private
	AnimationState			m_animState;
	/// <summary>
	/// The first Awake registers itself here and later instances do not replace it; OnDestroy
	/// clears it only when the destroyed object is the registered one.
	/// </summary>
	private static
	PopupSyntheTimer		m_instance;
	private
	float					m_cur = 1.0f;
	private
	float					m_max = 1.0f;
	public
	float					m_prc = 1.0f;
	private static
	bool					m_show	= false;

	public static
	PopupSyntheTimer		instance
	{
		get {
			return m_instance;
		}
	}

	public static
	float					max
	{
		get {
			return (m_instance != null) ? m_instance.m_max : 0.0f;
		}
		set {
			if(m_instance != null) {
				m_instance.m_max = value;
			}
		}
	}

	public static
	float					cur
	{
		get {
			return (m_instance != null) ? m_instance.m_cur : 0.0f;
		}
		set {
			if(m_instance != null) {
				m_instance.m_cur = value;
				// prc is derived only here. With max 10 and cur 4, prc is 0.4 and the animation
				// sits at 0.6; with max 0 or less, prc is 1.
				m_instance.m_prc = (m_instance.m_max > 0.0f) ? (m_instance.m_cur / m_instance.m_max) : 1.0f;
			}
		}
	}

	public static
	float					prc
	{
		get {
			return (m_instance != null) ? m_instance.m_prc : 0.0f;
		}
	}

	private
	void					CacheDependencies()
	{
		if(m_obj == null) {
			m_obj = WidgetUtility.GetWidget(gameObject, "Synthe_Timer");
		}
		if(m_shadow == null) {
			m_shadow = WidgetUtility.GetWidget(gameObject, "Synthe_Timer_Shadow");
		}
		if(m_anim == null) {
			m_anim = m_obj != null ? m_obj.GetComponent<Animation>() : null;
		}
		if(m_animState == null) {
			m_animState = m_anim != null ? m_anim["Observation_Timer"] : null;
		}
	}

	private
	void					Awake()
	{
		if(m_instance == null) {
			m_instance = this;
		}
		CacheDependencies();
	}

	private
	void					OnDestroy()
	{
		if(m_instance == this) {
			m_instance = null;
		}
	}

	public static
	void					ShowInternal(bool show)
	{
		PopupSyntheTimer	self = instance;
		if(self == null) {
			return;
		}
		if(self.m_shadow != null && self.m_shadow.activeSelf != show) {
			self.m_shadow.SetActive(show);
		}
		if(self.m_obj != null && self.m_obj.activeSelf != show) {
			self.m_obj.SetActive(show);
			if(show) {
				if(self.m_animState != null) {
					self.m_animState.time = 0.0f;
					// Zero speed freezes the clip, so its position comes only from normalizedTime.
					self.m_animState.speed = 0.0f;
					self.m_animState.normalizedTime = 1.0f - self.m_prc;
				}
				if(self.m_anim != null) {
					self.m_anim.Play("Observation_Timer", PlayMode.StopAll);
				}
			}
		}
	}

	public static
	void					Show(bool show)
	{
		m_show = show;
		ShowInternal(m_show);
	}

	public static
	void					Setup(float userCur, float userMax)
	{
		// max must be set before cur, because only the cur setter recomputes prc from the current
		// max.
		max = userMax;
		cur = userCur;
	}

	void					Update()
	{
		// Applied every frame so the objects follow m_show even if their active state was changed
		// elsewhere.
		ShowInternal(m_show);
		if(!m_show) {
			return;
		}
		if(m_animState != null) {
			m_animState.normalizedTime = 1.0f - m_prc;
		}
	}
}
