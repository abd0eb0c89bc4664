/*
 * Switches between an episodes page and a consumables page by showing only the sortedPages object
 * at the chosen enum index, so that array must follow the enum order. When enabled by a real
 * opening it shows the consumables page, because the second assignment replaces the first.
 */
using UnityEngine;
using System;
using Galnovo;

public class MenuEpisodes : MenuBehaviour {

    public GameObject[] sortedPages;

    public MenuEpisodes.EPages currentPage;
	
    public override void CacheWidgetsDependencies() {
        currentPage = EPages.PageEpisodes; 
    }
	
    void OnEnable()	{
        currentPage = EPages.PageEpisodes;
        currentPage = EPages.PageConsommables;

        if (realOpenning) {
            SetActivePage(currentPage);
            SetBlur(false);
        }
    }
		
    public void OnShowEpisodes()    {
        SetActivePage(MenuEpisodes.EPages.PageEpisodes);
    }
	
    public void OnShowConsommables()    {
        SetActivePage(MenuEpisodes.EPages.PageConsommables);
    }
	
    void SetActivePage(MenuEpisodes.EPages page)  {
        int pageCount = Enum.GetValues(typeof(MenuEpisodes.EPages)).Length;
        // Pages beyond the enum count or the array length are left untouched.
        for (int i = 0; i < Mathf.Min(pageCount, sortedPages.Length); i++) {
            NGUITools.SetActive(sortedPages[i], (int)page == i);
        }
		
        currentPage = page;
    }

    public enum EPages {
        PageEpisodes,
        PageConsommables
    }
}
