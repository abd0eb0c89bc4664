/*
 * BaseFade runs a timed fade. Begin or Set starts it, Update advances it by unscaled frame time,
 * and End records it as the previous fade and calls the finished callback. The output is an
 * opacity: FADE.IN falls from 1 to 0, and any other fade rises from 0 to 1. Fade is a singleton
 * that shares one static BaseFade. It creates its instance on the first Start or StartInstant and,
 * in OnGUI, draws a full-screen texture tinted black with the output as alpha.
 */
using UnityEngine;
using Galnovo;

public class BaseFade {
	public enum MODE {
		DEFAULT,
		FORCE_FINAL_VALUE_ON_INTERRUPTION
	}

	public delegate void OnChanged (float output);
	public delegate void OnFinished (FADE fade);

	/// <summary>
	/// With FORCE_FINAL_VALUE_ON_INTERRUPTION, End first jumps an unfinished fade to its final
	/// output. With DEFAULT, the output stays wherever it was.
	/// </summary>
	protected MODE m_mode;
	protected FADE m_prv;
	protected FADE m_cur;

	protected float m_duration;
	protected float m_time;
	protected float m_prc;
	protected float m_output;

	protected OnChanged m_onChanged;
	protected OnFinished m_onFinished;

	public BaseFade(MODE paramMode, OnChanged paramOnChanged = null) {
		m_mode = paramMode;
		m_onChanged = paramOnChanged;
	}

	public MODE mode			{ get { return m_mode; } }
	public FADE prv				{ get { return m_prv; } }
	public FADE cur				{ get { return m_cur; } }
	
	public float duration		{ get { return m_duration; } }
	public float time			{ get { return m_time; } }
	public float prc			{ get { return m_prc; } }
	public float output			{ get { return m_output; } }

	/// <summary>
	/// m_cur is NONE whenever no fade is running, because End always sets it back to NONE.
	/// </summary>
	public bool pending			{ get { return m_cur != FADE.NONE; } }
	public bool finished		{ get { return m_cur == FADE.NONE; } }

	public OnChanged onChanged		{ set { m_onChanged = value; } }
	public OnFinished onFinished	{ set { m_onFinished = value; } }

	/// <summary>
	/// Clears the mode back to DEFAULT and drops both callbacks. The previous fade becomes NONE, so
	/// Set then accepts any fade, and the output becomes 0, so Fade draws nothing.
	/// </summary>
	public void Reset() {
		m_mode = MODE.DEFAULT;
		m_prv = FADE.NONE;
		m_cur = FADE.NONE;
		m_duration = 0;
		m_time = 0;
		m_prc = 0;
		m_output = 0;
		m_onChanged = null;
		m_onFinished = null;
	}

	/// <summary>
	/// Time is clamped to the duration, and a zero or negative duration gives a percentage of 1 at
	/// once. For example, with duration 2 and time 0.5 the percentage is 0.25, so FADE.IN outputs
	/// 0.75. The output and onChanged are updated only when the percentage actually changes.
	/// </summary>
	private float UpdatePrc(float dt) {
		if(m_time < m_duration) {
			m_time += dt;
		}

		if(m_time > m_duration) {
			m_time = m_duration;
		}

		float prc = Mathf.Clamp(m_duration > 0 ? m_time / m_duration : 1, 0, 1);

		if(m_prc != prc) {
			m_prc = prc;
			m_output = m_cur == FADE.IN ? 1 - m_prc : m_prc;

			if(m_onChanged != null) {
				m_onChanged(m_output);
			}
		}

		return m_prc;
	}

	/// <summary>
	/// Always accepted, even while another fade is pending. The pending fade is then replaced
	/// without End and without its onFinished. UpdatePrc(0) evaluates the new fade at time zero.
	/// </summary>
	public bool Begin(FADE fade, float duration, OnFinished onFinished = null) {
		m_cur = fade;
		m_duration = duration;
		m_time = 0;
		m_onFinished = onFinished;

		UpdatePrc(0);
		return true;
	}

