using System.Collections.Generic;
using UnityEngine;
using AC;

/*
 * The root of a puzzle prefab (a puzzle, a zoom on part of the scene or an item viewed in 3D):
 * its first camera, the lists run when it starts and when it is left, and its steps. It sets up
 * its hotspots; its automatic help solves the first step not yet solved by running its list.
 */
public class Puzzle : AutoHelp
{
	public enum Type
	{
		Puzzle,
		Zoom,
		Inventory
	}

	public Type type;
	public _Camera firstCamera;
	public ActionListAsset startActionList;
	public ActionListAsset quitActionList;
	public List<PuzzleStep> Steps = new List<PuzzleStep>();
	[SerializeField]
	private List<int> m_stepIds = new List<int>();
	private PuzzleStep m_helpedStep;

	void Start()
	{
		foreach (PuzzleHotspot hotspot in GetComponentsInChildren<PuzzleHotspot>(true))
		{
			hotspot.Init();
		}
	}

	void Update()
	{
		// The helped step's list ended without deciding the step: it counts as solved.
		if (m_helpedStep != null && m_helpedStep.IsRunning() && !m_helpedStep.ActionList.IsRunning())
		{
			ValidStep();
		}
	}

	public void RunStartActionList()
	{
		if (startActionList != null)
		{
			AdvGame.RunActionListAsset(startActionList);
		}
	}

	public void RunQuitActionList()
	{
		if (quitActionList != null)
		{
			AdvGame.RunActionListAsset(quitActionList);
		}
	}

	// A new step takes the id after the highest one in use.
	public int FindUniqueStepId()
	{
		int id = 0;
		for (int i = 0; i < m_stepIds.Count; ++i)
		{
			id = Mathf.Max(id, m_stepIds[i] + 1);
		}
		m_stepIds.Add(id);
		return id;
	}

	public void RemoveStepId(int id)
	{
		m_stepIds.Remove(id);
	}

	public void StepChanged(PuzzleStep step)
	{
		step.Stop();
		if (step == m_helpedStep && step.StepState == PuzzleStep.State.Success)
		{
			ValidStep();
		}
	}

	// The step being solved by the automatic help is solved: the help ends.
	public void ValidStep()
	{
		PuzzleStep step = m_helpedStep;
		m_helpedStep = null;
		if (step != null)
		{
			step.StepState = PuzzleStep.State.Success;
			step.Stop();
			ResignSelf(true);
		}
	}

	public override void StartAutomaticHelp()
	{
		m_helpedStep = Steps.Find(step => step.StepState != PuzzleStep.State.Success);
		if (m_helpedStep == null)
		{
			ResignSelf(true);
		}
		else
		{
			m_helpedStep.Resolve();
		}
	}

	public override void ResignAutomaticHelp()
	{
		if (m_helpedStep != null)
		{
			m_helpedStep.Stop();
			m_helpedStep = null;
		}
		ResignSelf(false);
	}
}
