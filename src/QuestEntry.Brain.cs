/*
 * The values of QuestEntry.brain: how an entry is tied to the brain board (DEFAULT: not at all), and
 * ROADMAP for steps the automatic help walks the player to. They differ from the States values, which
 * the same int carries.
 */
public partial class QuestEntry
{
	public static class BRAIN
	{
		public const int DEFAULT = 0;
		public const int IRONMAN = 1;
		public const int IRONMAN_WAIT_END = 2;
	}

	public static class AUTOHELP_BRAIN
	{
		public const int ROADMAP = 5;
	}
}
