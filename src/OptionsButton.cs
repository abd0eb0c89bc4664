/*
 * Wraps the toggle widget found by name under a root object, along with the labels
 * WidgetUtility.GetWidgets collects beneath it. If the root is null or the name is null or empty,
 * the toggle stays null and the label list stays empty.
 */
using System.Collections.Generic;
using UnityEngine;
using AC;
using Galnovo;

public class OptionsButton
{
	private UIToggle				m_uiToggle		= null;
    private List<UILabel>           m_uiLabels      = new List<UILabel>();

    public OptionsButton( GameObject root, string name )
	{
		if( root == null )
		{
			return;
		}

		if( string.IsNullOrEmpty( name ) )
		{
			return;
		}

		m_uiToggle = WidgetUtility.GetWidget<UIToggle>( root, name );
        if (m_uiToggle != null)
        {
            WidgetUtility.GetWidgets<UILabel>(m_uiToggle.gameObject, null, ref m_uiLabels);
        }
	}

	public UIToggle toggle
	{
		get
		{
			return m_uiToggle;
		}
	}

    public List<UILabel> labels
    {
        get 
        { 
            return m_uiLabels;
        }
    }
}
