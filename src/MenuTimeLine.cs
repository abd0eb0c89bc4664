/*
 * Runs a timeline menu of vignettes that can be browsed or played as a slideshow with voice clips
 * and subtitles. CacheWidgetsDependencies loads two atlases, finds the labels, icons and buttons,
 * and builds one UIVignette per grid child. OnEnable then prepares audio, lock states, horizontal
 * pad navigation and tab notifications. Every selection change goes through the selection setter
 * into OnSelectionChanged, which swaps the clip, texts and centering and marks the previous
 * vignette seen. The state setter dispatches STOP, PAUSE and PLAY to their handlers, and Update
 * advances the selection while playing.
 */
using System;
using System.Collections.Generic;
using Galnovo;
using UnityEngine;

public class MenuTimeLine : MenuBehaviour
{
	/// <summary>
	/// Seconds a vignette stays selected in PLAY before Update may advance, even if its clip ends
	/// sooner.
	/// </summary>
	private const float MINIMUM_DISPLAY_TIME = 4f;
	/// <summary>
	/// Seconds over which the pause icon fades from opaque to clear after play starts.
	/// </summary>
	private const float PAUSE_FADE_TIME = 1f;
	/// <summary>
	/// -1 means nothing is selected; validSelection and the indexer both treat it as out of range.
	/// </summary>
	private int m_selection = -1;
	private UILabel m_selectionText;
	private UILabel m_subTitles;
	private UISprite m_iconPlay;
	private UISprite m_iconPause;
	private UIButton m_reconstitutionButton;
	private UIButton m_achievementButton;
	private GameObject m_grid;
	private List<UIVignette> m_vignettes;
	private MenuAtlas m_secondAtlas = new MenuAtlas();
	private UIScrollBar m_scrollBar;
	private AudioSource m_audioSrc;
	private MenuTimeLine.STATE m_state;
	/// <summary>
	/// Reset to 0 on every selection change, and capped at MINIMUM_DISPLAY_TIME by Update.
	/// </summary>
	private float m_displayTime;
	private float m_pauseFadeTime;
	private UICenterOnChild centerOnChild;
	public GameObject m_scrollView;
	private SpringPanel m_springPanel;
	public NavigationInput navigationInputH;
	public List<GameObject> navigationButtonsH;
	public int selectedHButton;
	public List<GameObject> tabsNotifications;

	public Color playColor = new Color(1f, 0f, 0f, 1f);
	public Color pauseColor = new Color(1f, 0f, 0f, 1f);

	private enum STATE
	{
		STOP,
		PAUSE,
		PLAY
	}

	/// <summary>
	/// Pad navigation callback. A click toggles play, the button's Item_N name sets the selection,
	/// and OnSelectionChanged is then called with the previous and new navigation indices whether
	/// or not the selection changed.
	/// </summary>
	public void OnButtonH(AnimationOrTween.Trigger trigger, GameObject button)
	{
		int prevSelection = this.selectedHButton;
		int selectedButton = this.navigationInputH.GetSelectedButton();
		UISprite[] componentsInChildren = button.gameObject.GetComponentsInChildren<UISprite>();
		if (trigger == AnimationOrTween.Trigger.OnClick)
		{
			this.OnButtonPlay();
		}
		this.OnSelectVignette(button.gameObject);
		this.selectedHButton = this.navigationInputH.GetSelectedButton();
		this.OnSelectionChanged(prevSelection, this.selectedHButton);
	}

	private void GetSpringPanel()
	{
		if (this.m_scrollView != null)
		{
			this.m_springPanel = this.m_scrollView.GetComponent<SpringPanel>();
		}
	}

	/// <summary>
	/// Roots are listed in vignette order, so navigation index i matches vignette i. The result is
	/// null until CacheVignettes has built the list.
	/// </summary>
	private List<GameObject> CopyTimelineRoots()
	{
		if (this.m_vignettes == null)
		{
			return null;
		}
		List<GameObject> list = new List<GameObject>();
		foreach (UIVignette current in this.m_vignettes)
		{
			list.Add(current.root);
		}
		return list;
	}

