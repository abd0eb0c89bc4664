/*
 * Wraps Unity's Resources loading: each static ResourcesLoad or ResourcesLoadAll overload passes
 * its arguments straight to the matching Resources call and returns the result unchanged, so
 * callers see the same null or empty-array results that Resources itself gives.
 */
using UnityEngine;
using Galnovo;

public class LoadFreezeChecker : SingletonMonoBehaviour<LoadFreezeChecker> {

	public LoadFreezeChecker() : base()
	{

	}

	public bool NeedCoexYield()
	{
		// Constant result, so every caller gets false whatever the state.
		return false;
	}

	public static UnityEngine.Object ResourcesLoad(string path)
	{
		UnityEngine.Object obj = Resources.Load(path);
		
		return obj;
	}
	
	public static UnityEngine.Object ResourcesLoad(string path, System.Type type)
	{
		UnityEngine.Object obj = Resources.Load(path, type);
		
		return obj;
	}
	
	public static T ResourcesLoad<T>(string path) where T : UnityEngine.Object
	{
		T obj = Resources.Load<T>(path);
		
		return obj;
	}
	
	public static UnityEngine.Object[] ResourcesLoadAll(string path, System.Type type)
	{
		var objs = Resources.LoadAll(path, type);
		
		return objs;
	}
	
	public static T[] ResourcesLoadAll<T>(string path) where T : UnityEngine.Object
	{
		var objs = Resources.LoadAll<T>(path);
		
		return objs;
	}

	public static void AddTimingLog(float startTime, string title)
	{
	}
}
