using System.Collections.Generic;
using System.Collections.ObjectModel;

/*
 * The live instances of a component class, which register themselves when enabled.
 */
public class LocalInstances<T> where T : class
{
	private List<T> m_list = new List<T>();

	public ReadOnlyCollection<T> List { get { return m_list.AsReadOnly(); } }

	public void RegisterInstance(T instance)
	{
		if (instance != null && !m_list.Contains(instance))
			m_list.Add(instance);
	}

	public void UnregisterInstance(T instance)
	{
		m_list.Remove(instance);
	}
}