	/// <summary>
	/// The state is applied first, so the new audio source is halted and the icons match the state.
	/// The reconstitution and achievement buttons show only when menuWhereToGo is nonzero.
	/// Navigation is initialised with highlighting off and switched on afterwards, and then the
	/// last horizontal index is restored as the selection.
	/// </summary>
	private void OnEnable()
	{
		this.CreateAudioSrc();
		this.OnStateChanged();
		this.RefreshUnlockVignettes();
		if (this.m_reconstitutionButton)
		{
			NGUITools.SetActive(m_reconstitutionButton.gameObject, Singleton<ABCGameConfigurator>.Instance.menuWhereToGo != 0);
		}
		if (this.m_achievementButton)
		{
			NGUITools.SetActive(m_achievementButton.gameObject, Singleton<ABCGameConfigurator>.Instance.menuWhereToGo != 0);
		}
		this.navigationInputH = new NavigationInput();
		this.navigationButtonsH = this.CopyTimelineRoots();
		this.navigationInputH.highlightButtonOnNavigation = false;
		this.navigationInputH.Init(this.navigationButtonsH, false, 34);
		this.navigationInputH.highlightButtonOnNavigation = true;
		this.navigationInputH.@delegate = new NavigationInput.OnButton(this.OnButtonH);
		if (this.navigationButtonsH != null && this.selectedHButton < this.navigationButtonsH.Count)
		{
			this.OnSelectVignette(this.navigationButtonsH[this.selectedHButton]);
			this.navigationInputH.SetSelectedButton(this.selectedHButton, true);
			this.selection = this.selectedHButton;
		}
		this.DisplayNotifications();
	}

	/// <summary>
	/// Entering STOP halts the audio and rewinds the selection to the first vignette.
	/// </summary>
	private void OnDisable()
	{
		this.Stop();
	}

	/// <summary>
	/// An empty filename makes each MenuAtlas destroy its atlas copy.
	/// </summary>
	private void OnDestroy()
	{
		this.atlas.filename = string.Empty;
		this.m_secondAtlas.filename = string.Empty;
	}

	/// <summary>
	/// Reuses an AudioSource on this object or adds one. Autoplay and looping are turned off on
	/// every call.
	/// </summary>
	private void CreateAudioSrc()
	{
		if (this.m_audioSrc == null)
		{
			this.m_audioSrc = base.gameObject.GetComponent<AudioSource>();
			if (this.m_audioSrc == null)
			{
				this.m_audioSrc = base.gameObject.AddComponent<AudioSource>();
			}
		}
		if (this.m_audioSrc != null)
		{
			this.m_audioSrc.playOnAwake = false;
			this.m_audioSrc.loop = false;
		}
	}

	private bool validSelection
	{
		get
		{
			return this.m_vignettes != null && this.m_selection >= 0 && this.m_selection < this.m_vignettes.Count;
		}
	}

	/// <summary>
	/// Returns null outside the list, so callers that check for null can pass -1 or a stale index.
	/// </summary>
	private UIVignette this[int index]
	{
		get
		{
			return (this.m_vignettes != null && index >= 0 && index < this.m_vignettes.Count) ? this.m_vignettes[index] : null;
		}
	}

	/// <summary>
	/// Clearing m_selection first makes the setter fire even when sel equals the current value.
	/// </summary>
	private void InitSelection(int sel)
	{
		this.m_selection = -1;
		this.selection = sel;
	}

	/// <summary>
	/// The setter notifies only on a real change, so assigning the same index does nothing.
	/// </summary>
	private int selection
	{
		get
		{
			return this.m_selection;
		}
		set
		{
			if (this.m_selection != value)
			{
				int prevSelection = this.m_selection;
				this.m_selection = value;
				this.OnSelectionChanged(prevSelection, this.m_selection);
			}
		}
	}

	private MenuTimeLine.STATE state
	{
		get
		{
			return this.m_state;
		}
		set
		{
			if (this.m_state != value)
			{
				this.m_state = value;
				this.OnStateChanged();
			}
		}
	}

