/*
 * A short log of service messages by channel (the last lines are kept for an on-screen display),
 * also written to the console when asked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class OnScreenLog
{
	const int m_maxLines = 20;
	static readonly List<string> s_lines = new List<string>();

	public static List<string> lines { get { return s_lines; } }

	public static void Log(string text, string channel, bool toConsole)
	{
		if (s_lines.Count >= m_maxLines)
			s_lines.RemoveAt(0);
		s_lines.Add(channel + ": " + text);
		if (toConsole)
			Debug.Log(text);
	}
}
