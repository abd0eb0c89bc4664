/*
 * Boot component that ensures the Android expansion file is present, then loads RootScene once it
 * can be streamed.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ObbLoader : MonoBehaviour
{	
	void Start()
	{
		Debug.Log("Start");

		GooglePlayDownloader.SetPublicKey(ApiIdentifiers.googleAPIKey);

		StartCoroutine(LoadStartSceneAsync());
	}

	protected IEnumerator LoadStartSceneAsync()
	{
		Debug.Log("LoadStartSceneAsync");

		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		// A null path skips the OBB wait entirely and moves straight to the scene check.
		if(expPath == null)
		{
			Debug.Log("expPath is null");
		}
		else
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null)
			{
				Debug.Log("Fetch OBB " + expPath);
				GooglePlayDownloader.FetchOBB();
			}

			// count starts at 1, so the first wait message appears on the second polled frame and
			// then every eleventh frame: count runs 10 down to 0, and only 0 logs.
			int count = 1;
			do
			{
				yield return null;
				mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				if(count-- == 0)
				{
					Debug.Log("Wait Fetch OBB " + expPath);
					count = 10;
				}
			}
			while(mainPath == null);
		}

		Debug.Log("Start");
		while(!Application.CanStreamedLevelBeLoaded("RootScene"))
		{
			Debug.Log("Wait for scene avaiable");
			yield return new WaitForSeconds(0.2f);
		}

		// Loading begins only after CanStreamedLevelBeLoaded succeeds, polled every 0.2 seconds.
		Application.LoadLevel("RootScene");
	}
}
