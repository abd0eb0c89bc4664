/*
 * A speech action that plays a line by localization key through the game's own Dialog and drives
 * the speaker's Animator alongside it. Run first waits while the help menu is open. On its first
 * pass it starts the speech and the talk animations. On later passes it fades head layer 2,
 * handles split lines, the wait offset and the end time, and stops the animations when it ends.
 * StartSpeech looks up the key, shows one line at a time when the speech manager splits lines, and
 * returns how long to wait. The static lastSpeaker is shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

/**
 * <summary>
 * Action du speech graphique
 * </summary>
 */ 
[System.Serializable]
public class ActionCustomSpeech : ActionSpeech
{
	//---------------------------------------------------------------------------------------------
	#region InternalClasses

	public static class DbgTxt
	{
		[System.Flags]
		public enum TXT
		{
			NONE = 0,
			BOLD = (1<<0),
			ITALIC = (1<<1)
		}

		/// <summary>
		/// Wraps the object's text in rich-text tags, opening bold, italic, size and color in that
		/// order and closing them in reverse so they nest. For example, Fmt(5, BOLD, 12, "red")
		/// wraps 5 in bold, then size 12, then red. A null object gives an empty string, and a size
		/// of -1 or an empty color leaves that tag out.
		/// </summary>
		public static string Fmt (System.Object obj, DbgTxt.TXT options, int size, string color)
		{
			string result = string.Empty;

			if (obj == null) return result;

			if ((options & TXT.BOLD) != 0) result += "<b>";
			if ((options & TXT.ITALIC) != 0) result += "<i>";

			if (size != -1) result += "<size=" + size + ">";
			if (!string.IsNullOrEmpty(color)) result += "<color=" + color + ">";

			result += obj.ToString();

			if (!string.IsNullOrEmpty(color)) result += "</color>";
			if (size != -1) result += "</size>";

			if ((options & TXT.ITALIC) != 0) result += "</i>";
			if ((options & TXT.BOLD) != 0) result += "</b>";

			return result;
		}
	}
	#endregion


	//------------------------------------------------------------------------
	#region PrivateVariables

    [SerializeField]
	private string			speakerName;

	[SerializeField]
	private bool			endsDialogue;

    [SerializeField]
    private bool            bIsImportant;   

	/// <summary>
	/// Set by Run for keys that mark off-dialogue text, then passed to StartDialog.
	/// </summary>
	private bool            off_dialog = false;

	private float currentTime = 0.0f;
	private float initialValue;
	private float initialTime = 0.0f;


    [System.NonSerialized]
	private static GameObject m_lastSpeaker = null;

	/// <summary>
	/// Assigning a different object calls CharLookAt.UpdatePointsOfInterest; assigning the same
	/// object again does nothing.
	/// </summary>
	public static GameObject lastSpeaker {
		set {
			if (m_lastSpeaker != value)
			{
				m_lastSpeaker = value;
				CharLookAt.UpdatePointsOfInterest();
			}
		}
		get {
			return m_lastSpeaker;
		}
	}

    /// <summary>
    /// Objects handed to the speaker's CharLookAt as points of interest by
    /// AddAudienceToPointsOfInterest(true).
    /// </summary>
    [SerializeField]
    private List<GameObject> speakerAudience = new List<GameObject>();

	public float time = 0.5f;
    /// <summary>
    /// -1 means there is no head weight target. PlayAnimations sets it from the animation info, and
    /// Run fades layer 2 only while it is not -1.
    /// </summary>
    private float layerWeightHead = -1f;

    [SerializeField]
    private bool bDisableLookAt = false;

    /// <summary>
    /// Starts true so the first Run waits for the help menu to close; once the menu is seen closed,
    /// the check is skipped from then on.
    /// </summary>
    private bool bTutoDisplayed = true;

    #endregion


    //------------------------------------------------------------------------
    #region Constructors

    public ActionCustomSpeech()
	{
		this.isDisplayed = true;
		title = "Dialogue: Play speech by Key";
		lineID = -1;
	}

