/*
 * Screen fade direction (NONE while no fade runs) and the fade steps that fade listeners hear.
 */
public enum FADE
{
	NONE,
	IN,
	OUT
}

public enum FADE_STATUS
{
	FADE_IN,
	FADE_OUT
}
