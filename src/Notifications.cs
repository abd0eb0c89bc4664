/*
 * Notification hooks; Start only resets the token-sent flag, and the other two methods are empty.
 */
using UnityEngine;
using Galnovo;

public class Notifications
{
	static ABCNonConsommableInAppElement episodeInApp;

	static bool tokenSent = false;
	
	public static void UpdateLocalNotifications()
	{

	}
	
	public static void Start()
	{
		tokenSent = false;
	}
	
	public static void Update()
	{

	}
}
