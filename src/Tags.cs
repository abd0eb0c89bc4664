/*
 * The tags of the objects the game looks up with GameObject.FindWithTag.
 */
public static class Tags
{
	public const string player = "Player";
	public const string gameEngine = "GameEngine";
	public const string persistentEngine = "PersistentEngine";
	public const string doNotDeactivate = "DoNotDeactivate";
	public const string mainCamera = "MainCamera";
}
