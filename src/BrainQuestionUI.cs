/*
 * Shows the brain questions as buttons in a scroll view and opens the one the player picks. When
 * the menu is enabled it registers itself with BrainMgr, which then feeds entries through
 * AddBrainQuestion. That method reuses an existing button whose localized key matches and
 * instantiates a new one otherwise. The buttons are then sorted by GameObject name and handed to a
 * NavigationInput, which Update drives each frame. Update also turns cancel or right-click into
 * OnButton_Back. Opening a question logs an analytics event for finished or opened questions and
 * pushes a BrainState onto the in-game mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class BrainQuestionUI : GameUI
{
    public InstanciatedElementsUI Questions;

    UIScrollView mScrollView;

    private NavigationInput navInput;

    private List<BtnBrainQuestion> m_BrainQuestionsBtnList = new List<BtnBrainQuestion>();

    protected override void Awake()
    {
        base.Awake();

        // Scroll view and navigation are only set up when the Questions container is assigned.
        // OnEnable, AddBrainQuestion and Sort all go through these objects.
        if(Questions != null)
        {
            Questions.Init();
            mScrollView = Questions.m_oScrollPanel.GetComponent<UIScrollView>();
            navInput = new NavigationInput();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Brain questions menu opened
        Galnovo.Singleton<BrainMgr>.Instance.OnOpenBrainQuestionsMenu(this);

        // The list starts from the top each time the menu opens.
        mScrollView.ResetPosition();

        // Update navinput
        List<GameObject> selectables = new List<GameObject>();

        for(int i=0; i<m_BrainQuestionsBtnList.Count; i++)
        {
            selectables.Add(m_BrainQuestionsBtnList[i].gameObject);
        }

        // The navigation order comes from the button GameObject names, not from the order in which
        // AddBrainQuestion created the buttons.
        selectables.Sort((a, b) => a.name.CompareTo(b.name));

        navInput.Init(selectables, true, 17);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Identity is the Loc key, not the index. Adding the same key again refreshes that button's
    /// index and completion instead of creating a duplicate. If instantiation fails, or the new
    /// element has no BtnBrainQuestion, nothing is added to the list and the method returns.
    /// </summary>
    public void AddBrainQuestion(int index, Loc sName, bool complete)
    {
        BtnBrainQuestion btnBrainQuestion = null;

        // Was the element already created?
        int alreadyCreatedIndex = IsAlreadyAdded(sName);

        if (alreadyCreatedIndex != -1)
        {
            // Update state
            btnBrainQuestion = m_BrainQuestionsBtnList[alreadyCreatedIndex];
            btnBrainQuestion.UpdateState(index, complete);
        }
        else
        {
            // First creation
            GameObject element = Questions.InstantiateElement(null);

            if(!element)
            {
                return;
            }

            btnBrainQuestion = element.GetComponent<BtnBrainQuestion>();

            if (!btnBrainQuestion)
            {
                return;
            }

            m_BrainQuestionsBtnList.Add(btnBrainQuestion);
            btnBrainQuestion.Init(index, sName, this.gameObject, Questions.m_oScrollPanel, complete);
        }

        if(!btnBrainQuestion)
        {
            return;
        }

        // The "new" marker follows BrainMgr's state for the question index and is shown only for
        // State.New. This runs for both created and refreshed buttons.
        bool isNew = (Galnovo.Singleton<BrainMgr>.Instance.GetQuestionState(index) == BrainQuestion.State.New);
        NGUITools.SetActive(btnBrainQuestion.newQuestionSprite.gameObject, isNew);
    }

    /// <summary>
    /// Linear search by Loc key. It returns the list position of the first match, or -1, and
    /// AddBrainQuestion uses that position directly to index m_BrainQuestionsBtnList.
    /// </summary>
    private int IsAlreadyAdded (Loc sName)
    {
        for (int i = 0; i < m_BrainQuestionsBtnList.Count; i++)
        {
            if (m_BrainQuestionsBtnList[i].GetName().key == sName.key)
            {
                return i;
            }
        }
        return -1;
    }

    // ------------------------------------------------------
    // INTERACTION CALLBACKS
    // ------------------------------------------------------
    #region INTERACTION CALLBACKS

    //Click on Element
    public void OnClick(BtnElement element)
    {
        // On PC, a click that arrives while the right mouse button is being released closes the
        // menu instead of opening the question.
        if (QASettings.platformType == PLATFORM_TYPE.PC && Input.GetMouseButtonUp(1))
        {
            Pop(false);
        }
        else
        {
            OpenQuestion(element);
        }
    }

    /// <summary>
    /// The new marker is hidden as soon as the element is a question button, even when the game
    /// mode is not ABC_InGame_GameMode and nothing else happens.
    /// </summary>
    public void OpenQuestion(BtnElement element)
    {
        BtnBrainQuestion btnQuestion = element as BtnBrainQuestion;

        if (btnQuestion)
        {
            NGUITools.SetActive(btnQuestion.newQuestionSprite.gameObject, false);

            ABC_InGame_GameMode mode = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_InGame_GameMode;

            if (mode != null)
            {
                // Interaction is stopped and the current question is selected before BrainState is
                // pushed.
                Galnovo.Singleton<BrainMgr>.Instance.StopInteractionBeforeOpenningQuestion();

                Galnovo.Singleton<BrainMgr>.Instance.SetCurrentQuestion(btnQuestion.NameId);

                // The analytics label reflects the state before opening: Finished logs "Completed"
                // and Opened logs "Unfinished". Any other state, such as New, logs nothing.
                if (Galnovo.Singleton<BrainMgr>.Instance.GetQuestionState(btnQuestion.NameId) == BrainQuestion.State.Finished)
                {
                    EventHitBuilder _ev = new EventHitBuilder().SetEventCategory("HUD").SetEventAction("Brain Opened").SetEventLabel("Completed");
                    ABCEntryPoint.GoogleAnalytics.LogEvent(_ev);
                }
                if (Galnovo.Singleton<BrainMgr>.Instance.GetQuestionState(btnQuestion.NameId) == BrainQuestion.State.Opened)
                {
                    EventHitBuilder _ev = new EventHitBuilder().SetEventCategory("HUD").SetEventAction("Brain Opened").SetEventLabel("Unfinished");
                    ABCEntryPoint.GoogleAnalytics.LogEvent(_ev);
                }

                // Push keeps the current state underneath the BrainState instead of replacing it.
                mode.PrepareStateTransition(Galnovo.GameMode.StateAction.Push, typeof(BrainState), null, null, false, null);
            }
        }
    }

    public void Sort()
    {
        // The grid re-lays out its children in response to the "Reposition" message.
        Questions.Grid().SendMessage("Reposition");
    }

    /// <summary>
    /// Closes the menu, then folds the main HUD if it was left unfolded.
    /// </summary>
    public void OnButton_Back()
    {
        Pop(false);

        if (!MainHUD.instance.Folded)
        {
            MainHUD.instance.ToggleFold();
        }
    }


    #endregion

    private void Update()
    {
        // Input handling
        if (Input.GetButton("Cancel") ||
            ((QASettings.platformType == PLATFORM_TYPE.PC && Input.GetMouseButtonUp(1)) ||
            InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRight)))
        {
            // Input.GetButton is true on every frame the cancel button is held, so this check
            // repeats while it stays down, still gated by CanInteract.
            if (ABC_InGame_GameMode.CanInteract())
            {
                OnButton_Back();
            }
        }

        // navInput stays null when Questions was not assigned in Awake.
        if (navInput != null)
            navInput.Update();
    }

}