	/// <summary>
	/// An instant jump, accepted only when idle and when the fade differs from the last finished
	/// one. The duration is 1 and UpdatePrc(1) fills it, so the percentage is 1 and the final
	/// output is set at once. The fade stays pending until the next Update calls End.
	/// </summary>
	public bool Set(FADE fade) {
		if(m_cur == FADE.NONE && m_prv != fade) {
			m_cur = fade;
			m_duration = 1;
			m_time = 0;
			m_prc = 0;
			m_onFinished = null;

			UpdatePrc(1);
			return true;
		}

		// A rejected NONE request is silently ignored; any other rejected fade logs a warning.
		if(fade != FADE.NONE) {
			Debug.LogWarning(string.Format("rejected Fade.Begin( {0} ) - last op:{1} - pending op:{2}", fade.ToString(), m_prv.ToString(), m_cur.ToString()));
		}

		return false;
	}

	public bool End() {
		if(m_time < m_duration && m_mode == MODE.FORCE_FINAL_VALUE_ON_INTERRUPTION) {
			m_time = m_duration; UpdatePrc(0);
		}

		// prv must be set before m_cur is cleared, so that onFinished receives the fade that just
		// ended and Set can compare against it.
		m_prv = m_cur;
		m_cur = FADE.NONE;

		if(m_onFinished != null) {
			m_onFinished(m_prv);
		}

		return true;
	}

	public void Update() {
		if(pending) {
			// Unscaled time keeps fades moving even when Time.timeScale is zero.
			float prc = UpdatePrc(Time.unscaledDeltaTime);

			if(prc >= 1) {
				End();
			}
		}
	}
}

public class Fade : MonoBehaviourSingleton<Fade> {
	/// <summary>
	/// Static, so every Fade instance and the static Start methods share the same texture and fade
	/// state.
	/// </summary>
	static Galnovo.GUITexture m_texture = new Galnovo.GUITexture("Menus/black", FilterMode.Point, TextureWrapMode.Clamp);
	static BaseFade m_baseFade = new BaseFade(BaseFade.MODE.DEFAULT, null);

    public static bool pending	{ get { return m_baseFade.pending; } }
    public static bool finished	{ get { return m_baseFade.finished; } }
	public static FADE previous	{ get { return m_baseFade.prv; } }

    public BaseFade.OnChanged onChanged     { set { m_baseFade.onChanged = value; } }
    public BaseFade.OnFinished onFinished   { set { m_baseFade.onFinished = value; } }

    /// <summary>
    /// Creates the singleton lazily and tags it with Tags.doNotDeactivate. Returns false when no
    /// instance could be created.
    /// </summary>
    public static bool Start(FADE fade, float duration, BaseFade.OnFinished listener = null) {
		if(Fade.instance == null) {
			CreateInstance();

			if(Fade.instance != null) {
				Fade.instance.tag = Tags.doNotDeactivate;
			}
		}

		return Fade.instance != null ? m_baseFade.Begin(fade, duration, listener) : false;
	}

	public static bool StartInstant(FADE fade) {
		if(Fade.instance == null) {
			CreateInstance();

			if(Fade.instance != null) {
				Fade.instance.tag = Tags.doNotDeactivate;
			}
		}
		return Fade.instance != null ? m_baseFade.Set(fade) : false;
	}

	public void Reset() {
		m_baseFade.Reset();
	}

	public void Update() {
		m_baseFade.Update();
	}

	void OnGUI() {
		// Nothing is drawn while fully transparent.
		if(m_baseFade.output <= 0) {
			return;
		}

		// The lowest possible depth draws this on top of other OnGUI output.
		GUI.depth = int.MinValue;
		GUI.color = new Color(0, 0, 0, m_baseFade.output);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_texture);
	}
}
