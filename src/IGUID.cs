/*
 * An object known by a unique int id (GUID.Resolve finds it back).
 */
public interface IGUID
{
	int guid { get; }
}
