/*
 * A character sheet screen that lists the profile's unlocked characters and shows one at a time.
 * The previous and next buttons, the scroll wheel and the vertical pad axes cycle through them. On
 * enable it caches its widgets, sets the title, rebuilds the list and selects the character last
 * viewed. On disable it writes the current character back into the profile. Setting selection
 * wraps the index, and on a change OnCharacterSelection fills the CharSheetDesc widgets, showing
 * location, age and each fact only when the profile marks it unveiled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharactersSheet : GameUI
{
	[SerializeField] private UILabel m_title;
	[SerializeField] private CharSheetDesc m_charDesc;
	
	[SerializeField]private UIButton m_butPrv;
	[SerializeField]private UIButton m_butNxt;

	/// <summary>
	/// Filled by the profile's GetCharacters through a ref argument.
	/// </summary>
	[SerializeField] private List<CharacterDesc> m_characters;

	/// <summary>
	/// -1 means nothing is selected. The setter only ever stores values from 0 to count-1.
	/// </summary>
	[SerializeField] private int m_selection = -1;
	public 	int selection
	{
		get
		{
			return m_selection;
		}
		set
		{
			// With a null or empty list the setter returns early, so m_selection keeps its old
			// value and no refresh happens.
			int count = (m_characters != null ? m_characters.Count : 0);

			if( count == 0 )
				return;

			// Wraps in both directions. With count 5, a value of -1 gives -1 % 5 = -1, then +5 =
			// 4, and a value of 5 gives 0. So previous from the first character goes to the last
			// one.
			value %= count;
			value = (value < 0 ? value + count : value);
			if(m_selection != value)
			{
				m_selection = value;
				OnCharacterSelection();
			}
		}
	}

	private UIAtlas atlas
	{
		get
		{
			CharactersConfig instance = Config<CharactersConfig>.Instance;
			return instance != null ? instance.atlas : null;
		}
	}

	private void 		CacheWidgetsDependencies()
	{
		if( this.m_title == null )
			this.m_title = WidgetUtility.GetWidget<UILabel>( base.gameObject, "Title");

		if( this.m_charDesc == null )
			this.m_charDesc = new CharSheetDesc( this.gameObject );

		if( this.m_butPrv == null )
			this.m_butPrv = WidgetUtility.GetWidget<UIButton>( base.gameObject, "Button_Previous");
		
		if( this.m_butNxt == null )
			this.m_butNxt = WidgetUtility.GetWidget<UIButton>( base.gameObject, "Button_Next");
	}

	private void UpdateLocalizations()
	{
		/// Update Localisations
		if( this.m_title != null)
			this.m_title.text = new Loc( "MENU_CHARACTERSHEET_TITLE" );
	}

	private void BuildCharactersList()
	{
		// Clearing keeps the same list instance, which GetCharacters then receives by ref.
		if( m_characters != null)
			m_characters.Clear();

		/// Get all Characters related
		Profil profil = Profils.current;
		if( profil != null)
			profil.datas.GetCharacters( ref m_characters, ProfilDatas.GET_CHARS_OPT.UNLOCKED, new CHAR_STATUS[]{ CHAR_STATUS.UNKNOWN, CHAR_STATUS.VICTIM, CHAR_STATUS.WITNESS, CHAR_STATUS.SUSPECT });
	}

	/// By default the max first character is the last that user to have seen in the game
	public void InitCharacterSelection( int character )
	{
		// Resetting to -1 makes the setter below see a change even when the index matches the old
		// selection, which forces the widgets to refresh.
		m_selection = -1;
		
		int index = 0;
		// The buttons are hidden here for 0 or 1 characters because OnCharacterSelection, which
		// also sets them, does not run when the list is empty.
		if( this.m_characters.Count <= 1 )
		{
			if( this.m_butPrv != null )
				this.m_butPrv.gameObject.SetActive((((m_characters != null) && (m_characters.Count > 1))));
			
			if( this.m_butNxt != null )
				this.m_butNxt.gameObject.SetActive((((m_characters != null) && (m_characters.Count > 1))));
		}
		

		// Falls back to index 0 when the id is not in the list. For example, ids [3, 7, 9] with
		// character 7 give index 1.
		for( int i = 0; i < m_characters.Count; i++ )
		{
			if( (int)m_characters[i].character == character )
			{
				index = i;
				break;
			}
		}
		
		this.selection = index;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		CacheWidgetsDependencies();
		UpdateLocalizations();
		BuildCharactersList();
		
		// 0 is the id used when there is no profile. If 0 is not in the list, the search falls
		// back to the first entry.
		int lastCharacterSeenInGame = 0;
		
		if( Profils.current != null)
		{
			Profil profil = Profils.current;
			lastCharacterSeenInGame = profil.datas.lastCharacter;
		}
		
		InitCharacterSelection( lastCharacterSeenInGame );
	}

	protected override void OnDisable()
	{
		// Save current character characters sheet
		if( Profils.current != null && selection != -1)
		{
			Profil profil = Profils.current;
			profil.datas.lastCharacter = (int)m_characters[selection].character;
		}
		
		base.OnDisable();
	}

	private void OnCharacterSelection()
	{	
		if( m_charDesc == null)
			return;

		Profil profil = Profils.current;
		List<CharacterDesc> chars = m_characters;
		// After the setter, m_selection is in range, so desc is normally the selected entry. The
		// else branch below blanks the widgets.
		CharacterDesc desc = m_selection < chars.Count ? chars[ m_selection ] : null;

		/// Setup buttons state
		if( this.m_butPrv != null )
			this.m_butPrv.gameObject.SetActive((((m_characters != null) && (m_characters.Count > 1))));
		
		if( this.m_butNxt != null )
			this.m_butNxt.gameObject.SetActive((((m_characters != null) && (m_characters.Count > 1))));
		
		if( desc != null )
		{
			Profil unlockProfils = Profils.current;
			// The last argument is the info index. Facts pass their fact number there, and
			// location and age pass 0.
			bool bLocation       = unlockProfils != null ? unlockProfils.datas.characterInfoUnveiled( desc.character, CHARACTER_INFO.LOCATION, 0 ) : false;
			bool bAge            = unlockProfils != null ? unlockProfils.datas.characterInfoUnveiled( desc.character, CHARACTER_INFO.AGE, 0 )	: false;

			m_charDesc.picture.enabled   = true;
			m_charDesc.picture.atlas     = this.atlas;
			m_charDesc.picture.spriteName= desc.picture;
			// The status is read from the profile's per-character array, indexed by the
			// character's numeric id rather than its position in the list.
			m_charDesc.status.text       = profil != null ? (string)CharacterDesc.GetStatusLoc (profil.datas.characterStatus[((int)desc.character)] ) : string.Empty;
			m_charDesc.name.text		 = (string)desc.name;
			m_charDesc.location.text     = bLocation ? (string)desc.location : string.Empty;
			m_charDesc.age.text          = bAge      ? (string)desc.age      : string.Empty;
			m_charDesc.desc.text         = string.Empty;
			
			if( desc.nbFacts > 0 )
			{
				for( int i = 0; i < desc.nbFacts; i++ )
				{
					bool bFacts = unlockProfils != null ? unlockProfils.datas.characterInfoUnveiled( desc.character, CHARACTER_INFO.FACT, i )	: false;
					if( bFacts )
					{
						// Each unveiled fact adds a line beginning with a newline and " - ", so
						// the text starts with a newline, and hidden facts leave no empty line.
						m_charDesc.desc.text += "\n - " + (string)desc.facts[i];	// append only if fact has been unveiled	
					}
				}
			}
		}
		else
		{
			m_charDesc.picture.spriteName = null;
			m_charDesc.status.text        = string.Empty;
			m_charDesc.name.text          = string.Empty;
			m_charDesc.location.text      = string.Empty;
			m_charDesc.age.text           = string.Empty;
			m_charDesc.desc.text          = string.Empty;
		}
	}

	public void OnButtonPrv()
	{
		this.selection--;
	}

	public void OnButtonNxt()
	{
		this.selection++;
	}
	
	#region Unity API
	/// <summary>
	/// Latches after one step, so a held stick or d-pad moves one character per push. It clears
	/// once both axes read 0 under keyboard or controller input.
	/// </summary>
	private bool axisInUse = false;
	
	void Update()
	{
		if(AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController && !PadAxis())
		{
			axisInUse = false;
		}

		// GetButton is true on every frame Cancel is held, not just the first one.
		if( Input.GetButton("Cancel") || (((QASettings.platformType == PLATFORM_TYPE.COMPUTER) && Input.GetMouseButtonUp( 1 )) || InputMatching.GetButtonUp( InputMatching.InputKey.ButtonRight ) ) )
		{
			if( ABC_InGame_GameMode.CanInteract() )
			{
				Pop( false );
			}
		}

		// Downward input goes to the next character and upward input to the previous one. The
		// scroll wheel ignores axisInUse, so each wheel tick steps once.
		if( (Input.GetAxis( "Mouse ScrollWheel" ) < 0)
			|| (Input.GetAxisRaw( InputMatching.GetMatching( InputMatching.InputKey.AxisLeftVertical ) ) == -1
			    && !axisInUse) || (Input.GetAxisRaw (InputMatching.GetMatching (InputMatching.InputKey.AxisDPadV)) == -1 && !axisInUse) )
		{
			this.OnButtonNxt();
			axisInUse = true;
		}
		else if( (Input.GetAxis( "Mouse ScrollWheel" ) > 0)
			|| (Input.GetAxisRaw( InputMatching.GetMatching( InputMatching.InputKey.AxisLeftVertical ) ) == 1
			    && !axisInUse) || (Input.GetAxisRaw (InputMatching.GetMatching (InputMatching.InputKey.AxisDPadV)) == 1 && !axisInUse) )
		{
			this.OnButtonPrv();
			axisInUse = true;
		}
	}
	
	private bool PadAxis()
	{
		// True while either vertical axis is off centre.
		return Input.GetAxisRaw( InputMatching.GetMatching( InputMatching.InputKey.AxisLeftVertical ) ) != 0 
							|| Input.GetAxisRaw( InputMatching.GetMatching( InputMatching.InputKey.AxisDPadV ) ) != 0;
	}
	#endregion // Unity API
}
