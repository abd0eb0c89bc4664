/*
 * Drives a character's head look through a LookAtIK solver, and keeps every instance in a shared
 * static list that is registered on Awake and unregistered on destroy. Start finds the solver and
 * an anchor transform, then creates a child "LookAtVisor" object that becomes the solver's target.
 * The target is the first point of interest or, failing that, the last speaker other than this
 * character; a target that is itself a character with a CharLookAt is followed at its anchor. Each
 * frame, Update fades the IK weight toward 1 or 0 and slides the visor toward the target, or
 * toward a point one unit ahead of the anchor. Static helpers re-select or clear the targets of
 * all registered instances.
 */
using AC;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;

public class CharLookAt : MonoBehaviour {

	// MEMBERS /////////////////////////////////////////////////////////////////

	private LookAtIK		m_LookAtIK			= null;
	private IKSolverLookAt	m_IKSolverLookAt	= null;

	private Transform	m_lookAtAnchor		= null;
	private Transform	m_lookAtTarget		= null;

	private List<GameObject> m_pointsOfInterest = null;

	private GameObject	m_visor			= null;

	/// <summary>
	/// Blend factor for moving the visor; it drops to 0 whenever the target changes and grows by
	/// deltaTime each frame up to 1.
	/// </summary>
	private float		m_lerp			= 0.0f;

	// INSTANCE HANDLING ///////////////////////////////////////////////////////

	private static LocalInstances<CharLookAt> m_instances = new LocalInstances<CharLookAt>();

    /// <summary>
    /// Returns the existing component when there is one, so repeated calls never add a second
    /// CharLookAt; a null object gives null.
    /// </summary>
    public static CharLookAt Create(GameObject obj)
    {
        if (obj == null)
            return null;

        CharLookAt existingLookAt = obj.GetComponent<CharLookAt>();
        CharLookAt lookAt = existingLookAt != null ? existingLookAt : obj.AddComponent<CharLookAt>();
        return lookAt;
    }

	public static void UpdatePointsOfInterest()
	{
		foreach (CharLookAt charLookAt in m_instances.List)
		{
			// The last speaker keeps its current target; only the other registered characters
			// re-run selection.
			if (charLookAt.gameObject == ActionCustomSpeech.lastSpeaker)            
				continue;
			
			Debug.Log(string.Format("<color=orange><color=white>UPDATING {0}</color> look at</color>", charLookAt.gameObject.name));
			charLookAt.UpdatelookAtTarget();
		}
	}

	public static void ResetInstances()
	{
		Debug.Log("<color=orange><color=white>RESETING</color> characters points of interest</color>");
		foreach (CharLookAt charLookAt in m_instances.List)
		{
			// Goes through the setter, so the blend restarts and MonitorLookAtIKWeight then fades
			// the IK weight down to 0.
			charLookAt.lookAtTarget = null;
		}
	}

	// PUBLIC //////////////////////////////////////////////////////////////////

	public Transform lookAtAnchor
	{
		get { return m_lookAtAnchor; }
	}

	public List<GameObject> pointsOfInterest
	{
		get { return m_pointsOfInterest; }
		set
		{
			m_pointsOfInterest = value;
			// Assigning a list re-selects the target at once.
			UpdatelookAtTarget();
		}
	}

	// PRIVATE /////////////////////////////////////////////////////////////////

	private void RetrieveDependencies()
	{
		if (m_LookAtIK == null)
		{
			m_LookAtIK = GetComponent<LookAtIK>();
		}

		if (m_IKSolverLookAt == null)
		{
			m_IKSolverLookAt = m_LookAtIK != null ? m_LookAtIK.solver : null;
		}

		if (m_lookAtAnchor == null)
		{
			// A child widget with this name is preferred as the anchor; the solver's head bone is
			// the fallback. If both are missing the anchor stays null and later code uses the
			// character's own position.
			GameObject headObject = WidgetUtility.GetWidget(gameObject, "_M_NoseBase");
			m_lookAtAnchor = headObject != null ? headObject.transform : null;

			if (m_lookAtAnchor == null && m_IKSolverLookAt != null)
			{
				m_lookAtAnchor = m_IKSolverLookAt.head.transform;
			}
		}	
	}

	private void CreateVisor()
	{
		if (m_visor == null)
		{
			m_visor = new GameObject("LookAtVisor");
			m_visor.transform.parent	= transform;
		}

		if (m_IKSolverLookAt != null)
		{
			// The solver aims at the visor proxy rather than at the real target, so the head
			// follows the smoothed visor motion.
			m_IKSolverLookAt.target = m_visor != null ? m_visor.transform : null;

			// The visor starts one unit in front of the anchor along the character's forward axis;
			// it is only placed when a solver exists.
			Vector3 lookAtPosition	= m_lookAtAnchor != null ? m_lookAtAnchor.position : transform.position;
			Vector3 frontPosition	= lookAtPosition + transform.forward;	

			m_visor.transform.position = frontPosition;
		}
	}

