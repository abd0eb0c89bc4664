namespace AC
{
	public static partial class Listeners
	{
		// Told when a scene cutscene starts and ends.
		public static Listeners<GAMEPLAY_EVENT> gameplay = new Listeners<GAMEPLAY_EVENT>();

		static partial void OnCutscene(bool start)
		{
			gameplay.Notify(start ? GAMEPLAY_EVENT.START_CUT_SCENE : GAMEPLAY_EVENT.END_CUT_SCENE);
		}
	}
}
