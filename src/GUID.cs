/*
 * Gives each instance an int id taken from the CRC-32 of a new Guid string, and keeps a static
 * list of weak references to live instances so that Resolve can map an id back to its object. The
 * constructor registers the instance; the list does not keep it alive, so an instance its owner
 * drops is collected, and the finalizer then clears the dead references.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;
using Galnovo;
using System.Security.Cryptography;
using System.Text;

// Durée de vie d'un GUID.
[System.Serializable]
public class GUID : IGUID, Interfacable.INodeInterface
{
	[NonSerialized]
	public Interfacable.IList						m_list				= null;
	[NonSerialized]
	public Interfacable.INodeInterface				m_prv				= null;
	[NonSerialized]
	public Interfacable.INodeInterface				m_nxt				= null;

	public Interfacable.INodeInterface prv { get { return m_prv; } set { m_prv = value; } }
	public Interfacable.INodeInterface nxt { get { return m_nxt; } set { m_nxt = value; } }
	public Interfacable.IList list { get { return m_list; } set { m_list = value; } }

	/// <summary>
	/// Field initializers run before the constructor body, so the id is already set when Register
	/// checks it.
	/// </summary>
	public GUID() { Register(this); }

	static List<WeakReference> m_instances = new List<WeakReference>();

	[SerializeField]
	int m_int = (int)Crc32.Compute(System.Text.UTF8Encoding.UTF8.GetBytes(System.Guid.NewGuid().ToString()));

	static void Register(GUID guid) 
	{ 
		if(guid == null)
			return;

		if(guid.guid == 0)
			return;

		// A type whose direct base is Object is GUID itself, so only instances of subclasses are
		// listed.
		if(guid.GetType().BaseType == typeof(System.Object))
			return;

		lock(m_instances)
			m_instances.Add(new WeakReference(guid));
	}

	static void Unregister(GUID guid) 
	{ 
		if(guid == null)
			return;

		if(guid.guid == 0)
			return;

		if(guid.GetType().BaseType == typeof(System.Object))
			return;
			
		// The finalizer runs once the instance's reference is already dead.
		lock(m_instances)
			m_instances.RemoveAll(reference => !reference.IsAlive);
	}

	public static IGUID Resolve(IGUID guid)
	{
		if(guid == null)
			return null;

		if(guid.guid == 0) // Undefined.
			return null;
		
		// Walks the list linearly and returns the first live instance with the same id, so with two
		// equal ids the earlier one wins.
		lock(m_instances)
		{
			foreach(WeakReference reference in m_instances)
			{
				GUID instance = reference.Target as GUID;
				if(instance != null && instance.guid == guid.guid)
					return instance;
			}
		}
			
		return null;
	}

	// Resolves each id of the list; the ones with no live instance of T are left out.
	public static List<T> Resolve<T>(List<GUID> guids) where T : class
	{
		List<T> instances = new List<T>();
		foreach (GUID guid in guids)
		{
			T instance = Resolve(guid) as T;
			if (instance != null)
				instances.Add(instance);
		}
		return instances;
	}

	~GUID() { Unregister(this); }
	public int guid { get { return m_int; } }
}
