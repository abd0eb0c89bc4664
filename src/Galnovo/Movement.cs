namespace Galnovo
{
	/*
	 * Degrees of freedom of a movement: three translations, three rotations; Both is their count.
	 */
	public static class Movement
	{
		public enum Axis
		{
			X,
			Y,
			Z,
			XRotation,
			YRotation,
			ZRotation,
			Both
		}
	}
}