	/// <summary>
	/// Stops and clears the clip. An unlocked vignette then gets its French clip when the voice
	/// language maps to French, and its English clip otherwise. The counter shows m_selection
	/// one-based, so index 2 of 20 vignettes reads 3/20. The clip plays only in PLAY. When
	/// centering is enabled, the grid springs to the new vignette. The vignette being left is
	/// marked seen in the profile and its New badge is hidden, then the tab badges are refreshed.
	/// </summary>
	private void OnSelectionChanged(int from, int to)
	{
		UIVignette vignette = this[to];
		if (this.m_audioSrc != null)
		{
			this.m_audioSrc.Stop();
			while (this.m_audioSrc.isPlaying)
			{
			}
			this.m_audioSrc.clip = null;
			if (vignette != null && vignette.appearance == UIVignette.APP.UNLOCKED)
			{
				AudioClip clip = null;
				SoundLang.Langage language = (SoundLang.Langage)ABCOptions.Get().abcOptions.audioLang;
				string voice = Lang.CodeToVoice(Lang.IntToVoiceCode((int)language));
				if (voice == "French")
				{
					clip = vignette.frenchClip;
				}
				else
				{
					clip = vignette.engClip;
				}
				this.m_audioSrc.clip = clip;
			}
		}
		this.m_displayTime = 0f;
		if (this.m_subTitles != null)
		{
			this.m_subTitles.text = ((vignette != null) ? vignette.subTitle : string.Empty);
		}
		if (this.m_selectionText != null)
		{
			this.m_selectionText.text = ((vignette != null) ? (this.m_selection + 1).ToString() + "/" + this.m_vignettes.Count : string.Empty);
		}
		if (this.m_audioSrc != null && this.state == MenuTimeLine.STATE.PLAY && this.m_audioSrc.clip != null)
		{
			this.m_audioSrc.Play();
		}
		if ((bool)this.centerOnChild && this.centerOnChild.enabled)
		{
			this.centerOnChild.CenterOn(vignette.root.transform);
		}
		// update seen vignettes
		if (Profils.current != null && Profils.current.datas.vignettes.Contains(from))
		{
			Profils.current.datas.VignetteSeen(from);
			m_vignettes[from].notificationNew.SetActive(false);
		}
		DisplayNotifications();
	}

