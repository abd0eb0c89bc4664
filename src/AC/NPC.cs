namespace AC
{
	public partial class NPC
	{
		// An NPC switched off stops where it is and looks at nothing.
		public void OnSetActive(bool active)
		{
			if (active)
			{
				return;
			}
			EndPath();
			isTalking = false;
			CharLookAt lookAt = charLookAt;
			if (lookAt != null)
			{
				lookAt.lookAtTarget = null;
			}
		}
	}
}
