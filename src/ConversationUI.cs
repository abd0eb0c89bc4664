/*
 * Shows the active Adventure Creator conversation's options on up to ConversationMaxQuestions
 * choice buttons and runs the one picked. A choice is picked either through the click handlers or,
 * with keyboard or controller input, through the left, up, down and right buttons mapped to slots
 * 0 to 3. Show hides the black stripes, turns off auto-solve and the bottom-right menu, fills each
 * label with the translated option text and hides unused slots. OnDisable turns auto-solve back
 * on.
 */
using UnityEngine;
using AC;

public class ConversationUI : Galnovo.UI.Page
{
	/// <summary>
	/// The prefab must fill every slot. Awake logs an error for each one that is missing and leaves
	/// its label null.
	/// </summary>
	public GameObject[] choices = new GameObject[ABCGameConfigurator.ConversationMaxQuestions];
	
	private PlayerInput mPlayerInput;
	private Conversation mActiveConversation;
	/// <summary>
	/// Parallel to choices, where each entry is the first UILabel found under that choice.
	/// </summary>
	private UILabel[] mLabels = new UILabel[ABCGameConfigurator.ConversationMaxQuestions];
	private bool bClicked;
	
	protected override void Awake ()
	{
		base.Awake();
		
		for(int i=0; i<ABCGameConfigurator.ConversationMaxQuestions; ++i)
		{
			GameObject go = choices[i];
			if ( go != null )
			{
				mLabels[i] = go.GetComponentInChildren<UILabel>();
			}
			else
			{
				Galnovo.Log.Error("Missing 'choices["+i+"]' Reference in Prefab !!!!");
			}
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Looks up the engine object by tag on each enable and logs an error if it or its
		// PlayerInput is absent.
		GameObject goAC = GameObject.FindGameObjectWithTag( Tags.gameEngine );
		if( goAC != null )
		{
			mPlayerInput = goAC.GetComponent<PlayerInput>();
			if ( mPlayerInput == null )
			{
				Galnovo.Log.Error("Could not find Adventure Creator - PlayerInput component");
			}
		}
		else
		{
			Galnovo.Log.Error("Could not find Adventure Creator - Game Engine");
		}
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();

		MainHUD.instance.ManageAutoSolveActivation( true );
	}
	
	public void Show( Conversation activeConv)
    {
		ABC_GameMode gameMode = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_GameMode;
		if(gameMode)
		{
			gameMode.ShowBlackstripes( false, false, false );

			MainHUD.instance.ManageAutoSolveActivation( false );
			NGUITools.SetActive( MainHUD.instance.bottomRightMenu, false );
		}

		mActiveConversation = activeConv;
		
		// Options beyond the slot count are not shown. With 3 options and 4 slots, slots 0 to 2
		// are filled and slot 3 is hidden.
		for(int i=0; i<ABCGameConfigurator.ConversationMaxQuestions;++i)
		{
			if( i < mActiveConversation.options.Count )
			{
				ButtonDialog bt = mActiveConversation.options[i];
				ActivateOption( choices[i] );
				mLabels[i].text = LocalizationManager.GetTranslationByKey(bt.label);
			}
			else
			{
				NGUITools.SetActive(choices[i],false);
			}
		}
		
		bClicked = false;
    }
	
	void Update()
	{
		if(AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
		{
			
			// Reads choices[0] to choices[3] directly, so the array needs at least four entries.
			if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonLeft) && choices[0].activeSelf)
			{
				RunOption(0);
			}
			else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonUp) && choices[1].activeSelf)
			{
				RunOption(1);
			}
			else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonDown) && choices[2].activeSelf)
			{
				RunOption(2);
			}
			else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight) && choices[3].activeSelf)
			{
				RunOption(3);
			}
		}
	}
	
	public void OnOption1()
	{
		RunOption(0);
	}
	
	public void OnOption2()
	{
		RunOption(1);
	}
	
	public void OnOption3()
	{
		RunOption(2);
	}
	
	public void OnOption4()
	{
		RunOption(3);
	}
	
	private void RunOption(int slot)
	{
		// bClicked lets only one option run per Show, since only Show resets it to false.
		if(mActiveConversation == null || bClicked)
			return;
		
		bClicked = true;
		
		mActiveConversation.RunOption(slot);		
	}
	
	private void ActivateOption( GameObject option )
	{
		NGUITools.SetActive( option, true );
	}
}