	/// <summary>
	/// Searches forward from the current selection for the next unlocked vignette, skipping locked
	/// ones. Example: from 3, with 4 and 5 locked and 6 unlocked, it selects 6. Returns false when
	/// there are fewer than two vignettes, nothing is selected, the last one is selected, or no
	/// later vignette is unlocked.
	/// </summary>
	private bool SelectNextUnlockedVignette()
	{
		int count = (this.m_vignettes != null) ? this.m_vignettes.Count : 0;
		int lastIndex = (count > 0) ? (count - 1) : 0;
		if (lastIndex <= 0)
		{
			return false;
		}
		if (this.m_selection < 0)
		{
			return false;
		}
		if (this.m_selection >= lastIndex)
		{
			return false;
		}
		for (int i = this.m_selection + 1; i < count; i++)
		{
			if (this.m_vignettes[i].appearance == UIVignette.APP.UNLOCKED)
			{
				this.selection = i;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves exactly one step forward whatever the lock state. With 20 vignettes and index 19
	/// selected it returns false, so Update stops.
	/// </summary>
	private bool SelectNextVignette()
	{
		int count = (this.m_vignettes != null) ? this.m_vignettes.Count : 0;
		int lastIndex = (count > 0) ? (count - 1) : 0;
		if (lastIndex <= 0)
		{
			return false;
		}
		if (this.m_selection < 0)
		{
			return false;
		}
		if (this.m_selection >= lastIndex)
		{
			return false;
		}
		int i = this.m_selection + 1;
		while (i < count)
		{
			this.selection = i;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The play icon shows in every state except PLAY; the pause icon and subtitles show only in
	/// PLAY.
	/// </summary>
	private void OnStateChanged()
	{
		if (this.m_iconPlay != null)
		{
			this.m_iconPlay.gameObject.SetActive(this.state != MenuTimeLine.STATE.PLAY);
		}
		if (this.m_iconPause != null)
		{
			this.m_iconPause.gameObject.SetActive(this.state == MenuTimeLine.STATE.PLAY);
		}
		if (this.m_subTitles != null)
		{
			this.m_subTitles.gameObject.SetActive(this.state == MenuTimeLine.STATE.PLAY);
		}
		switch (this.state)
		{
		case MenuTimeLine.STATE.STOP:
			this.OnStop();
			break;
		case MenuTimeLine.STATE.PAUSE:
			this.OnPause();
			break;
		case MenuTimeLine.STATE.PLAY:
			this.OnPlay();
			break;
		}
	}

	private void Stop()
	{
		this.state = MenuTimeLine.STATE.STOP;
	}

	private void Pause()
	{
		this.state = MenuTimeLine.STATE.PAUSE;
	}

	private void Play()
	{
		this.state = MenuTimeLine.STATE.PLAY;
	}

	/// <summary>
	/// Skipped when there is no valid selection. Otherwise the rewind to index 0 goes through the
	/// setter and loads the first vignette's clip.
	/// </summary>
	private void OnStop()
	{
		if (!this.validSelection)
		{
			return;
		}
		if (this.m_audioSrc != null)
		{
			this.m_audioSrc.Stop();
		}
        this.selection = 0;
    }

	/// <summary>
	/// Pausing keeps the clip position, so a later Play resumes from there.
	/// </summary>
	private void OnPause()
	{
		if (!this.validSelection)
		{
			return;
		}
		if (this.m_audioSrc != null)
		{
			this.m_audioSrc.Pause();
		}
	}

	/// <summary>
	/// Restarting the fade timer brings the pause icon back to full opacity before it fades.
	/// </summary>
	private void OnPlay()
	{
		if (!this.validSelection)
		{
			return;
		}
		if (this.m_audioSrc != null)
		{
			this.m_audioSrc.Play();
		}
		this.m_pauseFadeTime = PAUSE_FADE_TIME;
	}

	/// <summary>
	/// Also true when there is no audio source, so a vignette without sound advances on time alone.
	/// </summary>
	private bool SoundFinished()
	{
		return (!(this.m_audioSrc) || !this.m_audioSrc.isPlaying);
	}

	/// <summary>
	/// Widgets are looked up by name only while still unset; the icon colours are reapplied on
	/// every call.
	/// </summary>
	private void CachePausePlayIcons()
	{
		if (this.m_iconPlay == null)
		{
			this.m_iconPlay = WidgetUtility.GetWidget<UISprite>(base.gameObject, "IconPlay");
		}
		if (this.m_iconPause == null)
		{
			this.m_iconPause = WidgetUtility.GetWidget<UISprite>(base.gameObject, "IconPause");
		}
		if (this.m_iconPlay != null)
		{
			this.m_iconPlay.color = this.playColor;
		}
		if (this.m_iconPause != null)
		{
			this.m_iconPause.color = this.pauseColor;
		}
		if(this.m_reconstitutionButton == null)
		{
			this.m_reconstitutionButton = WidgetUtility.GetWidget<UIButton>(gameObject, "Button_Reconstitution");
		}
		if (this.m_achievementButton == null)
		{
			this.m_achievementButton = WidgetUtility.GetWidget<UIButton>(gameObject, "Button_Trophee");
		}
	}

	/// <summary>
	/// The grid and its centering component are cached once, and onCenter feeds spring-centering
	/// back into OnSelectVignette. The vignette list is also built once: grid children are cloned
	/// up to the configured vignette count, and each child becomes a UIVignette paired with the
	/// config entry at the same index.
	/// </summary>
	private void CacheVignettes()
	{
		if (this.m_grid == null)
		{
			this.m_grid = WidgetUtility.GetWidget(base.gameObject, "Grid");
			if (this.m_grid)
			{
				this.centerOnChild = this.m_grid.GetComponent<UICenterOnChild>();
				if (this.centerOnChild)
				{
					this.centerOnChild.onCenter = OnSelectVignette;
				}
			}
		}
		if (this.m_vignettes == null)
		{
			this.m_vignettes = new List<UIVignette>();
			Vignettes vignettes = Config<Vignettes>.Instance;
			int count = (vignettes != null) ? vignettes.list.Count : 0;
			List<GameObject> widgetChilds = WidgetUtility.GetWidgetChilds(this.m_grid, null, null);
			WidgetUtility.CreateMissingInstances(ref widgetChilds, count);
			for (int i = 0; i < widgetChilds.Count; i++)
			{
				UISprite sprite = widgetChilds[i].GetComponentInChildren<UISprite>();
				Vignette data = (vignettes != null) ? vignettes.list[i] : null;
				// The first 16 vignettes draw from the first atlas and the rest from the second;
				// MenuAtlas converts implicitly to its UIAtlas.
				UIAtlas atlas = (i >= 16) ? this.m_secondAtlas : this.atlas;
				UIVignette uiVignette = new UIVignette(sprite, data, atlas);
				// The third UISprite in the child, counting inactive ones, is the New badge. It
				// starts hidden until RefreshUnlockVignettes shows it.
				UISprite[] componentsInChildren = widgetChilds[i].GetComponentsInChildren<UISprite>(true);
				uiVignette.notificationNew = componentsInChildren[2].gameObject;
				uiVignette.notificationNew.SetActive(false);
				this.m_vignettes.Add(uiVignette);
			}
		}
		this.RefreshUnlockVignettes();
	}

	/// <summary>
	/// Without a profile, every vignette is locked. An unlocked vignette that has not been seen
	/// gets its New badge shown, though this pass never hides a badge. If nothing is unlocked, the
	/// play icon is hidden.
	/// </summary>
	public void RefreshUnlockVignettes()
	{
		bool noneUnlocked = true;
		if (this.m_vignettes != null)
		{
			Profil current = Profils.current;
			for (int i = 0; i < this.m_vignettes.Count; i++)
			{
				bool locked = current == null || !current.datas.VignetteUnlocked(i);
				if (!locked)
				{
					noneUnlocked = false;
					if (current.datas.IsUnseenVignette(i))
					{
						this.m_vignettes[i].notificationNew.SetActive(true);
					}
				}
				this.m_vignettes[i].appearance = ((!locked) ? UIVignette.APP.UNLOCKED : UIVignette.APP.LOCKED);
			}
		}
		if (noneUnlocked && m_iconPlay)
		{
            NGUITools.SetActive(m_iconPlay.gameObject, false);
        }
	}

	/// <summary>
	/// Atlas names are set on every call, but MenuAtlas reloads only when a name changes. Vignettes
	/// are built last because they need both atlases loaded.
	/// </summary>
	public override void CacheWidgetsDependencies()
	{
		this.atlas.filename = "GUI_timeline";
		this.m_secondAtlas.filename = "GUI_timeline02";
		if (this.m_selectionText == null)
		{
			this.m_selectionText = WidgetUtility.GetWidget<UILabel>(base.gameObject, "Available_Content");
		}
		if (this.m_subTitles == null)
		{
			this.m_subTitles = WidgetUtility.GetWidget<UILabel>(base.gameObject, "Subtitles");
		}
		if (this.m_scrollBar == null)
		{
			this.m_scrollBar = WidgetUtility.GetWidget<UIScrollBar>(base.gameObject, "Scroll Bar");
		}
		this.CachePausePlayIcons();
		this.CacheVignettes();
	}

	/// <summary>
	/// A locked selection first jumps to the next unlocked vignette. Then PLAY becomes PAUSE, and
	/// STOP or PAUSE becomes PLAY.
	/// </summary>
	public void OnButtonPlay()
	{
		Profil current = Profils.current;
		if (current != null && !current.datas.VignetteUnlocked(this.selection))
		{
			this.SelectNextUnlockedVignette();
		}
		if (this.state != MenuTimeLine.STATE.PLAY)
		{
			this.Play();
		}
		else if (this.state != MenuTimeLine.STATE.STOP)
		{
			this.Pause();
		}
	}

	/// <summary>
	/// Parses a name of the form Item_N, the pattern CreateMissingInstances continues, into the
	/// zero-based index N-1: Item_7 selects 6 and Item_0 selects 0. Other names are ignored, and a
	/// non-numeric suffix makes Convert.ToInt32 throw.
	/// </summary>
	public void OnSelectVignette(UnityEngine.Object obj)
	{
		GameObject gameObject = (obj is GameObject) ? (obj as GameObject) : null;
		string itemName = (gameObject != null) ? gameObject.name : null;
		if (!string.IsNullOrEmpty(itemName) && itemName.StartsWith("Item_"))
		{
			itemName = itemName.Replace("Item_", string.Empty);
			int number = Convert.ToInt32(itemName);
			this.selection = ((number > 0) ? (number - 1) : 0);
		}
	}

	/// <summary>
	/// Counts the timer down by the frame time, clamped at 0, and uses the remaining fraction as
	/// the alpha: 0.4 s left gives alpha 0.4.
	/// </summary>
	private void UpdatePauseFade()
	{
		if (this.m_pauseFadeTime <= 0f)
		{
			return;
		}
		if (this.m_iconPause == null)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		this.m_pauseFadeTime = ((this.m_pauseFadeTime > deltaTime) ? (this.m_pauseFadeTime - deltaTime) : 0f);
		Color color = this.pauseColor;
		color.a = this.m_pauseFadeTime / PAUSE_FADE_TIME;
		this.m_iconPause.color = color;
	}

	/// <summary>
	/// Refreshes only the selected vignette's texts, then rewrites the subtitle label from it.
	/// </summary>
	public override void UpdateLocalizations()
	{
		UIVignette vignette = (!this.validSelection) ? null : this[this.m_selection];
		if (vignette != null)
		{
			vignette.UpdateLocalizations();
		}
		if (this.m_subTitles != null)
		{
			this.m_subTitles.text = ((vignette != null) ? vignette.subTitle : string.Empty);
		}
	}

	/// <summary>
	/// In PLAY, a missing vignette stops playback. An unlocked vignette advances once its clip has
	/// ended and at least 4 s have passed, so a 2.5 s clip stays 4 s and a 6 s clip stays about 6
	/// s. A locked vignette advances after 1 s. Running past the last vignette stops playback,
	/// which rewinds to the first. Pad navigation is polled only once a SpringPanel is found on the
	/// scroll view.
	/// </summary>
	private void Update()
	{
		if (this.state == MenuTimeLine.STATE.PLAY)
		{
			UIVignette vignette = this[this.m_selection];
			if (vignette == null)
			{
				this.Stop();
				return;
			}
			if (this.m_displayTime < MINIMUM_DISPLAY_TIME)
			{
				this.m_displayTime += Time.deltaTime;
			}
			bool soundFinished = this.SoundFinished();
			if ((soundFinished && this.m_displayTime >= MINIMUM_DISPLAY_TIME) || (vignette.appearance != UIVignette.APP.UNLOCKED && this.m_displayTime >= 1f))
			{
				if (!this.SelectNextVignette())
				{
					this.Stop();
				}
			}
		}
		if (AC.StateHandler.PadInput)
		{
			if (this.m_springPanel == null)
			{
				this.GetSpringPanel();
			}
			if (this.m_springPanel != null)
			{
				this.navigationInputH.Update();
			}
		}
	}

	/// <summary>
	/// Maps the left button to ResetTimeLine.
	/// </summary>
	private void GetInputs()
	{
		if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonLeft))
		{
			this.ResetTimeLine();
		}
	}

	/// <summary>
	/// Repositions the grid and sets navigation to index 0. It then notifies a change to 0 directly
	/// rather than through the setter, so it runs even when 0 is already selected. The spring
	/// strength is raised to 30 while OnSelectionChanged centers the grid, and set back to 8
	/// afterwards.
	/// </summary>
	public void ResetTimeLine()
	{
		if(m_grid)
		{
			UIGrid grid = m_grid.GetComponent<UIGrid>();
			if(grid)
				grid.Reposition();
		}
		selectedHButton = 0;
		if (this.navigationInputH != null)
		{
			this.navigationInputH.SetInitialValue(0);
		}

		if(centerOnChild)
			centerOnChild.springStrength = 30f;
		OnSelectionChanged(m_selection, 0);
		if (centerOnChild)
			centerOnChild.springStrength = 8f;
	}

	public void SetSelection(int selectionIndex)
	{
	}

	/// <summary>
	/// Needs at least three entries in tabsNotifications: the vignette, reconstitution and
	/// achievement badges, in that order.
	/// </summary>
	private void DisplayNotifications()
	{
		tabsNotifications[0].SetActive(IsNewVignetteUnlocked());
		tabsNotifications[1].SetActive(IsNewReconstitutionUnlocked());
		tabsNotifications[2].SetActive(IsNewAchievementUnlocked());
	}

	/// <summary>
	/// True whenever the profile's vignettes list has any entry; OnSelectionChanged marks entries
	/// seen through VignetteSeen.
	/// </summary>
	private bool IsNewVignetteUnlocked()
	{
		if (Profils.current != null)
		{
			return Profils.current.datas.vignettes.list.Count != 0;
		}
		return false;
	}

	/// <summary>
	/// The same rule applied to the achievements list.
	/// </summary>
	private bool IsNewAchievementUnlocked()
	{
		if (Profils.current != null)
		{
			return Profils.current.datas.achievements.list.Count != 0;
		}
		return false;
	}

	/// <summary>
	/// Checks reconstitution indices 0 to 2 only.
	/// </summary>
	private bool IsNewReconstitutionUnlocked()
	{
		if (Profils.current == null)
			return false;
		if (Profils.current.datas.IsUnseenReconstitution(0))
			return true;
		if (Profils.current.datas.IsUnseenReconstitution(1))
			return true;
		if (Profils.current.datas.IsUnseenReconstitution(2))
			return true;
		return false;
	}
}
