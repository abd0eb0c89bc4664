/*
 * HUD for a Synthe group that shows its progression and total counts and manages the
 * SyntheCursorUI cursor. Awake caches labels and buttons by object name and spawns the cursor,
 * which OnDestroy destroys. Each frame, Update copies the active group's counts into the labels.
 * During the interaction state, it hides the cursor while any HUD button is hovered and shows it
 * again once all are back to normal.
 */
using UnityEngine;
using Galnovo;
using AC;

[System.Serializable]
public class SyntheUI : GameUI
{
	//---------------------------------------------------------------------------
	// Members
	
	UILabel				m_progression;
	UILabel				m_total;
	SyntheCursorUI		m_cursor;

	UIButton			m_pauseButton;
	UIButton			m_quitButton;
	UIButton			m_automaticHelpButton;
	UITweener			m_tweenScale;

	//---------------------------------------------------------------------------
	
	public void ShowCursor(bool show)
	{
		if (m_cursor != null)
		{
			m_cursor.Show(show);
		}
	}

	public SyntheCursorUI GetCursor()
	{
		return m_cursor;
	}

	//-------------------------------------------------------------------------------
	
	private void CreateCursor()
	{
		if(m_cursor == null)
		{
			m_cursor = SyntheCursorUI.CreateInstance("UI_Synthe_target");
		}
	}
	
	private void DeleteCursor()
	{
		if(m_cursor != null)
		{
			Object.DestroyImmediate(m_cursor.gameObject);
			m_cursor = null;
		}
	}
	
	//---------------------------------------------------------------------------

	private void CacheWidgetsDependencies()
	{
		// initialize cache
		if(this.m_progression == null)
		{
			// Each widget is fetched only while its cache is null, so repeated calls keep the
			// first match.
			m_progression = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Label_Indice");
		}
		if(m_tweenScale == null)
		{
			m_tweenScale = WidgetUtility.GetWidget<UITweener>(this.gameObject, "Label");
		}
			
		if (this.m_total == null)
		{
			this.m_total = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Label_TotalIndice");
		}

		if(m_pauseButton == null)
		{
			// These buttons live on other instantiated UI objects found by their clone names, so
			// they are only found if those objects exist when this runs.
			GameObject go = GameObject.Find("POPUP_BT_Pause(Clone)");
			m_pauseButton = WidgetUtility.GetWidget<UIButton>(go, "Button_Pause");
		}

		// The hint button is picked for pad or PC input only once; later input changes do not swap
		// it, because the field is no longer null.
		if(AC.StateHandler.PadInput)
		{
			if(m_automaticHelpButton == null)
			{
				GameObject go = GameObject.Find("HUD(Clone)");
				m_automaticHelpButton = WidgetUtility.GetWidget<UIButton>(go, "Button_Hint_Pad");
			}
		}
		else
		{
			if(m_automaticHelpButton == null)
			{
				GameObject go = GameObject.Find("HUD(Clone)");
				m_automaticHelpButton = WidgetUtility.GetWidget<UIButton>(go, "Button_Hint_PC");
			}
		}

		if(m_quitButton == null)
		{
			GameObject go = GameObject.Find("HUD(Clone)");
			m_quitButton = WidgetUtility.GetWidget<UIButton>(go, "Button_Menu_Quit");
		}
	}

	//-------------------------------------------------------------------------------
	
	public int progression
	{
		set
		{
			// The label and its scale tween are touched only when the displayed value changes, so
			// the tween replays once per new value.
			if (this.m_progression != null && m_progression.text != value.ToString())
			{
				if(m_tweenScale)
				{
					m_tweenScale.ResetToBeginning();
					m_tweenScale.PlayForward();
					this.m_progression.text = value.ToString();
				}
			}
		}
	}


	public int total
	{
		set
		{
			if (this.m_total != null)
			{
				this.m_total.text = value.ToString();
			}
		}
	}
	
	//---------------------------------------------------------------------------
	
	protected override void Awake()
	{
		base.Awake();
		
		CacheWidgetsDependencies();
		
		CreateCursor();
	}
	
	protected	void	OnDestroy()
	{
		DeleteCursor();
	}

	//-------------------------------------------------------------------------------

	void Update()
	{
		SyntheGroup synthe = SyntheGroup.ActiveGroup;
		if(synthe != null)
		{
			this.progression = synthe.progression;
			total = synthe.nbElements;
		}
		else
		{
			// With no active group nothing else is updated and the cursor keeps its state.
			return;
		}
		if(synthe.state == SyntheGroup.STATE.COMPLETED)
		{
			ShowCursor(false);
		}

		if(m_pauseButton && m_automaticHelpButton && m_cursor && 
		   synthe.state == SyntheGroup.STATE.INTERACTION)
		{
			if(m_pauseButton.state == UIButtonColor.State.Hover ||
			   m_automaticHelpButton.state == UIButtonColor.State.Hover ||
			   m_quitButton.state == UIButtonColor.State.Hover)
			{
				if(m_cursor.IsShown())
				{
					ShowCursor(false);
				}
			}
			else if (   m_pauseButton.state == UIButtonColor.State.Normal &&
				        m_automaticHelpButton.state == UIButtonColor.State.Normal &&
				        m_quitButton.state == UIButtonColor.State.Normal
				     )
			{
				// Reached only when every button is Normal; other states such as pressed leave the
				// cursor as it is.
				if(!m_cursor.IsShown() && synthe.state == SyntheGroup.STATE.INTERACTION)
				{
					ShowCursor(true);
				}
			}
		}
	}
}
