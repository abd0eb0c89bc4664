// Stand-in for Unity (UnityEngine): legacy animations (states run their clip over game time and fire its events) and the Animator (parameters and layer weights are kept); nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum HumanBodyBones
	{
		Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }

		/// <summary>Calls functionName on the object's scripts, passing what each method's parameter asks for.</summary>
		internal void Send(GameObject go)
		{
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), x => x.Name == functionName && x.GetParameters().Length <= 1);
					if (m == null)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					Type p = ps.Length == 1 ? ps[0].ParameterType : null;
					object arg = p == null ? null : p == typeof(AnimationEvent) ? this : p == typeof(string) ? stringParameter : p == typeof(float) ? floatParameter : p == typeof(int) ? intParameter : (object)objectReferenceParameter;
					m.Invoke(script, p == null ? null : new[] { arg });
					break;
				}
			}
		}
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> m_events = new List<AnimationEvent>();

		public float length { get; set; }
		public float frameRate { get; set; } = 30f;
		internal AnimationEvent[] events { get { return m_events.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt);
		}
	}

	public class AnimationState
	{
		internal bool m_enabled;
		internal float m_fired = -1f;
		float m_time, m_stamp, m_speed = 1f;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; }
		public string name { get; }
		public float weight { get; set; }
		public int layer { get; set; }
		public float length { get { return clip.length; } }
		float Raw { get { return m_time + (m_enabled ? m_speed * (Time.time - m_stamp) : 0f); } }

		/// <summary>Runs on from where it was set, at speed, while enabled, and stops at the clip's ends.</summary>
		public float time
		{
			get { return m_enabled ? Mathf.Clamp(Raw, 0f, length) : Raw; }
			set
			{
				m_time = value;
				m_stamp = Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_speed; }
			set
			{
				time = time;
				m_speed = value;
			}
		}

		public bool enabled
		{
			get { return m_enabled && (m_speed >= 0f ? Raw < length : Raw > 0f); }
			set
			{
				time = time;
				m_enabled = value;
			}
		}

		/// <summary>
		/// Does nothing here; in Unity it limits the state to animating that transform and, when
		/// recursive, its children.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive = true)
		{
		}

		public void RemoveMixingTransform(Transform mix)
		{
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		/// <summary>The states added, and one for the default clip.</summary>
		List<AnimationState> States
		{
			get
			{
				if (clip != null && !m_states.Exists(s => s.name == clip.name))
				{
					m_states.Add(new AnimationState(clip, clip.name));
				}
				return m_states;
			}
		}

		/// <summary>The state of that name; a state with a blank clip is made for a name not known yet.</summary>
		public AnimationState this[string name]
		{
			// A name with no state gets a new state with an empty clip here, whereas Unity's
			// indexer returns null.
			get
			{
				AnimationState state = States.Find(s => s.name == name);
				if (state == null)
				{
					m_states.Add(state = new AnimationState(new AnimationClip { name = name }, name));
				}
				return state;
			}
		}

		public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}

		public AnimationClip GetClip(string name)
		{
			return States.Find(s => s.name == name)?.clip;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState(clip, newName));
		}

		public bool Play(PlayMode mode = PlayMode.StopSameLayer)
		{
			return clip != null && Play(clip.name, mode);
		}

		/// <summary>
		/// Always returns true here, even for a name with no clip; Unity returns false when the
		/// animation cannot be played.
		/// </summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in m_states)
			{
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
				{
					s.enabled = false;
				}
			}
			state.time = 0f;
			state.weight = 1f;
			state.enabled = true;
			state.m_fired = -1f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in m_states)
			{
				s.time = 0f;
				s.m_fired = -1f;
			}
		}

		/// <summary>
		/// Empty here; Unity samples every animation at its current state and poses the object.
		/// </summary>
		public void Sample()
		{
		}

		/// <summary>Called by the frame loop after Update: fires the events each running state has passed.</summary>
		internal static void TickAll()
		{
			foreach (Animation a in FindObjectsOfType<Animation>())
			{
				a.Tick();
			}
		}

		void Tick()
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.m_enabled)
				{
					continue;
				}
				float now = s.time;
				foreach (AnimationEvent e in s.clip.events)
				{
					if (e.time > s.m_fired && e.time <= now)
					{
						e.Send(gameObject);
					}
				}
				s.m_fired = now;
			}
		}
	}

	public class Avatar : Object
	{
		public bool isHuman { get; set; }
		public bool isValid { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; }
		public float normalizedTime { get; }
		public bool loop { get; }
	}

	/// <summary>Keeps the parameters and layer weights set; it plays no state.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, object> m_params = new Dictionary<string, object>();
		Dictionary<int, float> m_weights = new Dictionary<int, float>();

		public Avatar avatar { get; set; }
		public bool hasTransformHierarchy { get { return true; } }

		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public float GetFloat(string name) { return m_params.TryGetValue(name, out object v) && v is float f ? f : 0f; }

		public float GetLayerWeight(int layerIndex)
		{
			return m_weights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			m_weights[layerIndex] = weight;
		}

		/// <summary>
		/// Always an all-default struct here, whereas Unity describes the state playing on that
		/// layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		/// <summary>
		/// Always null here; Unity returns the bone's transform for a humanoid avatar.
		/// </summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			return null;
		}
	}
}
