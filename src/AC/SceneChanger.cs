namespace AC
{
	public partial class SceneChanger
	{
		// Goes to the scene through the loading screen, which may show the map of the way there.
		public void ChangeScene(string sceneName, bool saveRoomData, ABCLoadingManager.KINEMATICS_MAPS map)
		{
			previousScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			if (UnityEngine.GameObject.FindWithTag(Tags.player) != null)
			{
				KickStarter.player.Halt();
			}
			ABCLoadingManager.LoadLevel(sceneName, GameModeForLevel.Instance.GetGameModeForScene(sceneName), "LoadingScreen", map);
		}
	}
}
