using UnityEngine;

/// <summary>
/// Class comprenant les infos d'un Achievement and son objet UI permettant son affichage.
/// </summary>
public class UIAchievement
{
	private GameObject m_root;
	private UILabel m_desc;
	// Variables pour l'accès aux descriptions localisées.
	private UILabel m_descriptionField;
	private UIABCLocalize m_descriptionLocalization;

	private UISprite m_icon;
	private UIButton m_button;
	private UIABCLocalize m_nameLocalization;

	private int m_achv = -1;
	private string m_descriptionKey;

	public static bool isMoving = false;
	public static int iMovingToId = 0;

	private MenuAchievements m_menu;

	public GameObject newAchievementNotification;

	/// <summary>
	/// Constructeur.
	/// </summary>
	/// <param name="root">Le root GameObject de l'achievement dans la hiérarchie.</param>
	/// <param name="descriptionField">Le controleur qui permet d'afficher la description des achievements déjà obtenus.</param>
	/// <param name="menu">Le menu qui contient les achievements.</param>
	public UIAchievement(GameObject root, UILabel descriptionField, MenuAchievements menu)
	{
		m_root = root;
		m_menu = menu;

		m_desc = WidgetUtility.GetWidget<UILabel>(m_root, "Label");
		m_icon = WidgetUtility.GetWidget<UISprite>(m_root, "Icone");
		m_button = WidgetUtility.GetWidget<UIButton>(m_root, null);
		m_nameLocalization = WidgetUtility.GetWidget<UIABCLocalize>(m_root, null);

		m_descriptionField = descriptionField;
		if (null != descriptionField) m_descriptionLocalization = descriptionField.GetComponent<UIABCLocalize>();

		UpdateFromAchievement();

		if (null != m_button)
			m_button.onClick.Add(new EventDelegate(OnTrophySelected));
	}

	/// <summary>
	/// Accès au root de l'objet UI.
	/// </summary>
	public GameObject root
	{
		get { return m_root; }
	}

	/// <summary>
	/// Accès au controleur du textte.
	/// </summary>
	public UILabel desc
	{
		get { return m_desc; }
	}

	/// <summary>
	/// Accès au controleur de l'icone.
	/// </summary>
	public UISprite icon
	{
		get { return m_icon; }
	}

	/// <summary>
	/// Accès au controleur du bouton.
	/// </summary>
	public UIButton button
	{
		get { return m_button; }
	}


	/// <summary>
	/// Accès a la clef du nom du trophée.
	/// </summary>
	public string nameKey
	{
		get { return m_nameLocalization.key; }
	}


	/// <summary>
	/// Accès a la clef de description du trophée.
	/// </summary>
	public string descriptionKey
	{
		get { return m_descriptionKey; }
	}


	/// <summary>
	/// Accès a l'Achiev.
	/// </summary>
	public int achv
	{
		get{ return m_achv; }
		set
		{
			if (m_achv != value)
			{
				m_achv = value;
				UpdateFromAchievement();
			}
		}
	}

	/// <summary>
	/// Mis à jour du composant avec les nouvelles information sur l'achievement.
	/// </summary>
	public void UpdateFromAchievement()
	{
		Achievements achievements = Config<Achievements>.Instance;
		int count = null != achievements ? achievements.count : 0;
		AchievementDesc desc = m_achv >= 0 && m_achv < count ? achievements.list[m_achv] : null;
		Profil curProfil = Profils.current;
		bool unlocked = curProfil != null ? curProfil.datas.AchievementUnlocked(m_achv) : false;

		if (null != m_icon)
		{
			m_icon.spriteName = unlocked ? string.Format("trophy_{0:D2}", m_achv + 1) : "trophy_unknown";
		}

		icon.color = unlocked ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0.3f);

		if (desc != null)
		{
			m_descriptionKey = desc.description.key;

			if (null != m_nameLocalization)
			{
				m_nameLocalization.key = desc.desc.key;
			}
		}
	}

	/// <summary>
	/// Méthode appelées lorsqu'un click sur le bouton est effectués. Permet de montrer la description de l'achievement.
	/// </summary>
	public void OnTrophySelected()
	{
		UIAchievement.isMoving = true;
		UIAchievement.iMovingToId = achv;
		SetupDescription();
	}

	/// <summary>
	/// Met à jour la description.
	/// </summary>
	public void SetupDescription()
	{
		Profil curProfil = Profils.current;
		bool unlocked = curProfil != null ? curProfil.datas.AchievementUnlocked(m_achv) : false;

		if (unlocked)
		{
			if (null != m_descriptionLocalization)
			{
				m_descriptionLocalization.key = m_descriptionKey;
			}

			if (null != m_descriptionField)
			{
				m_descriptionField.text = LocalizationManager.GetTranslationByKey(m_descriptionKey);
			}

			m_menu.EnableFacebookButton(true, this);
		}
		else
		{
			if (null != m_descriptionLocalization)
			{
				m_descriptionLocalization.key = string.Empty;
			}

			if (null != m_descriptionField)
			{
				m_descriptionField.text = string.Empty;
			}

			m_menu.EnableFacebookButton(false, null);
		}
	}

	/// <summary>
	/// Methode appelée lorsqu'une collision a lieu avec un coillecteurd e trophée.
	/// </summary>
	public void OnTrophyCollide()
	{
		if (UIAchievement.isMoving)
		{
			// On stop le mouvement.
			if (iMovingToId == achv)
			{
				UIAchievement.isMoving = false;
			}
		}
		else
		{
			SetupDescription();
		}
	}
}
