/*
 * Builds and shows the achievements menu. On enable it caches its widgets, making one
 * UIAchievement per grid tile and cloning the first tile until there is one per configured
 * achievement. It then numbers them by list position, repositions the grid, refreshes icons and
 * unseen markers, builds horizontal pad navigation over the tile roots, and centres the view on
 * the last unlocked achievement. Pad selection calls OnButtonH, which centres on that tile and
 * marks it seen. UIAchievement calls EnableFacebookButton back to remember which achievement can
 * be shared.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuAchievements : MenuBehaviour
{
	private UILabel m_title;

	public UILabel labelTrophyDescription;
	private List<UIAchievement> m_uiAchievements;

	private UIScrollView m_scrollView;
	private UIGrid m_grid;
	private UIPanel m_panel;

	public NavigationInput navigationInputH;
	public List<GameObject> navigationButtonsH;
	public int selectedHButton;

	public GameObject facebookButton;

	/// <summary>
	/// Looked up lazily in Update. While it is enabled, pad navigation is skipped.
	/// </summary>
	private SpringPanel springPanel;

	/// <summary>
	/// Set by EnableFacebookButton; OnButtonFacebook shares only when this is non-null.
	/// </summary>
	private UIAchievement m_curAch;

	public List<GameObject> tabsNotifications;

	#region MonoBehaviour_Methods

	void Update()
	{
		if (springPanel == null)
		{
			// Retried every frame until the component is found.
			springPanel = m_scrollView.GetComponent<SpringPanel>();
		}
		if (AC.StateHandler.PadInput && (springPanel == null || !springPanel.enabled) && navigationInputH != null)
		{
			navigationInputH.Update();
			selectedHButton = navigationInputH.GetSelectedButton();
		}
	}

	public void OnButtonH(AnimationOrTween.Trigger trigger, GameObject button)
	{
		CenterOnAchievement(navigationInputH.GetSelectedButton());
	}

	#endregion

	#region Prepare_Achievements

	/// <summary>
	/// Instantiates copies of the given tile under the same parent, with the same scale and name,
	/// and links each copy's collider back to its UIAchievement. The achv values 0, 1, … given here
	/// are overwritten later by UpdateWidgets, which numbers by list position.
	/// </summary>
	private void Clone(UIAchievement achievement, int nbClones)
	{
		if (achievement == null)
			return;

		if (achievement.root == null)
			return;

		if (nbClones <= 0)
			return;

		for (int i = 0; i < nbClones; ++i)
		{
			GameObject newItem = GameObject.Instantiate(achievement.root) as GameObject;
			newItem.transform.parent = achievement.root.transform.parent;
			newItem.transform.localScale = achievement.root.transform.localScale;
			newItem.name = achievement.root.name;
			UIAchievement newAchievement = new UIAchievement(newItem, labelTrophyDescription, this);
			newAchievement.achv = i;
			m_uiAchievements.Add(newAchievement);

			// La configuration du trophé avec les info d'affichage est effectué.
			UIAchievementCollider collider = newItem.GetComponent<UIAchievementCollider>();

			if (collider != null)
			{
				collider.m_uiAchievement = newAchievement;
			}
		}
	}

	#endregion

	#region MenuBehaviour_Methods

	public override void CacheWidgetsDependencies()
	{
		// Accès au titre du menu.
		if (m_title == null)
		{
			m_title = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Achievements");
		}

		// Si la liste des achievement UI n'est pas encore créée on créée
		// tout les objet de UIAchievements pour le cachage.
		if (m_uiAchievements == null)
		{
			m_uiAchievements = new List<UIAchievement>();

			List<GameObject> itemRoots = WidgetUtility.GetWidgetChilds(gameObject, "Grid", "Item_1");
			int tileCount = itemRoots.Count;
			int achievementCount = Config<Achievements>.Instance.count;
			// For example, 5 tiles and 12 achievements give 7 clones. If there are at least as
			// many tiles as achievements, the result is 0.
			int repeatedCount = achievementCount > tileCount ? achievementCount - tileCount : 0;

			for (int i = 0; i < tileCount; ++i)
			{
				UIAchievement newAchievement = new UIAchievement(itemRoots[i], labelTrophyDescription, this);
				m_uiAchievements.Add(newAchievement);

				// La configuration du trophé avec les info d'affichage est effectué.
				UIAchievementCollider collider = itemRoots[i].GetComponent<UIAchievementCollider>();

				if (collider != null)
				{
					collider.m_uiAchievement = newAchievement;
				}
			}

			// Cloning needs at least one existing tile as its template.
			if (tileCount > 0)
			{
				Clone(m_uiAchievements[0], repeatedCount);
			}

			// On nettoie le texte temporaire d'édition.
			if (labelTrophyDescription)
			{
				labelTrophyDescription.text = string.Empty;
			}
		}

		if (m_scrollView == null)
		{
			m_scrollView = WidgetUtility.GetWidget<UIScrollView>(gameObject, "ScrollView");
		}

		if (m_grid == null && m_scrollView != null)
		{
			m_grid = WidgetUtility.GetWidget<UIGrid>(m_scrollView.gameObject, "Grid");
		}

		if (m_panel == null && m_scrollView != null)
		{
			m_panel = m_scrollView.gameObject.GetComponent<UIPanel>();
		}
	}

	/// <summary>
	/// Makes each entry's list position its achievement index. With 5 tiles plus 7 clones, the
	/// clones numbered 0–6 become 5–11. The setter refreshes only entries whose index changed.
	/// </summary>
	private void UpdateWidgets()
	{
		for (int i = 0; i < m_uiAchievements.Count; ++i)
		{
			m_uiAchievements[i].achv = i;
		}
	}

	private void UpdateAchievements()
	{
		for (int i = 0; i < m_uiAchievements.Count; ++i)
		{
			m_uiAchievements[i].UpdateFromAchievement();

			// The marker is found only once: it is the second UISprite under the tile root,
			// inactive ones included.
			if (m_uiAchievements[i].newAchievementNotification == null)
			{
				// sets notification sprite for UIAchievement
				UISprite[] childsSprite = m_uiAchievements[i].root.GetComponentsInChildren<UISprite>(true);

				if(childsSprite.Length >= 2 && childsSprite[1] != null)
				{
					m_uiAchievements[i].newAchievementNotification = childsSprite[1].gameObject;
				}
			}

			// The marker is shown only for achievements the current profile has not yet seen.
			if(Profils.current != null) m_uiAchievements[i].newAchievementNotification.SetActive(Profils.current.datas.IsUnseenAchievements(i));
		}
	}

	public override void UpdateLocalizations()
	{
		if (m_uiAchievements != null)
		{

		}
	}

	#endregion

	/// <summary>
	/// Center affichage sur le dernier trophée débloqué.
	/// </summary>
	private void CenterOnLastUnlocked()
	{
		// Récupération du dernier trophée débloqué.
		int unlockedIndex = 0;
		Profil datas = Profils.current;

		if (datas != null)
		{
			if (datas.datas.achievements.count > 0)
			{
				// The last entry in the profile's achievement list is taken as the most recent. An
				// index beyond the tiles falls back to 0. Without a profile, nothing is centred.
				unlockedIndex = datas.datas.achievements.list[datas.datas.achievements.list.Count - 1];

				if (unlockedIndex >= m_uiAchievements.Count)
				{
					unlockedIndex = 0;
				}
			}

			// The content moves opposite the tile's position and then shifts right by one cell
			// width minus half the first icon's width. For example, a tile at x 600 with cellWidth
			// 200 and icon width 100 gives pos.x = -600 + 200 - 50 = -450.
			Vector3 pos = -m_uiAchievements[unlockedIndex].button.transform.localPosition;
			pos.x += m_grid.cellWidth - (float)m_uiAchievements[0].icon.localSize.x / 2;

			m_scrollView.transform.localPosition = pos;

			// Clipping positions are relative to the panel.
			m_panel.clipOffset = -new Vector2(pos.x, pos.y);

			m_scrollView.UpdateScrollbars(false);

			m_uiAchievements[unlockedIndex].SetupDescription();

			// Keeps the pad selection in step with the centred tile.
			navigationInputH.SetSelectedButton(unlockedIndex, true);
		}
	}

	private void CenterOnAchievement(int achievmentIndex)
	{
		// Indices past the last tile fall back to the first one.
		if (achievmentIndex >= m_uiAchievements.Count)
		{
			achievmentIndex = 0;
		}
		Vector3 pos = -m_uiAchievements[achievmentIndex].button.transform.localPosition;
		pos.x += m_grid.cellWidth - (float)m_uiAchievements[0].icon.localSize.x / 2;

		m_scrollView.transform.localPosition = pos;

		// Clipping positions are relative to the panel.
		m_panel.clipOffset = -new Vector2(pos.x, pos.y);

		m_scrollView.UpdateScrollbars(false);

		m_uiAchievements[achievmentIndex].SetupDescription();

		// Only unlocked achievements are marked seen and lose their marker. The tab markers are
		// then refreshed.
		if(Profils.current.datas.achievements.Contains(achievmentIndex))
		{
			Profils.current.datas.AchievementSeen(achievmentIndex);
			GameObject notif = m_uiAchievements[achievmentIndex].newAchievementNotification;
			if(notif) notif.SetActive(false);
		}

		DisplayNotifications();
	}

	void OnEnable()
	{
		CacheWidgetsDependencies();

		UpdateWidgets();

		// The grid must be laid out before centring, because centring reads the tiles' local
		// positions.
		m_grid.Reposition();

		UpdateAchievements();

		// Creation boutons pour navigation horizontale.
		navigationInputH = new NavigationInput();
		navigationButtonsH = CopyAchievementsRoots();
		navigationInputH.Init(navigationButtonsH, false, 34);
		navigationInputH.@delegate = OnButtonH;

		CenterOnLastUnlocked();

		// Pad input gets stronger momentum and a spring strength of 15; other input uses momentum
		// 35.
		if (AC.StateHandler.PadInput)
		{
			m_scrollView.momentumAmount = 100;
			SpringPanel springPanel = m_scrollView.GetComponent<SpringPanel>();
			if (null != springPanel) springPanel.strength = 15;
		}
		else
		{
            m_scrollView.momentumAmount = 35;
		}

        DisplayNotifications();

        if (facebookButton != null) facebookButton.SetActive(true);
	}

    void DisplayNotifications()
    {
        // Acts only with exactly three tab markers, in this order: vignettes, reconstitutions,
        // achievements.
        if (tabsNotifications != null && tabsNotifications.Count == 3)
        {
            if (tabsNotifications[0] != null) tabsNotifications[0].SetActive(IsNewVignetteUnlocked());
            if (tabsNotifications[1] != null) tabsNotifications[1].SetActive(IsNewReconstitutionUnlocked());
            if (tabsNotifications[2] != null) tabsNotifications[2].SetActive(IsNewAchievementUnlocked());
        }
    }

    bool IsNewVignetteUnlocked()
    {
        // True whenever the profile's vignette list has any entry.
        if (Profils.current != null)
            return (Profils.current.datas.vignettes.list.Count != 0);
        else
            return false;
    }

    bool IsNewAchievementUnlocked()
    {
        if (Profils.current != null)
            return (Profils.current.datas.achievements.list.Count != 0);
        else
            return false;
    }

    bool IsNewReconstitutionUnlocked()
    {
        // Checks reconstitution indices 0 to 2 for any that are unseen.
        for (int i = 0; i < 3; i++)
        {
            if (Profils.current != null && Profils.current.datas.IsUnseenReconstitution(i))
                return true;
        }

        return false;
    }

	/// <summary>
	/// Copi les objects GameObject des UIAchievements.
	/// </summary>
	private List<GameObject> CopyAchievementsRoots()
	{
		List<GameObject> roots = new List<GameObject>();
		foreach (UIAchievement uiAchievement in m_uiAchievements)
		{
			roots.Add(uiAchievement.root);
		}
		return roots;
	}

    public void OnButtonFacebook()
    {
		if(m_curAch != null)
		{
			ABCFacebookManager.Instance.ShareTrophy(m_curAch.nameKey, m_curAch.descriptionKey);
		}
    }

    public void EnableFacebookButton(bool enable, UIAchievement ach)
    {
		// Called from UIAchievement.SetupDescription with the selected achievement, or with null
		// when it is locked.
		m_curAch = ach;

		if(facebookButton)
			facebookButton.SetActive(enable);
    }

	public void ShowUIAchievements()
	{
		// Opens the platform's native achievements view through Unity's Social API.
		Social.ShowAchievementsUI();
	}
}
