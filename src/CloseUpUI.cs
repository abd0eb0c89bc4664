/*
 * A HUD counter for the close-up state. Each frame it copies the state's progression and element
 * count into two labels. A change in progression restarts a scale tween on the "Label" widget
 * before the new number is shown. The state is fetched from the game manager on enable and is null
 * when the current state is not a CloseUpState, which stops the updates.
 */
using System;
using UnityEngine;

[Serializable]
public class CloseUpUI : GameUI
{
	private UILabel				m_progression;
	private UILabel				m_total;
	private UITweener			m_tweenScale;

	private CloseUpState		state;
	
	private void 		CacheWidgetsDependencies()
	{
		if( this.m_progression == null )
			this.m_progression = WidgetUtility.GetWidget<UILabel>( base.gameObject, "Label_Indice" );
		
		if( this.m_tweenScale == null )
			this.m_tweenScale  = WidgetUtility.GetWidget<UITweener>( base.gameObject, "Label" );
		
		if( this.m_total == null)
			this.m_total = WidgetUtility.GetWidget<UILabel>( base.gameObject, "Label_TotalIndice" );
	}

	public int progression
	{
		set
		{
			// Comparing the text means the tween only replays on a real change. The label is only
			// updated when the tween widget exists.
			if( m_progression != null && m_progression.text != value.ToString() && m_tweenScale )
			{
				m_tweenScale.ResetToBeginning();
				m_tweenScale.PlayForward();
				m_progression.text = value.ToString();
			}
		}
	}
	
	public int total
	{
		set
		{
			if( m_total != null )
			{
				m_total.text = value.ToString();
			}
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		CacheWidgetsDependencies();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		this.state = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.CurrentState as CloseUpState;
	}

	protected override void OnDisable()
	{		
		base.OnDisable();

		// Resetting to "0" means that if progression is still 0 after the next enable, no tween
		// plays.
		m_progression.text = "0";
	}

	private void Update()
	{
		if( this.state )
		{
			this.progression = this.state.progression;
			this.total       = this.state.nbElements;
		}
	}
}
