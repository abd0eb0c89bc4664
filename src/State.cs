/*
 * Tracks an integer current value and the value before it, calling an optional listener after each
 * real change. The lock makes the setter ignore changes made from inside the listener, so a
 * listener cannot recurse or overwrite the value it is reacting to. Init, Copy and Deserialize set
 * the values directly without notifying.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class State {
	public delegate void Listener();
	/// <summary>
	/// int.MaxValue marks the absence of a previous value, and Init restores it.
	/// </summary>
	[SerializeField] int m_prv = int.MaxValue;
	[SerializeField] int m_cur = int.MaxValue;
	[System.NonSerialized] bool m_lock = false;
	[System.NonSerialized] Listener m_listener;
	
	public State(int state, Listener listener) {
		m_prv = m_cur = state;
		m_listener = listener;
	}

	public int prv { get { return m_prv; } }
	public int cur {
		get{
			return m_cur;
		}
		set {
			if(m_cur != value && !m_lock) {
				m_lock = true;
				m_prv = m_cur;
				m_cur = value;
				if(m_listener != null) {
					m_listener();
				}
				m_lock = false;
			}
		}
	}

	public void Init(int cur) {
		m_prv = int.MaxValue;
		m_cur = cur;
	}
	
	public void Copy(State src) {
		if (src == null) {
			return;
		}
		m_prv = src.m_prv;
		m_cur = src.m_cur;
	}
	public bool Serialize(Stream stream, WrapFormatter formatter) {
		if (stream == null) {
			return false;
		}
		if (formatter == null) {
			return false;
		}
		formatter.Serialize<int>(stream, m_prv);
		formatter.Serialize<int>(stream, m_cur);
		return true;
	}
	public bool Deserialize(Stream stream, WrapFormatter formatter) {
		if (stream == null) {
			return false;
		}
		if (formatter == null) {
			return false;
		}
		m_prv = formatter.Deserialize<int>(stream);
		m_cur = formatter.Deserialize<int>(stream);
		return true;
	}
}
