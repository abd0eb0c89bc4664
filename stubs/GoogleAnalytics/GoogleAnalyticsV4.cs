// Stand-in for Google Analytics v4: the tracker records and logs its session starts and event hits, and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	private List<string> m_hits = new List<string>();

	public List<string> Hits
	{
		get { return m_hits; }
	}

	public void StartSession()
	{
		Record("session start");
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Record("event " + builder);
	}

	private void Record(string hit)
	{
		m_hits.Add(hit);
		Debug.Log("[GA] " + hit);
	}
}
