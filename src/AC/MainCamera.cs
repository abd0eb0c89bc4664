namespace AC
{
	public partial class MainCamera
	{
		// While set, the camera is moved by the game (orbit, free look) and no longer follows the attached camera.
		public bool bFreeCam;

		// The fade's cover: 0 clear, 1 black.
		public float Alpha { get { return alpha; } }

		partial void CheckFree(ref bool free)
		{
			free = bFreeCam;
		}
	}
}
