/*
 * Real-time waits that ignore Time.timeScale, plus MonoBehaviour extensions that start a
 * Coroutine<T> or run an enumerator synchronously.
 */
using UnityEngine;
using System.Collections;

public static class CoroutineUtil
{
	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;

		// For time 0.5 started at 10.0, it yields once per frame until realtime reaches 10.5; zero
		// or negative time ends at once.
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}

	public static IEnumerator WaitForRealFixedUpdate()
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + Time.fixedDeltaTime)
		{
			yield return null;
		}
	}



	public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
	{
		Coroutine<T> c = new Coroutine<T>();
		c.coroutine = obj.StartCoroutine(c.InternalRoutine(coroutine));
		return c;
	}

    public static T StartCoroutineSync<T> (this MonoBehaviour obj, IEnumerator coroutine) {
        Coroutine<T> c = new Coroutine<T> ();
        return c.InternalRoutineSync (coroutine);
    }

    public static void StartCoroutineSync (this MonoBehaviour obj, IEnumerator coroutine) {
        // Runs the whole enumerator inside this call; yielded values are ignored, so waits or
        // nested enumerators do not pause it.
        while (coroutine.MoveNext ()) {
        }
    }

}
