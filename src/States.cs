/*
 * A quest step's brain value when its step activation depends on a brain question: IGNORED steps
 * complete at once, REQUIRED steps open their question. The values follow QuestEntry.BRAIN's so that
 * the one int never means two things.
 */
public enum States
{
	IGNORED = 3,
	REQUIRED = 4
}
