/*
 * Passes the configured scene name and loading screen, with null between them, to
 * LoadingManager.LoadLevel when LoadScene is called.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galnovo
{
	[AddComponentMenu("Scripts/Galnovo/Loading/Scene Loader")]
	public class SceneLoader : MonoBehaviour
	{
		[SerializeField] string m_sceneName;
		[SerializeField] string m_loadingScreen = "LoadingScreen";

		public void LoadScene()
		{
			LoadingManager.LoadLevel(m_sceneName, null, m_loadingScreen);
		}
	}
}
