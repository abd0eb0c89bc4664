// Stand-in for Adventure Creator: characters (player, NPCs) that walk along paths towards targets over frames, markers and the navigation engine.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	// Nodes a character walks through, in order.
	public class Paths : MonoBehaviour
	{
		public List<Vector3> nodes = new List<Vector3>();
	}

	public class Marker : MonoBehaviour
	{
	}

	// Plays a character's speech animations; the stand-in only marks the character as talking.
	public class AnimEngine : ScriptableObject
	{
		public Char character;

		public virtual void ActionSpeechRun(ActionSpeech action)
		{
			character.isTalking = true;
		}

		public virtual void ActionSpeechSkip(ActionSpeech action)
		{
			character.isTalking = false;
		}
	}

	public partial class Char : MonoBehaviour
	{
		public string speechLabel = "";
		public float walkSpeed = 2f;
		public float runSpeed = 4f;
		public bool isTalking;
		public AnimEngine animEngine;
		public Paths activePath;
		public bool isRunning;
		int m_node;

		public Animator animator { get { return GetComponentInChildren<Animator>(); } }
		public Rigidbody rigidBody { get { return GetComponent<Rigidbody>(); } }

		public void ResetAnimationEngine()
		{
			animEngine = ScriptableObject.CreateInstance<AnimEngine>();
			animEngine.character = this;
		}

		// Walks through the points, from the first one on.
		public void MoveAlongPoints(Vector3[] points, bool run)
		{
			if (points == null || points.Length == 0)
			{
				return;
			}
			Paths path = GetComponent<Paths>();
			if (path == null)
			{
				path = gameObject.AddComponent<Paths>();
			}
			path.nodes = new List<Vector3>(points);
			activePath = path;
			isRunning = run;
			m_node = 0;
		}

		public void EndPath()
		{
			activePath = null;
			m_node = 0;
		}

		public void Halt()
		{
			EndPath();
		}

		public void Teleport(Vector3 position)
		{
			EndPath();
			transform.position = position;
		}

		public void SetRotation(Quaternion rotation)
		{
			transform.rotation = rotation;
		}

		protected virtual void Update()
		{
			if (activePath == null || activePath.nodes == null)
			{
				return;
			}
			if (m_node >= activePath.nodes.Count)
			{
				EndPath();
				return;
			}
			Vector3 target = activePath.nodes[m_node];
			Vector3 position = transform.position;
			Vector3 toTarget = target - position;
			if (toTarget.sqrMagnitude > 0.0001f)
			{
				transform.rotation = Quaternion.LookRotation(new Vector3(toTarget.x, 0f, toTarget.z).sqrMagnitude > 0f ? new Vector3(toTarget.x, 0f, toTarget.z) : transform.forward);
			}
			transform.position = Vector3.MoveTowards(position, target, (isRunning ? runSpeed : walkSpeed) * Time.deltaTime);
			if ((transform.position - target).sqrMagnitude < 0.0001f)
			{
				m_node++;
			}
		}
	}

	public partial class Player : Char
	{
		public DetectHotspots hotspotDetector { get { DetectHotspots d = GetComponentInChildren<DetectHotspots>(); return d != null ? d : gameObject.AddComponent<DetectHotspots>(); } }
	}

	public partial class NPC : Char
	{
	}

	// Finds the points of a path between two positions; the plain one walks straight to the target.
	public class NavigationEngine
	{
		public virtual Vector3[] GetPointsArray(Vector3 startPosition, Vector3 targetPosition)
		{
			return new Vector3[] { targetPosition };
		}
	}

	public class NavigationManager : MonoBehaviour
	{
		NavigationEngine m_engine;

		// The scene settings may name a NavigationEngine subclass to use.
		public NavigationEngine navigationEngine
		{
			get
			{
				if (m_engine == null)
				{
					string name = KickStarter.sceneSettings.navigationEngine;
					System.Type type = string.IsNullOrEmpty(name) ? null : System.Type.GetType(name);
					m_engine = type != null ? (NavigationEngine)System.Activator.CreateInstance(type) : new NavigationEngine();
				}
				return m_engine;
			}
		}
	}
}
