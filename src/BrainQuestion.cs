/*
 * Tracks one question of the brain board: a tree of clue and deduction nodes under Root, plus a
 * progress State driven by quest-log steps. RetrieveState and NotifyChangedSteps set the State
 * from the start and finish step ids, and SetViewed moves New to Opened. GetNodeState evaluates
 * the tree recursively to decide which nodes are disabled, enabled or activated. Every tree walk
 * goes through GetNodes, whose pre-order listing also fixes the order in which Save writes and
 * Load reads node data, so both must see the same tree.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;

using AC;
using Galnovo;

[Serializable]
public class BrainQuestion : ScriptableObject
{
   /// <summary>
   /// Counter that Save and Load persist only while the question is Opened; this class only stores
   /// it.
   /// </summary>
   public int NbDrops
    {
        get 
        {
            return m_nbDrops;
        }
        set
        {
            m_nbDrops = value;
        }
    }
    public State state
    {
        get { return m_state; }
    }
    /// <summary>
    /// Written by SetState whenever the state actually changes, and forced to Finished by
    /// RetrieveState and Load, so after those calls both state and prevState read Finished.
    /// </summary>
    public State prevState
    {
        get { return m_prevState; }
        set { m_prevState = value; }
    }
    /// <summary>
    /// Quest-log step key whose completion moves the question to New.
    /// </summary>
    public string questStepIdStart
    {
        get { return m_questStepIdStart; }
        set { m_questStepIdStart = value; }
    }
    /// <summary>
    /// Quest-log step key whose completion moves the question to Finished.
    /// </summary>
    public string questStepIdFinish
    {
        get { return m_questStepIdFinish; }
        set { m_questStepIdFinish = value; }
    }
    /// <summary>
    /// When set, GetMainTitle returns m_killerTitle instead of reading the tree.
    /// </summary>
    public bool IsKillerProfile
    {
        get
        {
            return m_killerProfile;
        }
    }
    public BrainQuestion KillerReference
    {
        get
        {
            return m_killerReference;
        }
    }
    public BrainNode Root
    {
        get { return m_root; }
    }
    public ActionListAsset ActionList
    {
        get { return m_actionList; }
    }
    public Behaviour EndBehaviour
    {
        get { return m_behaviour; }
    }

    public enum State
    {
        Closed, // question is not activated...
        New,    // activated but not seen by the player yet.
        Opened, // seen but FT not finished
        Finished, // closed
    }

    public enum Behaviour
    {
        GOTO_QUESTIONS,
        GOTO_GAME
    }

    public enum NodeState
    {
        DISABLED,
        ENABLED,
        ACTIVATED
    }

    /// <summary>
    /// Runtime-only state: these fields are private and lack SerializeField, so Unity does not
    /// store them in the asset. They persist through Save and Load instead.
    /// </summary>
    State m_state;
    State m_prevState;
    [SerializeField]
    string m_questStepIdStart;
    [SerializeField]
    string m_questStepIdFinish;
    [SerializeField]
    BrainNode m_root;
    [SerializeField]
    Behaviour m_behaviour;
    [SerializeField]
    ActionListAsset m_actionList;
    [SerializeField]
    bool m_killerProfile;
    [SerializeField]
    BrainQuestion m_killerReference;
    [SerializeField]
    string m_killerTitle;
    [SerializeField]
    int m_nbDrops;
    /// <summary>
    /// Killer profiles use their own title key. Otherwise the pre-order node list is scanned from
    /// the end, so the title comes from the last deduction in that order. The key INVALID is
    /// returned when the tree holds no deduction.
    /// </summary>
    public Loc GetMainTitle() 
    {
        if (IsKillerProfile)
        {
            return new Loc(m_killerTitle);
        }
        List<BrainNode> nodes = GetNodes(Root);
        if (nodes != null)
        {
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                if (nodes[i] is BrainNodeDeduction)
                {
                    BrainNodeDeduction deduction = nodes[i] as BrainNodeDeduction;
                    return deduction.Deductions.Title;
                }
            }
        }
        return new Loc("INVALID");
    }

    public Loc GetSubTitle()
    {
        BrainNodeDeduction deduction = GetCurrentDeduction();
        return deduction != null ? deduction.Deductions.Title : GetMainTitle();
    }

    /// <summary>
    /// Returns the last deduction in pre-order that is not ACTIVATED, because each hit overwrites
    /// nextDeduction. When every deduction is activated it falls back to the first one, and it
    /// returns null for a tree with none. Example: with D1 activated and D2 and D3 not, D3 is
    /// returned.
    /// </summary>
    public BrainNodeDeduction GetCurrentDeduction() 
    {
        List<BrainNode> nodes = GetNodes(Root);
        BrainNodeDeduction nextDeduction = null;
        BrainNodeDeduction firstDeduction = null;
        for (int i = 0, count = nodes.Count; i < count; i++)
        {
            if (nodes[i] is BrainNodeDeduction)
            {
                if (firstDeduction == null)
                {
                    firstDeduction = nodes[i] as BrainNodeDeduction;
                }
                if (GetNodeState(nodes[i]) != NodeState.ACTIVATED)
                {
                    nextDeduction = nodes[i] as BrainNodeDeduction;
                }
            }
        }
        if (nextDeduction != null)
        {
            return nextDeduction;
        }
        if (firstDeduction != null)
        {
            return firstDeduction;
        }
        return null;
    }

    /// <summary>
    /// Collects deductions in the same pre-order as GetNodes.
    /// </summary>
    public List<BrainNodeDeduction> GetDeductions()
    {
        List<BrainNodeDeduction> deductions = new List<BrainNodeDeduction>();
        List<BrainNode> nodes = GetNodes(Root);
        for (int i = 0, count = nodes.Count; i < count; i++)
        {
            if (nodes[i] is BrainNodeDeduction)
            {
                deductions.Add(nodes[i] as BrainNodeDeduction);
            }
        }
        return deductions;
    }

    /// <summary>
    /// Completed once the root evaluates ACTIVATED, which requires every descendant to be activated
    /// too. A null Root also counts as completed, because GetNodeState returns ACTIVATED for null.
    /// </summary>
    public bool IsCompleted() 
    {
        return GetNodeState(Root) == NodeState.ACTIVATED;
    }

    /// <summary>
    /// prevState only moves when the value changes, so setting the same state twice keeps the
    /// earlier transition.
    /// </summary>
    public void SetState(State state) 
    {
        if (state != m_state)
        {
            m_prevState = m_state;
            m_state = state;
        }
    }

    /// <summary>
    /// Rebuilds the state from the completed quest entries, scanned in reverse list order; the
    /// first entry matching either step id decides. A finish match sets both state and prevState to
    /// Finished. A start match sets New but keeps Opened, so an already viewed question does not
    /// become new again. No match closes the question.
    /// </summary>
    public void RetrieveState()
    {
        List<QuestEntry> entries = Config<QuestLog>.Instance.activeQuests.GetEntries(QuestEntry.STATE.COMPLETED);
        entries.Reverse();
        for (int i=0; i<entries.Count; i++)
        {
            if (entries[i].loc.key == m_questStepIdFinish)
            {
                SetState(State.Finished);
                prevState = State.Finished;
                return;
            }
            if (entries[i].loc.key == m_questStepIdStart)
            {
                if (m_state != State.Opened)
                {
                    SetState(State.New);
                }
                return;
            }
        }
        SetState(State.Closed);
    }

    /// <summary>
    /// Only the New to Opened transition counts as viewing, and only that transition notifies
    /// BrainMgr.
    /// </summary>
    public void SetViewed()
    {
        if (state == State.New)
        {
            SetState(State.Opened);
            Singleton<BrainMgr>.Instance.OnQuestionStateChanged();
        }
    }

    /// <summary>
    /// Ignored once Finished. Among the completed entries, the first whose key matches the start or
    /// finish step applies its transition and returns true. A start match also queues the main
    /// title key on the current profile's notification list when a profile exists. Returns false
    /// when nothing matched.
    /// </summary>
    public bool NotifyChangedSteps(List<QuestEntry> entries)
    {
        if (state != State.Finished)
        {
            for (int i=0; i<entries.Count; i++)
            {
                if (entries[i].state.cur == (int)QuestEntry.STATE.COMPLETED)
                {
                    if (entries[i].loc.key == m_questStepIdStart)
                    {
                        SetState(State.New);
                        Profil profil = Profils.current;
                        if (profil != null)
                        {
                            profil.datas.brainQuestionsToNotify.Add(GetMainTitle().key);
                        }
                        return true;
                    }
                    else if (entries[i].loc.key == m_questStepIdFinish)
                    {
                        SetState(State.Finished);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Breadth-first search that uses the list as a queue: index 0 is examined, its children are
    /// appended, then it is removed. Returns the first clue node holding the given game clue, with
    /// node set to it; otherwise returns false with node null.
    /// </summary>
    public bool IsUsed(BrainClue clue, out BrainNodeClue node)
    {
        node = null;
        if (m_root != null)
        {
            List<BrainNode> buffer = new List<BrainNode>();
            buffer.Add(m_root);
         
            while (buffer.Count > 0)
            {
                BrainNodeClue clueToEval = buffer[0] as BrainNodeClue;
                if (clueToEval != null && clueToEval.GameClue == clue)
                {
                    node = clueToEval;
                    return true;
                }
                for (int i = 0, count = buffer[0].ChildCount; i < count; i++)
                {
                    buffer.Add(buffer[0].GetChild(i));
                }
                buffer.RemoveAt(0);
            }
        }
     
        return false;
    }

    /// <summary>
    /// Public entry point, which always includes the sibling check.
    /// </summary>
    public NodeState GetNodeState(BrainNode node)
    {
        return GetNodeState(node, true);
    }

    /// <summary>
    /// Clears this clue from every node that holds it before assigning it to node, so a game clue
    /// sits on at most one node of this question. Reassigning it to the node that already holds it
    /// leaves it there.
    /// </summary>
    public void SetGameClue(BrainNodeClue node, BrainClue clue)
    {
        List<BrainNode> nodes = GetNodes(Root);
        for (int i=0, count = nodes.Count; i<count; i++)
        {
            BrainNodeClue bn = nodes[i] as BrainNodeClue;
            if (bn != null && bn.GameClue == clue)
            {
                bn.GameClue = null;
            }
        }

        node.GameClue = clue;
    }

    /// <summary>
    /// Each node receives true only when the question is Finished.
    /// </summary>
    public void UpdateGameValues() 
    {
        List<BrainNode> nodes = GetNodes(Root);
        for (int i = 0, count = nodes.Count; i < count; i++)
        {
            nodes[i].SetGameValue( state == State.Finished);
        }
    }

    /// <summary>
    /// Reads the layout Save writes, starting with the state int. Only an Opened question carries
    /// the drop count, the node count and, per node, its type name followed by node data. Stops
    /// with false when the count or a type name differs from the current tree or a node fails to
    /// load; nodes read before that point stay loaded.
    /// </summary>
    public bool Load(Stream stream, WrapFormatter formatter)
    {
        List<BrainNode> nodes = GetNodes(Root);

        int s = formatter.Deserialize<int>(stream);
        SetState((State)s);

        // Matches RetrieveState, so a loaded finished question reads Finished in both state and
        // prevState.
        if (state == State.Finished)
            prevState = State.Finished;

        if (state != State.Opened)
            return true;

        m_nbDrops = formatter.Deserialize<int>(stream);
        int count = formatter.Deserialize<int>(stream);
        if (count != nodes.Count)
        {
            return false;
        }
        for (int i = 0, c = nodes.Count; i < c; i++)
        {
            string t = formatter.Deserialize<string>(stream);
            if (t != nodes[i].GetType().Name || !nodes[i].Load(stream, formatter))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Writes nodes in GetNodes pre-order, each tagged with its runtime type name so Load can
    /// detect a changed tree. Non-Opened states write only the state value.
    /// </summary>
    public bool Save(Stream stream, WrapFormatter formatter)
    {
        List<BrainNode> nodes = GetNodes(Root);

        formatter.Serialize<int>(stream, (int)state);

        if (state != State.Opened)
            return true;

        formatter.Serialize<int>(stream, m_nbDrops);
        formatter.Serialize<int>(stream, nodes.Count);
        for (int i = 0, count = nodes.Count; i < count; i++)
        {
            formatter.Serialize<string>(stream, nodes[i].GetType().Name);
            if (!nodes[i].Save(stream, formatter))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Recursive pre-order: a node is listed before its children, and children go left to right. A
    /// null root gives an empty list, never null.
    /// </summary>
    protected List<BrainNode> GetNodes(BrainNode root)
    {
        List<BrainNode> nodeList = new List<BrainNode>();

        if (root != null)
        {
            nodeList.Add(root);
            for (int i = 0, count = root.ChildCount; i < count; i++)
            {
                nodeList.AddRange(GetNodes(root.GetChild(i)));
            }
        }
        return nodeList;
    }

    /// <summary>
    /// Evaluates a node bottom-up. Null counts as ACTIVATED, so a missing child never blocks its
    /// parent, while any non-activated child disables the node. With checkBrothers, a disabled
    /// sibling also disables it. Siblings are evaluated with checkBrothers false so that two
    /// siblings do not recurse into each other endlessly.
    /// </summary>
    protected NodeState GetNodeState(BrainNode node, bool checkBrothers)
    {
        if (node == null)
        {
            return NodeState.ACTIVATED;
        }
        for (int i = 0, count = node.ChildCount; i < count; i++)
        {
            if (GetNodeState(node.GetChild(i)) != NodeState.ACTIVATED)
            {
                return NodeState.DISABLED;
            }
        }
        BrainNode parent = Root.GetParent(node);
        if (checkBrothers && parent != null)
        {
            for (int i = 0, count = parent.ChildCount; i < count; i++)
            {
                if (parent.GetChild(i) != node && GetNodeState(parent.GetChild(i), false) == NodeState.DISABLED)
                {
                    return NodeState.DISABLED;
                }
            }
        }

        // A placed clue is ACTIVATED when it equals the GoodClue of any clue sibling, itself
        // included, so clues under one parent may be placed in any order. Example: for siblings A
        // and B with good clues X and Y, placing Y on A activates A. With no parent or a single
        // child, only the node's own GoodClue is compared. An unplaced or unmatched clue stays
        // ENABLED.
        if (node is BrainNodeClue )
        {
            BrainNodeClue clue = node as BrainNodeClue;
            if (clue.GameClue != null)
            {
                for (int i = 0, count = (parent != null ? parent.ChildCount : 1); i < count; i++)
                {
                    BrainNodeClue childClue = count > 1 ? parent.GetChild(i) as BrainNodeClue : clue;
                    if (childClue != null && childClue.GoodClue == clue.GameClue)
                    {
                        return NodeState.ACTIVATED;
                    }
                }
            }
            return NodeState.ENABLED;
        }
        else if (node is BrainNodeDeduction)
        {
            // Deductions are ENABLED until a game deduction is attached and ACTIVATED when it is
            // Valid; otherwise they fall through to DISABLED. Any other node type is also
            // DISABLED.
            BrainNodeDeduction deduction = node as BrainNodeDeduction;
            if (deduction.GameDeduction == null)
            {
                return NodeState.ENABLED;
            }
            if (deduction.GameDeduction.Valid)
            {
                return NodeState.ACTIVATED;
            }
        }
        return NodeState.DISABLED;
    }

    /// <summary>
    /// Each time Unity enables the asset the question starts Closed, and prevState receives the
    /// state it held before.
    /// </summary>
    void OnEnable()
    {
        SetState(State.Closed);
    }

    /// <summary>
    /// Assigns the fields directly rather than through SetState, so both state and prevState end
    /// Closed. It then resets every node in the tree.
    /// </summary>
    public void Reset()
    {
        m_state = BrainQuestion.State.Closed;
        prevState = BrainQuestion.State.Closed;
        List<BrainNode> nodes = GetNodes(Root);
        for (int i = 0, count = nodes.Count; i < count; i++)
        {
            nodes[i].Reset();
        }
    }
}
