// Stand-in for NGUI: UITweener and the tweens run over frames on Time and fire onFinished; UIPlayTween plays them.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool m_started;
	float m_startTime;
	float m_amountPerDelta = 1f;
	float m_factor;

	public float amountPerDelta
	{
		get { return (duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(m_amountPerDelta); }
	}

	public float tweenFactor
	{
		get { return m_factor; }
		set { m_factor = Mathf.Clamp01(value); }
	}

	public Direction direction { get { return m_amountPerDelta < 0f ? Direction.Reverse : Direction.Forward; } }

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!m_started)
		{
			m_started = true;
			m_startTime = time + delay;
		}
		if (time < m_startTime) return;
		m_factor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
		}
		else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
			m_factor = Mathf.Clamp01(m_factor);
			m_amountPerDelta = -m_amountPerDelta;
		}
		if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
		}
		else
		{
			Sample(m_factor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		// Only Linear and three sine eases exist here; NGUI also has bounce methods and an
		// animationCurve that shapes the factor.
		if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
		else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
		else if (method == Method.EaseInOut) v = v - Mathf.Sin(2f * Mathf.PI * v) / (2f * Mathf.PI);
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		m_amountPerDelta = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Toggle() { Play(m_amountPerDelta < 0f); }

	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_amountPerDelta < 0f ? 1f : 0f;
		Sample(m_factor, false);
	}

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	/// <summary>
	/// With a duration of 0, a tween begun here waits for its next Update, then finishes and fires
	/// onFinished; NGUI's TweenAlpha, TweenColor, TweenPosition and TweenScale Begin helpers
	/// instead sample the end value at once and disable the tween when the duration is 0 or less.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.m_started = false;
		comp.m_factor = 0f;
		comp.m_amountPerDelta = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			// Only a UIRect is read or written; NGUI's TweenAlpha also drives a SpriteRenderer or
			// a material's colour when there is no UIRect.
			UIRect r = GetComponent<UIRect>();
			return r != null ? r.alpha : 1f;
		}
		set
		{
			UIRect r = GetComponent<UIRect>();
			if (r != null) r.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get
		{
			// Only a UIWidget is driven; without one the getter gives white and the setter does
			// nothing, while NGUI's TweenColor also handles lights, sprite renderers and
			// materials.
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.color : Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return comp;
	}
}

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool resetIfDisabled;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	List<UITweener> m_playing = new List<UITweener>();
	bool m_forward;
	bool m_running;

	void OnHover(bool isOver)
	{
		if (trigger == Trigger.OnHover || trigger == (isOver ? Trigger.OnHoverTrue : Trigger.OnHoverFalse))
			Play(trigger == Trigger.OnHover ? isOver : true);
	}

	void OnPress(bool isPressed)
	{
		if (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse))
			Play(trigger == Trigger.OnPress ? isPressed : true);
	}

	void OnSelect(bool isSelected)
	{
		if (trigger == Trigger.OnSelect || trigger == (isSelected ? Trigger.OnSelectTrue : Trigger.OnSelectFalse))
			Play(trigger == Trigger.OnSelect ? isSelected : true);
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Play(true);
	}

	void OnDoubleClick()
	{
		if (trigger == Trigger.OnDoubleClick) Play(true);
	}

	// Plays the target's tweens of the group; Direction.Reverse turns forward into backward.
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}
		if (playDirection == Direction.Reverse) forward = !forward;
		m_forward = forward;
		m_playing.Clear();
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (resetOnPlay || (resetIfDisabled && !tw.enabled))
			{
				tw.Play(forward);
				tw.ResetToBeginning();
			}
			if (playDirection == Direction.Toggle) tw.Toggle();
			else tw.Play(forward);
			m_playing.Add(tw);
		}
		m_running = true;
	}

	void Update()
	{
		if (!m_running) return;
		foreach (UITweener tw in m_playing)
			if (tw != null && tw.enabled) return;
		m_running = false;
		Finish();
	}

	void Finish()
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if ((disableWhenFinished == DisableCondition.DisableAfterForward && m_forward) || (disableWhenFinished == DisableCondition.DisableAfterReverse && !m_forward))
			NGUITools.SetActive(go, false);
		UIPlayTween prev = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = prev;
	}
}
