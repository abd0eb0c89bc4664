/*
 * Wraps one save slot's widgets, found by name under the menu object using a per-slot suffix. It
 * exposes text properties that do nothing when a widget is missing. ShowCreateLabel switches
 * between the empty-slot create label and the filled-slot name, progress and delete widgets.
 */
using UnityEngine;

public class ProfilButton
{
	private UIButton m_button = null;

	private UILabel m_labelCreateProfil = null;

    private GameObject m_buttonDelete = null;

    private GameObject m_profilAnchor = null;
	private UILabel m_labelProfilName = null;

	private UILabel m_labelProgression = null;

    /// <summary>
    /// The slot index picks the suffix, so only indices 0 to 3 are valid.
    /// </summary>
    private string[] SUFFIXES = { "A", "B", "C", "D" };

    public ProfilButton(int slot, GameObject obj)
	{
        // Every other lookup depends on this button, so a missing root or button leaves all
        // widgets null.
        m_button = obj != null ? WidgetUtility.GetWidget<UIButton>(obj, "Button_Profil_" + SUFFIXES[slot]) : null;
        m_labelCreateProfil = m_button != null ? WidgetUtility.GetWidget<UILabel>(m_button.gameObject, "Create_Profil") : null;
        m_buttonDelete = m_button != null ? WidgetUtility.GetWidget(m_button.gameObject, SUFFIXES[slot]) : null;
        m_profilAnchor = m_button != null ? WidgetUtility.GetWidget(m_button.gameObject, "Profil") : null;
        m_labelProfilName = m_button != null ? WidgetUtility.GetWidget<UILabel>(m_button.gameObject, "Profil_" + SUFFIXES[slot]) : null;
        m_labelProgression = m_button != null ? WidgetUtility.GetWidget<UILabel>(m_button.gameObject, "Percent") : null;
	}

    /// <summary>
    /// The delete button appears only for a filled slot when pad input is off, and the profile
    /// anchor appears for any filled slot. Both read back the create label's enabled state.
    /// </summary>
    public void ShowCreateLabel(bool show)
    {
        if (m_labelCreateProfil != null)
        {
            m_labelCreateProfil.enabled = show;			
		}

        if (m_buttonDelete != null)
            m_buttonDelete.SetActive(!m_labelCreateProfil.enabled && !AC.StateHandler.PadInput);

        if (m_profilAnchor != null)
            m_profilAnchor.SetActive(!m_labelCreateProfil.enabled);
    }
	
	public UIButton button
	{
		get 
		{ 
			return m_button; 
		}
	}
		
	public UILabel labelCreateProfil
	{
		get 
		{ 
			return m_labelCreateProfil; 
		}
	}
	
	public UILabel labelProfilName
	{
		get 
		{ 
			return m_labelProfilName; 
		}
	}
	
	public UILabel labelProgression
	{
		get 
		{ 
			return m_labelProgression; 
		}
	}

	public string textCreateProfil
	{
		get 
		{ 
			return m_labelCreateProfil != null ? m_labelCreateProfil.text : null; 
		}

        set
        {
            if (m_labelCreateProfil != null)
            {
                m_labelCreateProfil.text = value;
            }
        }
	}

	/// <summary>
	/// The getter returns null when the label is missing, and the setter then does nothing.
	/// </summary>
	public string name
	{
		get 
		{ 
			return m_labelProfilName != null ? m_labelProfilName.text : null; 
		}

		set
		{
			if(m_labelProfilName != null)
			{
				m_labelProfilName.text = value;
			}
		}
	}

	public string progression
	{
		get 
		{ 
			return m_labelProgression != null ? m_labelProgression.text : null; 
		}

		set
		{
			if(m_labelProgression != null)
			{
				m_labelProgression.text = value;
			}
		}
	}
}
