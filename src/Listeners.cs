using System.Collections.Generic;

/*
 * A list of callbacks for one kind of event; Notify calls each with the event and its parameters.
 */
public class Listeners<T>
{
	public delegate void Listener(T evt, params object[] paramsList);

	private List<Listener> m_listeners = new List<Listener>();

	public void Add(Listener listener)
	{
		if (listener != null && !m_listeners.Contains(listener))
			m_listeners.Add(listener);
	}

	public void Remove(Listener listener)
	{
		m_listeners.Remove(listener);
	}

	public void Notify(T evt, params object[] paramsList)
	{
		foreach (Listener listener in m_listeners.ToArray())
			listener(evt, paramsList);
	}
}
