/*
 * Singleton whose Awake keeps its GameObject alive across scene loads with DontDestroyOnLoad.
 */
using UnityEngine;
using Galnovo;

public class ABCChartboostManager : SingletonMonoBehaviour<ABCChartboostManager>  
{
	private bool showInterstitial = true;
	
	void OnDestroy()
	{		
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
	}

	public void CacheMoreApps()
	{
	}

	public void ShowMoreApps()
	{
	}
}