    #endregion

    //------------------------------------------------------------------------
    #region Methods

    override public void AssignValues(List<ActionParameter> parameters)
	{
		base.AssignValues(parameters);
		
		// Keeps speakerName in step with the speaker's speech label; StartSpeech later looks it up
		// as a localization key for the displayed name.
		if (speaker && speakerName != speaker.speechLabel)
		{
			speakerName = speaker.speechLabel;
		}

		AssignValues();
    }


    override public void AssignValues()
    {
        // Fills in only missing references, so Run can call this on every pass. With no speech
        // manager it stops before looking up the dialog and the state handler.
        if (speechManager == null)
        {
            speechManager = AdvGame.GetReferences().speechManager;
        }
        if (speechManager == null)
        {
            Debug.Log("No Speech Manager present");
            return;
        }

        if (dialog == null)
        {
            dialog = GameObject.FindWithTag(Tags.gameEngine).GetComponent<Dialog>();
        }
        if (stateHandler == null)
        {
            stateHandler = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<StateHandler>();
        }
    }

	private void PlayAnimations (bool play) {
		
		// Starting a line makes this speaker the shared lastSpeaker, while stopping a line that
		// ends the dialogue resets the CharLookAt instances; both are skipped when look-at is
		// disabled.
		if (!bDisableLookAt) {
			if (play) {
				lastSpeaker = (speaker != null) ? speaker.gameObject : null;
			} else if (endsDialogue) {
				CharLookAt.ResetInstances();
			}
		}

		Animator animator = (speaker != null) ? speaker.animator : null;

		if (animator == null) {
			Debug.Log(string.Format ("<color=red><b>CUSTOM SPEECH:</b> no speaker specified for <color=white>{0} (instance ID = {1})</color></color>", name, GetInstanceID()));
			return;
		}

		DialogsAnims Dlgs = Config<DialogsAnims>.Instance;
		// Animation info is keyed by the speech key; when no entry is found, the else branch only
		// logs and the Animator is left unchanged.
		AnimInfo anims = (Dlgs) ? Dlgs.infos [messageText] : null;

		if (anims != null) {
			{
				string idleFloatName = "Float_Idle";
				float got = animator.GetFloat(idleFloatName);
				string idleFloatLog = string.Format ("<color= white> current {0} = {1}</color>", idleFloatName, got);

				layerWeightHead = anims.m_layerWeightHead;
				// The current layer 2 weight becomes the starting point of the head fade in Run.
				// Layers 0 and 1 are forced to full weight, and when stopping, layer 2 jumps
				// straight to its target.
				initialValue = animator.GetLayerWeight(2);
				animator.SetLayerWeight (0, 1f);
				animator.SetLayerWeight (1, 1f);
				if (!play) {
				    animator.SetLayerWeight(2, layerWeightHead);
				}

				// give back to idle
				if (play && !anims.m_ignoreIdleParam) 
				{
					// A temporary object carrying DelayedSetFloat receives the animator, the idle
					// float name and the idle value, and is destroyed two seconds later.
					GameObject delayedFloat = new GameObject("DelayedSetFloat", new System.Type[]{typeof(DelayedSetFloat)});
					DelayedSetFloat comp = delayedFloat.GetComponent<DelayedSetFloat>();
					if (comp != null)
					{
						comp.m_animator = animator;
						comp.m_floatIdle = idleFloatName;
						comp.m_floatIdleParam = anims.m_idleParam;
                        GameObject.Destroy(delayedFloat, 2.0f);
					}
				}

				// The key and trigger parameters are both set as bools: true while speaking and
				// false when stopping.
				animator.SetBool (anims.m_key, play);
				animator.SetBool (anims.m_trigger, play);

				Debug.Log (string.Format ("<color=#EE80C8><b>{0} CUSTOM SPEECH:</b> <color=white>{1}</color>: SetBool( {2} = {3} ), SetBool( {4} = {5} ), SetLayerHeadWeight( {6} )</color>" + idleFloatLog, play ? "PLAY" : "STOP", animator.ToString(), anims.m_key, play, anims.m_trigger, play, layerWeightHead));
			}
		} else {
			Debug.Log (string.Format ("<color=red><b>CUSTOM SPEECH:</b> <color=white>{0}</color>: anims infos <color=white>not found</color> for <color=white>{1}</color></color>", animator.ToString(), messageText));
			return;
		}
		
	}


