using System.Collections;

/*
 * A coroutine that yields a result of type T: the last value of that type it yields is kept, the
 * others are waited for as usual.
 */
public class Coroutine<T>
{
	public UnityEngine.Coroutine coroutine;
	private T m_value;

	public T value { get { return m_value; } }

	public IEnumerator InternalRoutine(IEnumerator routine)
	{
		while (routine.MoveNext())
		{
			if (routine.Current is T)
				m_value = (T)routine.Current;
			else
				yield return routine.Current;
		}
	}

	public T InternalRoutineSync(IEnumerator routine)
	{
		while (routine.MoveNext())
		{
			if (routine.Current is T)
				m_value = (T)routine.Current;
		}
		return m_value;
	}
}
