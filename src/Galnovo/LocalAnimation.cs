using UnityEngine;

namespace Galnovo
{
	/*
	 * Plays a clip on its own object's legacy Animation (the Animation's default clip when none is
	 * set).
	 */
	public class LocalAnimation : MonoBehaviour
	{
		public AnimationClip clip;

		public void Play(PlayMode mode)
		{
			Animation anim = GetComponent<Animation>();
			if (anim == null)
				return;
			if (clip != null)
			{
				if (anim.GetClip(clip.name) == null)
					anim.AddClip(clip, clip.name);
				anim.Play(clip.name, mode);
			}
			else
				anim.Play(mode);
		}
	}
}
