// Stand-in for Mobile Native: the rate dialog completes on the next frame with the answer set by SetAnswer, DECLINED when none is set.
using System;
using UnityEngine;

public class MobileNativeRateUs
{
	private class Popup : MonoBehaviour
	{
		public MobileNativeRateUs m_dialog;

		private void Update()
		{
			Destroy(gameObject);
			m_dialog.Complete();
		}
	}

	private static MNDialogResult? s_answer;

	private string m_title;
	private string m_message;

	public event Action<MNDialogResult> OnComplete;

	public MobileNativeRateUs(string title, string message, string yes, string later, string no)
	{
		m_title = title;
		m_message = message;
	}

	public static void SetAnswer(MNDialogResult answer)
	{
		s_answer = answer;
	}

	public void SetAppleId(string appleId)
	{
	}

	public void SetAndroidAppUrl(string url)
	{
	}

	public void Start()
	{
		Debug.Log("[MobileNative] " + m_title + ": " + m_message);
		new GameObject("MNRateUsPopup").AddComponent<Popup>().m_dialog = this;
	}

	private void Complete()
	{
		MNDialogResult result = s_answer ?? MNDialogResult.DECLINED;
		s_answer = null;
		Debug.Log("[MobileNative] answer " + result);
		if (OnComplete != null)
		{
			OnComplete(result);
		}
	}
}
