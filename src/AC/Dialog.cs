using UnityEngine;

namespace AC
{
	public partial class Dialog
	{
		// Lines of the game: a translated text shown as a subtitle, with the speaker's translated name (none for a voice off).
		public float StartDialog(Char speaker, string text, string key, AudioClip voice, bool background, string speaker_name, bool important, bool endsDialogue, bool offDialog)
		{
			float duration = StartDialog(speaker, text, background);
			if (voice != null)
			{
				duration = Mathf.Max(duration, voice.length);
				endTime = Time.time + duration;
			}
			speakerName = offDialog || speaker_name == null ? "" : speaker_name;
			SubtitlesUI subtitles = Subtitles();
			if (subtitles != null)
			{
				subtitles.ShowSubtitle(displayText);
			}
			return duration;
		}

		// False while the cutscene stripes are still moving in or out.
		public bool blackStripesFaded
		{
			get
			{
				CutsceneUI stripes = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<CutsceneUI>(UIGameDesc.Menu.CUTSCENE.Val());
				GameObject target = stripes != null && stripes.animationTween != null ? stripes.animationTween.tweenTarget : null;
				if (target != null)
				{
					foreach (UITweener tween in target.GetComponentsInChildren<UITweener>())
					{
						if (tween.enabled)
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		SubtitlesUI Subtitles()
		{
			return Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<SubtitlesUI>(UIGameDesc.Menu.SUBTITLES.Val());
		}

		partial void OnLineEnded()
		{
			SubtitlesUI subtitles = Subtitles();
			if (subtitles != null && subtitles.gameObject.activeInHierarchy)
			{
				subtitles.HideSubtitle();
			}
		}
	}
}
