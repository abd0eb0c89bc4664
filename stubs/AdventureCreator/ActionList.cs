// Stand-in for Adventure Creator: action lists run their Actions in order a frame at a time; assets run as runtime lists the manager tracks.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum ActionListType { PauseGameplay, RunInBackground }
	public enum InteractionSource { InScene, AssetFile }

	public partial class ActionList : MonoBehaviour
	{
		public List<Action> actions = new List<Action>();
		public ActionListType actionListType = ActionListType.PauseGameplay;
		public bool isSkippable = true;
		public bool useParameters;
		public List<ActionParameter> parameters = new List<ActionParameter>();
		public InteractionSource source = InteractionSource.InScene;
		public ActionListAsset assetFile;
		bool m_running;
		int m_index = -1;
		Coroutine m_routine;

		partial void OnListOperation(bool start);
		partial void OnActionOperation(Action action, bool start);

		public bool IsRunning()
		{
			return m_running;
		}

		public virtual void Interact()
		{
			if (source == InteractionSource.AssetFile)
			{
				AdvGame.RunActionListAsset(assetFile);
				return;
			}
			RunFrom(0);
		}

		public void RunFrom(int index)
		{
			Kill();
			m_running = true;
			ActionListManager manager = KickStarter.actionListManager;
			if (manager != null)
			{
				manager.AddToList(this);
			}
			OnListOperation(true);
			m_routine = StartCoroutine(Runner(index));
		}

		IEnumerator Runner(int i)
		{
			while (m_running && i >= 0 && i < actions.Count)
			{
				Action action = actions[i];
				m_index = i;
				if (action == null)
				{
					i++;
					continue;
				}
				action.parent = this;
				action.isRunning = false;
				float wait = Step(action, true);
				while (action.isRunning)
				{
					yield return wait > 0f ? new WaitForSeconds(wait) : null;
					wait = Step(action, false);
				}
				OnActionOperation(action, false);
				i = action.End(actions);
			}
			m_routine = null;
			if (m_running)
			{
				Finish();
			}
		}

		float Step(Action action, bool first)
		{
			try
			{
				if (first)
				{
					action.AssignValues(parameters);
					OnActionOperation(action, true);
				}
				return action.Run();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
				action.isRunning = false;
				return 0f;
			}
		}

		// Runs what is left at once, each action through its Skip, then ends the list.
		public virtual void Skip()
		{
			if (!m_running)
			{
				return;
			}
			StopRoutine();
			int i = m_index, steps = 0;
			while (i >= 0 && i < actions.Count && steps++ < 1000)
			{
				Action action = actions[i];
				if (action == null)
				{
					i++;
					continue;
				}
				if (i != m_index || steps > 1)
				{
					action.parent = this;
					action.AssignValues(parameters);
					OnActionOperation(action, true);
				}
				action.Skip();
				action.isRunning = false;
				OnActionOperation(action, false);
				i = action.End(actions);
			}
			Finish();
		}

		public virtual void Kill()
		{
			StopRoutine();
			if (m_running)
			{
				Finish();
			}
		}

		void StopRoutine()
		{
			if (m_routine != null)
			{
				StopCoroutine(m_routine);
				m_routine = null;
			}
		}

		protected virtual void Finish()
		{
			m_running = false;
			m_index = -1;
			ActionListManager manager = KickStarter.actionListManager;
			if (manager != null)
			{
				manager.EndList(this);
			}
			OnListOperation(false);
		}

		// A list gone with its scene is only forgotten; the engine is not remade for it.
		protected virtual void OnDestroy()
		{
			GameObject engine = GameObject.FindWithTag(KickStarter.persistentEngineTag);
			if (m_running && engine != null)
			{
				engine.GetComponent<ActionListManager>().EndList(this);
			}
			m_running = false;
		}
	}

	public class RuntimeActionList : ActionList
	{
		public ActionListAsset assetSource;

		public void DownloadActions(ActionListAsset asset)
		{
			assetSource = asset;
			actions = asset.actions;
			actionListType = asset.actionListType;
			isSkippable = asset.isSkippable;
			useParameters = asset.useParameters;
			parameters = asset.parameters;
		}

		protected override void Finish()
		{
			base.Finish();
			Destroy(gameObject);
		}
	}

	public partial class ActionListAsset : ScriptableObject
	{
		public List<Action> actions = new List<Action>();
		public ActionListType actionListType = ActionListType.PauseGameplay;
		public bool isSkippable = true;
		public bool useParameters;
		public List<ActionParameter> parameters = new List<ActionParameter>();
	}

	public class Cutscene : ActionList
	{
	}

	public class Interaction : ActionList
	{
	}

	// Runs its list when the player walks into it, while gameplay runs.
	public class AC_Trigger : ActionList
	{
		void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player") && !IsRunning() && KickStarter.stateHandler.gameState == GameState.Normal)
			{
				Interact();
			}
		}
	}

	public partial class ActionListManager : MonoBehaviour
	{
		List<ActionList> m_activeLists = new List<ActionList>();

		public List<ActionList> activeLists { get { m_activeLists.RemoveAll(l => l == null); return m_activeLists; } }

		public void AddToList(ActionList list)
		{
			if (!m_activeLists.Contains(list))
			{
				m_activeLists.Add(list);
			}
		}

		public void EndList(ActionList list)
		{
			m_activeLists.Remove(list);
		}

		public bool AreActionListsRunning()
		{
			return activeLists.Count > 0;
		}

		public RuntimeActionList GetRunning(ActionListAsset asset)
		{
			foreach (ActionList list in activeLists)
			{
				RuntimeActionList runtime = list as RuntimeActionList;
				if (runtime != null && runtime.assetSource == asset)
				{
					return runtime;
				}
			}
			return null;
		}

		// Ends the skippable lists that block gameplay.
		public void EndCutscene()
		{
			foreach (ActionList list in activeLists.ToArray())
			{
				if (list.actionListType == ActionListType.PauseGameplay && list.isSkippable)
				{
					list.Skip();
				}
			}
		}
	}

	public static class AdvGame
	{
		static References s_references;

		public static References GetReferences()
		{
			if (s_references == null)
			{
				// When Resources holds no "References" asset, this stub makes an empty one and
				// caches it. Adventure Creator instead gives null in that case.
				s_references = Resources.Load<References>("References");
				if (s_references == null)
				{
					s_references = ScriptableObject.CreateInstance<References>();
				}
			}
			return s_references;
		}

		// Runs the asset as a runtime list kept across scene changes; a run of the same asset restarts it.
		public static RuntimeActionList RunActionListAsset(ActionListAsset asset, int index = 0)
		{
			if (asset == null)
			{
				return null;
			}
			ActionListManager manager = KickStarter.actionListManager;
			RuntimeActionList running = manager != null ? manager.GetRunning(asset) : null;
			if (running != null)
			{
				running.Kill();
			}
			GameObject go = new GameObject(asset.name);
			Object.DontDestroyOnLoad(go);
			RuntimeActionList list = go.AddComponent<RuntimeActionList>();
			list.DownloadActions(asset);
			list.RunFrom(index);
			return list;
		}
	}
}
