/*
 * Associates an in-app purchase element with the episode or pack it unlocks.
 */
using UnityEngine;
using Galnovo;

public class ABCNonConsommableInAppElement : InAppElement 
{
	[SerializeField]
	public enum Episode
	{
		episode_01,
		episode_02,
		episode_03,
		episode_04,
		pack_infinite,
	}

	[SerializeField]
	protected Episode	n_episode;

	public Episode N_episode
	{
		get { return n_episode; }
		set { n_episode = value; }
	}
}
