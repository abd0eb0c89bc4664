/*
 * Events the entry point sends: application start and quit, and a scene change (with its name).
 */
public enum APPLICATION_EVENT
{
	Start,
	Quit
}

public enum SCENE_EVENT
{
	changed
}
