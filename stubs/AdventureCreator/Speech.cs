// Stand-in for Adventure Creator: a speech line shown for its duration, and conversations that run the chosen option's list.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public partial class Dialog : MonoBehaviour
	{
		public bool isMessageAlive;
		public bool isBackground;
		protected Char speakerChar;
		protected string speakerName = "";
		protected string displayText = "";
		protected float endTime;

		partial void OnLineStarted();
		partial void OnLineEnded();

		// Shows the line; it stays for a time that grows with its length. Returns that time.
		public float StartDialog(Char speaker, string text, bool background)
		{
			speakerChar = speaker;
			speakerName = speaker != null ? speaker.speechLabel : "";
			displayText = text ?? "";
			isBackground = background;
			SpeechManager speech = KickStarter.speechManager;
			float duration = Mathf.Max(speech.minimumDisplayTime, displayText.Length * speech.screenTimeFactor);
			endTime = Time.time + duration;
			isMessageAlive = true;
			if (speaker != null)
			{
				speaker.isTalking = true;
			}
			OnLineStarted();
			return duration;
		}

		public string GetSpeaker()
		{
			return speakerName;
		}

		public void KillDialog(bool forceBackground)
		{
			if (!isMessageAlive || (isBackground && !forceBackground))
			{
				return;
			}
			isMessageAlive = false;
			if (speakerChar != null)
			{
				speakerChar.isTalking = false;
			}
			OnLineEnded();
		}

		void Update()
		{
			if (isMessageAlive && !KickStarter.speechManager.displayForever && Time.time >= endTime)
			{
				KillDialog(true);
			}
		}
	}

	[System.Serializable]
	public class ButtonDialog
	{
		public string label = "";
		public DialogueOption dialogueOption;
		public ActionListAsset assetFile;
	}

	public class DialogueOption : ActionList
	{
	}

	public partial class Conversation : MonoBehaviour
	{
		public InteractionSource interactionSource = InteractionSource.InScene;
		public List<ButtonDialog> options = new List<ButtonDialog>();

		partial void OnOpened();
		partial void OnClosed();

		// Opens the conversation: its options wait for a choice.
		public void Interact()
		{
			KickStarter.playerInput.activeConversation = this;
			OnOpened();
		}

		public void TurnOff()
		{
			if (KickStarter.playerInput.activeConversation == this)
			{
				KickStarter.playerInput.activeConversation = null;
			}
			OnClosed();
		}

		// Runs the list of the option in that slot.
		public void RunOption(int slot)
		{
			ButtonDialog chosen = slot >= 0 && slot < options.Count ? options[slot] : null;
			TurnOff();
			if (chosen == null)
			{
				return;
			}
			if (interactionSource == InteractionSource.AssetFile)
			{
				AdvGame.RunActionListAsset(chosen.assetFile);
			}
			else if (chosen.dialogueOption != null)
			{
				chosen.dialogueOption.Interact();
			}
		}
	}
}
