using System;
using UnityEngine;

/*
 * A list of UI elements copied from a template: the copies go in the grid found under the scroll
 * panel (else the template's parent) once Init has run; the scroll view and clipping panel are
 * those of the scroll panel.
 */
[Serializable]
public class InstanciatedElementsUI
{
	public GameObject m_oTemplate;
	public GameObject m_oScrollPanel;

	private UIGrid m_grid;
	private GameObject m_gridObject;
	private UIScrollView m_scrollView;
	private UIPanel m_panel;

	public UIGrid GridComponent
	{
		get { return m_grid; }
	}

	public UIScrollView ScrollView
	{
		get { return m_scrollView; }
	}

	public UIPanel Panel
	{
		get { return m_panel; }
	}

	public void Init()
	{
		Transform templateParent = m_oTemplate != null ? m_oTemplate.transform.parent : null;
		m_grid = m_oScrollPanel != null ? m_oScrollPanel.GetComponentInChildren<UIGrid>(true) : null;
		if (m_grid == null && templateParent != null)
		{
			m_grid = templateParent.GetComponent<UIGrid>();
		}
		m_gridObject = m_grid != null ? m_grid.gameObject : (templateParent != null ? templateParent.gameObject : null);
		m_scrollView = m_oScrollPanel != null ? m_oScrollPanel.GetComponent<UIScrollView>() : null;
		m_panel = m_oScrollPanel != null ? m_oScrollPanel.GetComponent<UIPanel>() : null;
	}

	public GameObject Grid()
	{
		return m_gridObject;
	}

	public GameObject InstantiateElement(GameObject parent = null)
	{
		GameObject element = NGUITools.AddChild(parent != null ? parent : m_gridObject, m_oTemplate);
		element.name = m_oTemplate.name;
		element.SetActive(true);
		return element;
	}
}
