namespace Galnovo
{
	/*
	 * An object with a value that selects among alternatives (e.g. the sound of the ground under a
	 * character); the property is tagged [Switchable(name)].
	 */
	public interface ISwitchable
	{
		float SwitchValue { get; }
	}
}
