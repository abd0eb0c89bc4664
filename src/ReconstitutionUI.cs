/*
 * Shows choice buttons, a title and subtitles for ReconstitutionState. SetChoice spawns one button
 * per option under choicesRoot and, with pad input, maps its direction to the option index. A
 * click, or the matching pad button in Update, calls OnChoice, which removes every spawned button
 * and clears the map before passing the index to the current ReconstitutionState. ShowTitle and
 * ShowSubtitle set text, play a tween, and restart a named coroutine that plays the tween back
 * after the given time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo;

public class ReconstitutionUI : GameUI
{
    public GameObject choicePrefab;
    public GameObject choicesRoot;
    public UILabel speakerText;
    public UILabel mainText;
    public UITweener titleTween;
    public UIPlayTween subtitleTween;
    public UILabel subtitleLabel;

    UIRoot mRoot;
    List<GameObject> mChoices;
    private float mTitleLength;
    /// <summary>
    /// Maps a pad direction to the index of the choice shown with it; filled by SetChoice, emptied
    /// by OnChoice.
    /// </summary>
    Dictionary<Position, int> mPositions = new Dictionary<Position, int>();

    /// <summary>
    /// Text localization
    /// </summary>
    private UIABCLocalize mLocalizeText;
   
	/// <summary>
	/// Flag values, but SetChoice compares the direction with ==, so a combined value such as Up |
	/// Left matches none of the four and shows no pad icon.
	/// </summary>
	[System.Flags]
	public enum Position
	{
		Up      = 1 << 0,
		Down    = 1 << 1,
		Left    = 1 << 2,
		Right   = 1 << 3,
	}

    protected override void Awake()
    {
        base.Awake();

        mLocalizeText = mainText.GetComponent<UIABCLocalize>();
    }

	// Use this for initialization
	void Start()
    {
        mChoices = new List<GameObject>();
        mPositions.Clear();
	}

    /// <summary>
    /// Relies on mChoices from Start and mRoot from OnEnable. A direction can belong to only one
    /// choice until OnChoice clears the map, since Dictionary.Add throws on a repeated key.
    /// </summary>
    public void SetChoice(int idx, string text, int x, int y, Position direction)
    {
        NGUITools.SetActive(choicesRoot.gameObject, true);

        GameObject choice = NGUITools.AddChild(choicesRoot, choicePrefab);
        UIButton button = choice.GetComponent<UIButton>();
        UILabel label = choice.GetComponentInChildren<UILabel>();
        UIABCLocalize localize = label.GetComponent<UIABCLocalize>();
        Transform padRoot = choice.transform.Find("Pad");
        if (padRoot)
        {
            bool padInput = AC.StateHandler.PadInput;
            padRoot.gameObject.SetActive(padInput);
            if (padInput)
            {
                // Enum.GetNames and Enum.GetValues both list members in value order, so index i
                // gives the child name and the value of the same member.
                for (int i = 0; i < System.Enum.GetValues(typeof(Position)).Length; i++)
                {
                    Transform padPos = padRoot.Find(System.Enum.GetNames(typeof(Position))[i]);
                    if (padPos)
                    {
                        Position pos = (Position)System.Enum.GetValues(typeof(Position)).GetValue(i);
                        bool state = direction == pos;
                        padPos.gameObject.SetActive(state);
                        if (state)
                            mPositions.Add(pos, idx);
                    }
                }
            }
        }

        if (label != null)
        {
            label.text = LocalizationManager.GetTranslationByKey(text);
            if (localize != null)
            {
                localize.key = text;
            }
        }
        if (button != null)
        {
            // The lambda captures idx, so each button reports its own option.
            EventDelegate clickCall = new EventDelegate(() =>
            {
                OnChoice(idx);
            });
            button.onClick.Add(clickCall);
        }

        float pixelAdjust = mRoot.pixelSizeAdjustment;
        // Coordinates are scaled by the root's pixel adjustment; x 100 and y -40 with an
        // adjustment of 1.5 become 150 and -60.
        choice.transform.localPosition = new Vector3(x * pixelAdjust, y * pixelAdjust, 0);

        mChoices.Add(choice);
    }

    public void OnChoice(int choice)
    {
        // Expects the current state to be ReconstitutionState.
        ReconstitutionState currentState = Galnovo.Singleton<GameManager>.Instance.GameMode.CurrentState as ReconstitutionState;

        NGUITools.SetActive(choicesRoot.gameObject, false);

        for (int i = 0; i < mChoices.Count; i++ )
            Destroy(mChoices[i]);

        // Cleared before ProcessChoice, so any SetChoice calls made during it start from an empty
        // list and map.
        mChoices.Clear();
        mPositions.Clear();
                
        currentState.ProcessChoice(choice);
    }

    /// <summary>
    /// Show characters internal monologue title
    /// </summary>
    /// <param name="text"></param>
    /// <param name="length"></param>
    public void ShowTitle(string text, float length)
    {
        if (mLocalizeText != null)
        {
            mLocalizeText.key = text;
        }
        
        mainText.text = LocalizationManager.GetTranslationByKey(text);
        
        mTitleLength = length;
        titleTween.PlayReverse();

        // StopCoroutine by name stops only coroutines started by name, so both calls use the
        // string. Restarting gives a new title its full length: a 3 second title shown again at 2
        // seconds hides at 5.
        StopCoroutine("TitleRoutine");
        StartCoroutine("TitleRoutine");
    }

    private float mSubtitleLength;
    IEnumerator SubtitleRoutine()
    {
        // WaitForSeconds uses scaled time, so the wait does not progress while the time scale is
        // 0.
        yield return new WaitForSeconds(mSubtitleLength);
        subtitleTween.Play(false);
    }

    public void ShowSubtitle(string text, float duration, string speaker)
    {
        if (string.IsNullOrEmpty(speaker))
        {
            speakerText.gameObject.SetActive(false);
        }
        else
        {
            speakerText.gameObject.SetActive(true);
            speakerText.text = speaker;
        }

        subtitleLabel.text = text;
        subtitleTween.Play(true);

        StopCoroutine("SubtitleRoutine");
        // Set before the restart so the new coroutine reads the new duration.
        mSubtitleLength = duration;
        StartCoroutine("SubtitleRoutine");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        mRoot = GetComponentInParent<UIRoot>();
    }

    IEnumerator TitleRoutine()
    {
        yield return new WaitForSeconds(mTitleLength);
        if (titleTween != null)
        {
            titleTween.PlayForward();
        }
    }
    
	// Update is called once per frame
	void Update()
    {
        if (AC.StateHandler.PadInput)
        {
            // Checked in the order down, left, right, up; only the first released button with a
            // mapped direction is handled in a frame.
            if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonDown) && mPositions.ContainsKey(Position.Down))
            {
                OnChoice(mPositions[Position.Down]);
            }
            else if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonLeft) && mPositions.ContainsKey(Position.Left))
            {
                OnChoice(mPositions[Position.Left]);
            }
            else if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRight) && mPositions.ContainsKey(Position.Right))
            {
                OnChoice(mPositions[Position.Right]);
            }
            else if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonUp) && mPositions.ContainsKey(Position.Up))
            {
                OnChoice(mPositions[Position.Up]);
            }
        }
	}
}