    ///-------------------------------------------------------------------------------------------------
    /** <summary>
     * Add or remove the audience form the point of interest of this NPC.
     * 
     * audience = every body but the speaker. </summary>
     * 
     * <param name="look"> If enabled, the NPC will pay attention to the members of the audience </param>
     **/
    private void AddAudienceToPointsOfInterest (bool look)
    {
		// Passing false sets the points of interest to null; the shared audience list itself is
		// left as it is.
		CharLookAt cLookAt = (speaker != null) ? speaker.charLookAt : null ;

		if (cLookAt != null) 
        {
			cLookAt.pointsOfInterest = look ? speakerAudience : null;
		}
    }
    

    /**
     * <summary>
     * Main method of the action. Ends the dialogue manually or automatically</summary>
     **/
    override public float Run()
    {
        // While the help menu is shown, the action stays running and polls every 0.2 s.
        if (bTutoDisplayed)
        {
            if (Galnovo.Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.HELP.Val()))
            {
                isRunning = true;
                return 0.2f;
            }
            else
            {
                isRunning = false;
                bTutoDisplayed = false;
            }
        }

        AssignValues();

        if (dialog && stateHandler)
        {
            if (!isRunning)
            {
                // First pass: reset the stop and split state and record the real-time start for
                // the head-weight fade.
                stopAction = false;
                isRunning = true; 
                splitDelay = false;
                splitNumber = 0;
                this.initialTime = Time.realtimeSinceStartup;

                this.layerWeightHead = -1f;
                string s = messageText.ToLower();
                // Keys containing _off_, _txt_, _obs_ or _syn_, in any letter case, turn off
                // look-at and mark the line as ending the dialogue and as off-dialogue.
                if (s.Contains("_off_") || s.Contains("_txt_") || s.Contains("_obs_") || s.Contains("_syn_"))
                {
                    bDisableLookAt = true;
                    endsDialogue = true;
                    off_dialog = true;
                }
                // StartSpeech returns the wait length, so endTime is when the line may end on time
                // alone. PlayAnimations runs after it and sets layerWeightHead for the fade.
                endTime = Time.time + StartSpeech();
                PlayAnimations(true);

                // A background line leaves the speech and animations playing and lets the action
                // list continue at once.
                if (isBackground)
                {
                    isRunning = false;
                    return 0f;
                }
                return (defaultPauseTime);
            }

            if (this.layerWeightHead != -1f)
            {
                currentTime = Time.realtimeSinceStartup - this.initialTime;
                // Example: with time 0.5, 0.25 s after the start the weight is 0.5, halfway from
                // the saved layer 2 weight to layerWeightHead; from 0.5 s on the weight holds at
                // the target.
                float weight = Mathf.Clamp(currentTime / time, 0.0f, 1.0f);
                float newValue = Mathf.Lerp(this.initialValue, this.layerWeightHead, weight);
                Animator animator = (speaker != null) ? speaker.animator : null;
                animator.SetLayerWeight(2, newValue);
            }

            // stopAction is set further down when a wait offset is pending, so this pass ends the
            // action once that offset has passed.
            if (stopAction)
            {
                isRunning = false;
                PlayAnimations(false);
                return 0f;
            }

            // Once the shown message is gone and the black stripes have faded, either the next
            // split line starts or the action ends.
            if (!dialog.isMessageAlive && dialog.blackStripesFaded)
            {
                // split message in multiple lines
                if (speechManager.separateLines && !splitDelay)
                {
                    // splitNumber counts the lines already shown. For a three-line text it becomes
                    // 1, then 2, each time pausing for separateLinePause before the else branch
                    // starts the next line; at 3 no line is left, so execution falls through to
                    // the end handling.
                    splitNumber++;

                    string[] textLine = LocalizationManager.GetTranslationByKey(messageText).Split('\n');
                    if (textLine.Length > splitNumber)
                    {
                        splitDelay = true;
                        return speechManager.separateLinePause;
                    }
                }
                else if (speechManager.separateLines)
                {
                    splitDelay = false;
                    endTime = Time.time + StartSpeech();
                    return (defaultPauseTime);
                }

                // offset ?
                if (waitTimeOffset <= 0f)
                {
                    isRunning = false;
                    PlayAnimations(false);
                    return 0f;
                }
                else
                {
                    stopAction = true;
                    return waitTimeOffset;
                }
            }

            // With displayForever or split lines, only the message-gone branch above can end the
            // action; otherwise it also ends once endTime has passed and the stripes have faded.
            if (speechManager.displayForever)
            {
                return (defaultPauseTime);
            }
            else if (speechManager.separateLines)
            {
                return (defaultPauseTime);
            }
            else if (Time.time < endTime)
            {
                return (defaultPauseTime);
            }
            else if (dialog.blackStripesFaded)
            {
                isRunning = false;
                PlayAnimations(false);
                return 0f;
            }
            return (defaultPauseTime);
        }
        else
        {
            Galnovo.Log.Warning("Missing dialog or state handler reference, cannot localizate text: " + messageText);
            return base.Run();
        }
    }


    override public void Skip()
    {
        // Important lines cannot be skipped.
        if (bIsImportant)
        {
            return;
        }

        // The animations are stopped only if the speaker has an animation engine after the reset
        // attempt.
        dialog.KillDialog(true);

        if (speaker)
        {
            speaker.isTalking = false;

            if (speaker.animEngine == null)
            {
                speaker.ResetAnimationEngine();
            }
            
            if (speaker.animEngine != null)
            {
                speaker.animEngine.ActionSpeechSkip(this);
				PlayAnimations (false);
            }
        }
    }

    /**
     * <summary>
     * Replace by a custom speech manager
     * </summary>
     */
    override protected float StartSpeech()
    {
        // ici vient s'implémenter la multilanguage
        string translationText = LocalizationManager.GetTranslationByKey(messageText);

        bool multiline = false;
        bool lastline = false;
        // Only the line at splitNumber is shown. lastline marks the final line of a multi-line
        // text, and only that line adds waitTimeOffset; a single-line text is not multiline and
        // takes the normal path.
        if (speechManager.separateLines)
        {
            string[] textLine = translationText.Split('\n');
            translationText = textLine[splitNumber];

            if (textLine.Length > 1)
            {
				multiline = true;
                if (textLine.Length == splitNumber + 1)
                {
                    lastline = true;
                }
			}
        }


        // An empty translation starts nothing and returns 0.
        if (translationText != string.Empty)
        {

            // Any dialog still showing is killed before the new line starts.
            dialog.KillDialog(true);      
            float clipLength = dialog.StartDialog(speaker, translationText, messageText, null, isBackground, LocalizationManager.GetTranslationByKey(speakerName), bIsImportant, endsDialogue, off_dialog);

			if (speaker) {
				if (speaker.animEngine == null)
				{
					speaker.ResetAnimationEngine();
				}

				if (speaker.animEngine != null)
				{
					speaker.animEngine.ActionSpeechRun(this);
				}
			}
            
            if (lastline)
            {
                return clipLength + waitTimeOffset;
            }

            if (multiline)
            {
                return clipLength;
            }

            // A foreground line that is not split waits its clip length plus the offset; a
            // background one returns 0.
            if (!isBackground)
			{
                return clipLength + waitTimeOffset;
			}
        }

        return 0.0f;        
    }

    #endregion
}
