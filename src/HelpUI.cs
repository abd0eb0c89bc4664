/*
 * A paged help screen with two modes. HELP shows the previous and next buttons and a page counter.
 * TUTO, set by SetupTuto, hides them, jumps to one page and calls a callback once on close. Each
 * page's text is built from its localization keys, skipping keys tagged for another platform. Page
 * is clamped to the valid range, and changing it rebuilds the counter, the content and the button
 * states. Submit, Cancel, right-click or the pad's right button close the screen. In HELP mode the
 * scroll wheel turns pages, and with pad input a NavigationInput drives the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HelpUI : GameUI
{
	private enum Config
	{
		HELP,
		TUTO,
	}
	public delegate void OnTutoClosed();

	[SerializeField]private UILabel		m_title;
	[SerializeField]private UILabel		m_pagesCount;
	[SerializeField]private UILabel		m_content;
	/// <summary>
	/// Not serialized. Setup sets it, and each enable starts in HELP.
	/// </summary>
	[NonSerialized] private HelpUI.Config 	mConfig;
	
	[SerializeField]private UIButton		m_prev;
	[SerializeField]private UIButton		m_next;

	/// <summary>
	/// -1 makes the first assignment of 0 count as a change, so OnPageChanged runs.
	/// </summary>
	private int 	m_page = -1;
	private bool	alreadyBack;
	private OnTutoClosed	m_onTutoClosed;
	private NavigationInput	navigationInputV;

	public void OnButtonV(  AnimationOrTween.Trigger trigger, GameObject button)
	{
		if(trigger == AnimationOrTween.Trigger.OnHoverTrue)
		{
			// A hover coming from pad navigation is turned into a click, so moving onto a button
			// turns the page at once.
			UICamera.Notify( button, "OnClick", true );			
		}
	}

	private void 		CacheWidgetsDependencies()
	{
		if( this.m_title == null )
			this.m_title = WidgetUtility.GetWidget<UILabel>( base.gameObject, "Title" );
	
		if( this.m_pagesCount == null )
			this.m_pagesCount = WidgetUtility.GetWidget<UILabel>( base.gameObject, "PagesCount" );
	
		if( this.m_content == null )
			this.m_content = WidgetUtility.GetWidget<UILabel>( base.gameObject, "Description" );
	}
	
	/// <summary>
	/// A null content string is left untouched. Each accepted particle adds a newline before its
	/// text, so the result starts with a newline.
	/// </summary>
	private void 			AppendPageContent(ref string content, Loc particle)
	{
		if( content == null)
			return;
		
		bool bIsPlatform;
		RuntimePlatform hostPlatform;
		bool bInIOS_Block;
		bool bInPC_Block;
		bool bInPS4_Block;
		bool bInXBOX_Block;

		/// retrieve host configuration
		hostPlatform = Application.platform;
		
		/// retrieve block separator
		bIsPlatform  = particle.key.IndexOf( "_ios_", StringComparison.OrdinalIgnoreCase ) >= 0;
		bInIOS_Block = bIsPlatform;
		
		bIsPlatform = particle.key.IndexOf( "_pc_", StringComparison.OrdinalIgnoreCase ) >= 0;
		bInPC_Block = bIsPlatform;
		
		bIsPlatform  = particle.key.IndexOf( "_ps4_", StringComparison.OrdinalIgnoreCase ) >= 0;
		bInPS4_Block = bIsPlatform;
		
		bIsPlatform  = particle.key.IndexOf( "_xbox_", StringComparison.OrdinalIgnoreCase ) >= 0;
		bInXBOX_Block = bIsPlatform;
		
		if( bInIOS_Block )
		{
			// Keys tagged "_ios_" are also accepted on Android and WP8.
			if( hostPlatform != RuntimePlatform.IPhonePlayer && hostPlatform != RuntimePlatform.Android && hostPlatform != RuntimePlatform.WP8Player)
			{
				/// not a valid platform
				return;
			}
		}
		
		if( bInPC_Block )
		{
			// Keys tagged "_pc_" need a desktop or WSA platform and are rejected while pad input
			// is active.
			if( (hostPlatform != RuntimePlatform.WindowsPlayer && 
			     hostPlatform != RuntimePlatform.WindowsEditor &&
			     hostPlatform != RuntimePlatform.OSXEditor &&
			     hostPlatform != RuntimePlatform.OSXPlayer &&
			     hostPlatform != RuntimePlatform.LinuxPlayer &&
			     hostPlatform != RuntimePlatform.WSAPlayerX86 &&
			     hostPlatform != RuntimePlatform.WSAPlayerX64 &&
			     hostPlatform != RuntimePlatform.WSAPlayerARM) || AC.StateHandler.PadInput)
			{
				/// not a valid platform
				return;
			}
		}

		if( bInPS4_Block )
		{
			if( hostPlatform != RuntimePlatform.PS4 )
			{
				return; /// not a valid platform
			}
		}

		if( bInXBOX_Block )
		{
			// Keys tagged "_xbox_" need pad input, either on Xbox One or on the listed desktop
			// platforms.
			if ((hostPlatform != RuntimePlatform.XboxOne &&
			 	hostPlatform != RuntimePlatform.WindowsPlayer &&
			 	hostPlatform != RuntimePlatform.WindowsEditor &&
			 	hostPlatform != RuntimePlatform.LinuxPlayer &&
			 	hostPlatform != RuntimePlatform.OSXEditor &&
			 	hostPlatform != RuntimePlatform.OSXPlayer ) || !AC.StateHandler.PadInput )
			{
				return; /// not a valid platform
			}
		}
		
		// The text is looked up by the particle's key.
		content += '\n' + LocalizationManager.GetTranslationByKey( particle.key );
	}

	private int				GetNumPages()
	{
		int nbPages = 0;
		
		// Counts HelpPages.Ident values. Since IsValid accepts every index, this equals the number
		// of enum values.
		int nbHelpsPages = Enum.GetValues( typeof( HelpPages.Ident ) ).Length;
		
		for( int iPages = 0; iPages < nbHelpsPages; iPages++)
		{
			if( IsValid( iPages ) )
			{
				nbPages++;
			}
		}

		return nbPages;
	}
	
	private int 			lastPage
	{
		get
		{
			int numPages = GetNumPages();
			// With no pages this returns 0, which keeps the clamp range valid.
			return numPages > 0 ? numPages - 1 : 0;
		}
	}

	public int Page
	{
		get
		{
			return this.m_page;
		}
		
		set
		{
			// With 5 pages, a value of 7 becomes 4 and a value of -2 becomes 0. Only a real change
			// triggers the refresh.
			int current = Mathf.Clamp( value, 0, lastPage );
			if(this.m_page != current)
			{
				this.m_page = current;
				OnPageChanged();
			}
		}
	}

	public bool SetupTuto( HelpPages.Ident ident , OnTutoClosed onTutoClosed)
	{
		m_onTutoClosed = onTutoClosed;
		// Setup(TUTO) runs first so the navigation widgets are already hidden when the page is
		// shown.
		Setup(Config.TUTO);
		
		int index = 0;
		int nbHelpsPages = Enum.GetValues( typeof( HelpPages.Ident ) ).Length;
		for( int iPages = 0; iPages < nbHelpsPages; iPages++)
		{
			if( iPages == (int)ident)
			{
				// Returns false if clamping moved the page, and the loop returns false if the
				// ident's numeric value is not a loop index. If the page already equals iPages, no
				// refresh runs and the current content stays.
				this.Page = iPages; /// use the page as the page index not the associated Ident value 
				return this.Page == iPages;
			}
			
			if( IsValid( iPages ) )
			{
				index++;
			}
		}
		
		/// Ident not found
		return false;
	}
	
	private void 			OnPageChanged()
	{
		int numPages = GetNumPages();

		if( this.m_pagesCount != null )
		{
			// The counter is 1-based, so page index 2 of 5 shows "3/5".
			this.m_pagesCount.text = (this.Page + 1) + "/" + numPages;
		}
		
		if( this.m_content == null )
			return;

		this.m_content.text = string.Empty;

		if( numPages > 0)
		{
			int index = 0;
			HelpPage helpPage = null;

			int nbHelpsPages = Enum.GetValues( typeof( HelpPages.Ident ) ).Length;
			for( int iPages = 0; iPages < nbHelpsPages; iPages++)
			{
				if( IsValid( iPages ) )
				{
					// Picks the Page-th valid entry. Because every index is valid, this is
					// lists[Page].
					if(index == Page )
					{
						HelpPages Helps = global::Config<HelpPages>.Instance;
						HelpPages.PageList lists = (Helps != null) ? Helps.list : null;
						helpPage = index >= 0 && index < numPages ? lists[iPages] : null;
						break;
					}
					index++;
				}
			}

			List<Loc> locs = (helpPage != null) ? helpPage.locs : null;
			if( locs != null)
			{
				string content = string.Empty;
				foreach( Loc particle in locs)
				{
					AppendPageContent( ref content, particle );
				}
				m_content.text = content;
			}
		}

		// Uses non-immediate updates on a page change. OnEnable repeats the call with immediate
		// set to true.
		UpdateButtons( false );
	}

	private bool 			IsValid(int page)
	{
		return true;
	}

	private void 			UpdateButtons(bool immediate)
	{
		// Previous is enabled from the second page on, and next is enabled up to the
		// second-to-last page.
		this.SetEnabled( m_prev, (Page > 0), immediate );
		this.SetEnabled( m_next, (Page < (GetNumPages() - 1)), immediate);
	}

	private void 			Setup(Config config)
	{
		this.mConfig = config;

		// The buttons and the counter are active only in HELP mode.
		GameUI.SetActive( m_prev, (config == Config.HELP ));
		GameUI.SetActive( m_next, (config == Config.HELP) );
		GameUI.SetActive( m_pagesCount, (config == Config.HELP) );
	}


	
	#region Unity API
	private void 		Update()
	{
		if(mConfig == Config.TUTO)
		{
			if(QASettings.platformType == PLATFORM_TYPE.HANDHELD)
			{
				// On handhelds, a tap closes a tutorial. alreadyBack stops a second close after
				// the first one.
				if(Input.GetMouseButtonDown(0) && !alreadyBack)
				{
					CloseMe();				
				}
			}
		}
		
		// The && binds only to the pad-button check, so Submit, Cancel and right-click close
		// whatever the value of alreadyBack.
		bool wantsToClose = Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel") || ((QASettings.platformType == PLATFORM_TYPE.COMPUTER) && Input.GetMouseButtonUp ( 1 )) || (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRight ) && !alreadyBack);
		if(wantsToClose)
		{
			CloseMe();
		}

		if( mConfig == Config.HELP && Input.GetAxis( "Mouse ScrollWheel" ) < 0 )
		{
			this.OnButtonNxt();
		}
		else if( mConfig == Config.HELP && Input.GetAxis( "Mouse ScrollWheel" ) > 0 )
		{
			this.OnButtonPrv();
		}

		if( AC.StateHandler.PadInput)
		{
			// Navigation is polled only while pad input is active.
			navigationInputV.Update();
		}
	}

	protected override void 		Awake()
	{
		base.Awake();

		// Only Awake resets the page. On a later enable, if the page is already 0, setting it to 0
		// causes no refresh.
		this.m_page = -1;
	}

	protected override void 		OnEnable()
	{
		base.OnEnable();
		
		alreadyBack = false;

		CacheWidgetsDependencies();

		Setup( Config.HELP );
		// Setup(HELP) runs first so the buttons and counter are visible before page 0 is shown.
		Page = 0;
		UpdateButtons(true);
		
		/// navigationInput
		navigationInputV			= new NavigationInput();
		navigationInputV.@delegate	= new NavigationInput.OnButton( OnButtonV );
		List< GameObject > list		= new List<GameObject>();

		list.Add( this.m_prev.gameObject );
		list.Add( this.m_next.gameObject );
		navigationInputV.Init( list, false, 17 );
	}
	#endregion // Unity API

	private void 		CloseMe()
	{
		// Pops the page, then runs the tutorial callback once and clears it. alreadyBack is set
		// last.
		this.Pop( false );
		if(m_onTutoClosed != null)
		{
			m_onTutoClosed();
			m_onTutoClosed = null;
		}

		alreadyBack = true;
	}
	
	#region UI Events
	public void OnButtonBack()
	{
		CloseMe();
	}

	public void OnButtonPrv()
	{
		// At page 0, clamping keeps the value at 0, so the setter sees no change and nothing is
		// refreshed.
		this.Page = Mathf.Clamp( Page - 1, 0, lastPage );
	}
	
	public void OnButtonNxt()
	{
		this.Page = Mathf.Clamp( Page + 1, 0, lastPage );
	}
	#endregion // UI Events
}
