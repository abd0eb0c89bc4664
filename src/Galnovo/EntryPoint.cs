using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galnovo
{
	/*
	 * The first scene's component, kept across scenes: it sets up the game (InitGameConfigurator),
	 * loads StartScene, then reports each level change to OnLevelChanged as it updates. It also keeps
	 * the store's product data (GetInAppData) and the store keys.
	 */
	public class EntryPoint : MonoBehaviour
	{
		public string StartScene;
		public static KeyElement m_keyElement;
		private static Dictionary<string, InAppProductData> s_inAppData = new Dictionary<string, InAppProductData>();

		private string m_level;

		public static InAppProductData GetInAppData(string productId)
		{
			InAppProductData data;
			return productId != null && s_inAppData.TryGetValue(productId, out data) ? data : null;
		}

		public virtual void Start()
		{
			DontDestroyOnLoad(gameObject);
			if (m_keyElement == null)
				m_keyElement = Resources.Load<KeyElement>("KeyElement");
			m_level = SceneManager.GetActiveScene().name;
			InAppManager.Instance.OnProductDataReceived += OnProductDataReceived;
			InitGameConfigurator();
			LoadStartScene();
		}

		public virtual void Update()
		{
			string level = SceneManager.GetActiveScene().name;
			if (level != m_level)
			{
				m_level = level;
				OnLevelChanged(level);
			}
		}

		protected virtual void InitGameConfigurator()
		{
		}

		protected virtual void LoadStartScene()
		{
			LoadingManager.LoadLevel(StartScene, null, null);
		}

		protected virtual void OnLevelChanged(string newLevel)
		{
		}

		private static void OnProductDataReceived(List<InAppProductData> datas)
		{
			foreach (InAppProductData data in datas)
				s_inAppData[data.ProductID] = data;
		}
	}
}
