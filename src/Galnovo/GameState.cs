using System.Collections;

namespace Galnovo
{
	/*
	 * A game mode's state, on its own object under the mode; Load runs once when the mode creates it.
	 * Only the current state is enabled (updated).
	 */
	public class GameState : FSMState
	{
		protected virtual void Awake()
		{
		}

		protected virtual IEnumerator Load()
		{
			yield break;
		}

		internal IEnumerator CallLoad()
		{
			return Load();
		}
	}
}
