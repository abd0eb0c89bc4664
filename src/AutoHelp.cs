/*
 * Keeps a registry of every live AutoHelp component and one active IAutomaticHelp slot shared by
 * all of them. Awake registers each component and OnDestroy unregisters it. SetActiveAutoHelp
 * claims the slot and starts the help, and ResignSelf frees the slot and reports success or stop
 * to the AutomaticHelp singleton.
 */
using Galnovo;
using System.Collections.ObjectModel;
using UnityEngine;

public abstract class AutoHelp : MonoBehaviour, IAutomaticHelp {
	public abstract void StartAutomaticHelp();
	public abstract void ResignAutomaticHelp();

	// private
	static IAutomaticHelp m_activeAutoHelp = null;
	static LocalInstances<AutoHelp> m_instances = new LocalInstances<AutoHelp>();

	// STATIC PUBLIC INTERFACE ================================================
	public static IAutomaticHelp activeInstance {
		get { return m_activeAutoHelp; }
	}
	/// <summary>
	/// Does nothing while another help holds the slot, so a second call cannot replace the running
	/// help until the first one resigns.
	/// </summary>
	public static void SetActiveAutoHelp(IAutomaticHelp help) {
		if(m_activeAutoHelp == null && help != null) {
			m_activeAutoHelp = help;
			m_activeAutoHelp.StartAutomaticHelp();
		}
	}

	// PUBLIC INTERFACE =====================================================
	public void ResignSelf(bool Success) {
		if(m_activeAutoHelp == this) {
			m_activeAutoHelp = null;
			if(Singleton<AutomaticHelp>.IsInstanced) {
				if(Success) {
					Singleton<AutomaticHelp>.Instance.Success();
				}
				else {
					Singleton<AutomaticHelp>.Instance.Stop();
				}
			}
		}
	}
	public static ReadOnlyCollection<AutoHelp> instances {
		get { return m_instances.List; }
	}

	// MonoBehaviour ========================================================
	protected virtual void Awake() {
		m_instances.RegisterInstance(this);
	}
	protected virtual void OnDestroy() {
		// Clears the slot without notifying the AutomaticHelp singleton, unlike ResignSelf.
		if(m_activeAutoHelp == this) {
			m_activeAutoHelp = null;
		}
		m_instances.UnregisterInstance(this);
	}
}