	public Transform lookAtTarget
	{
		get	{ return m_lookAtTarget; }
		set
		{
			// Only a real change resets the blend, so assigning the same target again does not
			// restart the visor movement.
			if (m_lookAtTarget != value)
			{
				m_lookAtTarget	= value;
				m_lerp			= 0.0f;

				Debug.Log(string.Format("<color=orange><color=white>{0}</color> is looking at <color=white>{1}</color></color>", gameObject.name, value != null ? value.gameObject.name : "NOTHING"));
			}
		}
	}

	private GameObject SelectPointOfInterest()
	{
		// Only the first entry is ever used; a null or empty list yields null.
		GameObject obj = m_pointsOfInterest != null && m_pointsOfInterest.Count > 0 ?
			m_pointsOfInterest[0] :
			null;

		return obj;
	}

	private Transform SelectTransform(GameObject obj)
	{
		AC.Char other					= obj != null ? obj.GetComponent<AC.Char>() : null;
		CharLookAt otherCharLookAt		= other != null ? other.charLookAt : null;
		// A character with a CharLookAt is watched at its anchor, any other object at its root
		// transform, and a null object gives null.
		Transform lookAtTargetCandidate	= otherCharLookAt != null ?	otherCharLookAt.lookAtAnchor : (obj != null ? obj.transform : null);

		return lookAtTargetCandidate;
	}

	private Transform SelectLookAtTarget()
	{
		GameObject lastSpeaker	= ActionCustomSpeech.lastSpeaker != null && ActionCustomSpeech.lastSpeaker != gameObject ? ActionCustomSpeech.lastSpeaker : null;

		GameObject pointOfInterest	= SelectPointOfInterest();
		// A point of interest takes precedence over the last speaker.
		GameObject target	= pointOfInterest != null ? pointOfInterest : lastSpeaker;

		return SelectTransform(target);
	}

	private void UpdatelookAtTarget()
	{
		lookAtTarget = SelectLookAtTarget();
	}

	private void MonitorLookAtIKWeight()
	{
		if (m_LookAtIK == null)
            return;
		
		if (m_IKSolverLookAt == null)
            return;

		var weight = m_IKSolverLookAt.IKPositionWeight;
		var targetWeight = m_lookAtTarget == null ? 0.0f : 1.0f;

		// With a target set and a deltaTime of 0.02, the weight goes 0 → 0.02 → 0.04 and so on,
		// reaching 1 after about one second. The clamp makes it land exactly on 0 or 1, which
		// stops further updates. The LookAtIK component stays enabled only while the weight is
		// above 0.
		if (weight != targetWeight)
		{
			weight += Time.deltaTime * Mathf.Sign(targetWeight - weight);
			m_IKSolverLookAt.IKPositionWeight = Mathf.Clamp(weight, 0.0f, 1.0f);
			m_LookAtIK.enabled = m_IKSolverLookAt.IKPositionWeight > 0.0f;
		}
	}

	private void MonitorVisor()
	{
		if (m_visor == null)
			return;

		Vector3 lookAtPosition	= m_lookAtAnchor ? m_lookAtAnchor.position : gameObject.transform.position;
		Vector3 frontPosition	= lookAtPosition + transform.forward;
		Vector3 targetPosition	= m_lookAtTarget != null ? m_lookAtTarget.position : frontPosition;

		// With a deltaTime of 0.02, the first frame moves the visor 2% of the remaining distance
		// and the next frame 4%. After about one second the factor is 1 and the visor snaps to the
		// target position on every frame.
		if (m_lerp < 1.0f)
		{
			m_lerp = Mathf.Clamp(m_lerp + Time.deltaTime, 0.0f, 1.0f);
		}

		m_visor.transform.position = Vector3.Lerp(m_visor.transform.position, targetPosition, m_lerp);
	}

	// UNITY ///////////////////////////////////////////////////////////////////

	private	void	Awake() 
	{
		m_instances.RegisterInstance(this);
	}

	private void OnDestroy()
	{
		m_instances.UnregisterInstance(this);
	}

	private void Start()
	{
		RetrieveDependencies();
		CreateVisor();

		// A target assigned before Start, for example through pointsOfInterest, turns both this
		// component and the IK on at once.
		if (m_lookAtTarget != null && m_LookAtIK)
		{
			enabled = true;
			m_LookAtIK.enabled = true;
		}
	}

	void Update () 
	{
		MonitorLookAtIKWeight();
		MonitorVisor();
	}
}
