/*
 * Defines a non-generic intrusive doubly linked list, SOLMEREN.IList, built from INode, along with
 * the typed ITNode<T> that carries a value. A lighter ISparkList/ISparkNode pair follows it.
 * SOLMEREN.IList keeps the same contract as the Interfacable list: nodes hold their list and
 * neighbour links, attach methods refuse nodes already in a list, and the add and detach callbacks
 * fire after linking is complete. ISparkList has no callbacks and no check that a node is free,
 * and Spark empties it in constant time. The consistency checks call
 * Galnovo.Assertion.UnreachableCode on each broken rule before returning false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////////////////
/// \brief      Node for classic linked lists
////////////////////////////////////////////////////////////////////////////
public class INode
{
    /// <summary>
    /// DEFAULT leaves a finalized node alone; AUTO_DETACH makes the finalizer detach the node from
    /// its list.
    /// </summary>
    public enum MODE
    {
        DEFAULT,
        AUTO_DETACH,
    }

    /// <summary>
    /// Fixed at construction; nothing shown here changes it afterwards.
    /// </summary>
    internal MODE               m_mode      = MODE.DEFAULT;
    /// <summary>
    /// Non-null exactly while the node is attached; SOLMEREN.IList sets and clears it together with
    /// m_pPrv and m_pNxt.
    /// </summary>
    internal SOLMEREN.IList          m_pList     = null;
    internal INode              m_pPrv      = null;
    internal INode              m_pNxt      = null;
   
    public INode() { }                                                              //           Default constructor
    public INode(MODE mode) { m_mode = mode; }                                      // MODE      Filling constructor

    ~INode ()                                                                       //           Default destructor
    {
        // Detaching from the finalizer also runs the list's detach callback, if one is set.
        if (m_mode == MODE.AUTO_DETACH && m_pList != null)
            m_pList.Detach(this);
    }

    /// <summary>
    /// These are read-only views; only SOLMEREN.IList rewrites the fields behind them.
    /// </summary>
    public SOLMEREN.IList        List        { get { return m_pList; } }
    public INode            Prev        { get { return m_pPrv; } }
    public INode            Next        { get { return m_pNxt; } }
}

////////////////////////////////////////////////////////////////////////////
/// \brief      Node for classic linked lists with embedded pointer on object
///             associated.
////////////////////////////////////////////////////////////////////////////
public class ITNode <T> : INode
{
    /// <summary>
    /// The carried value is independent of the links and can be replaced at any time through
    /// Object.
    /// </summary>
    internal T                  m_pObj      = default(T);
   
    public ITNode() { }                                         //         Default constructor
    public ITNode(T pObj) { m_pObj = pObj; }                    // T       Filling constructor
    public ITNode(MODE mode) : base(mode) { }                   // MODE    Filling constructor
    public ITNode(T pObj, MODE mode) : base(mode) { m_pObj = pObj; }    // T, MODE Filling constructor

    public T                    Object  { get { return m_pObj; } set { m_pObj = value; } }
    /// <summary>
    /// The casts assume every neighbour is an ITNode&lt;T&gt;. A plain INode or an ITNode of
    /// another type next to this node makes them throw InvalidCastException, while a null link at
    /// either end yields null.
    /// </summary>
    public new ITNode<T>        Prev    { get { return (ITNode<T>) m_pPrv; } }
    public new ITNode<T>        Next    { get { return (ITNode<T>) m_pNxt; } }
}


////////////////////////////////////////////////////////////////////////////
/// \brief      Dynamic classic list class
////////////////////////////////////////////////////////////////////////////
namespace SOLMEREN
{
    /// <summary>
    /// List of INode instances whose add, detach, swap and pop operations each run in constant
    /// time.
    /// </summary>
    public class IList
    {
        public delegate void OnAdd (INode pNode);
        public delegate void OnDetach (INode pNode);

        /// <summary>
        /// m_pFirst and m_pLast are null together exactly when the list is empty, and m_iNbElts
        /// counts the nodes whose m_pList is this instance.
        /// </summary>
        internal INode m_pFirst     = null;
        internal INode m_pLast      = null;
        internal uint  m_iNbElts    = 0;
        internal OnAdd m_pOnAdd     = null;
        internal OnDetach m_pOnDetach = null;

        public IList () { }
        /// <summary>
        /// Either delegate may be null, in which case that notification is skipped.
        /// </summary>
        public IList (OnAdd pOnAdd, OnDetach pOnDetach)
        {
            m_pOnAdd    = pOnAdd;
            m_pOnDetach = pOnDetach;
        }
        ~IList()
        {
            // We force detach here because interface delegates may not exist anymore when calling DetachAll
            // (When destroying scene for e.g.) This may make internal system crash. Unity ownership would call delegate
            // on detached objects !!! Boom !
            m_pOnDetach = null;
            // DetachAll still clears every node's links and list pointer, so no node keeps
            // referring to this list.
            DetachAll();
        }

        /// <summary>
        /// Refused while nodes are attached, so the callbacks that saw a node added are the ones
        /// that will see it detached.
        /// </summary>
        public bool    SetDelegates   (OnAdd pOnAdd, OnDetach pOnDetach)
        {
            if (m_iNbElts == 0)
            {
                m_pOnAdd    = pOnAdd;
                m_pOnDetach = pOnDetach;
                return true;
            }
            return false;
        }

        public INode   First          { get { return m_pFirst; } }
        public INode   Last           { get { return m_pLast; } }
        public uint    NbElts         { get { return m_iNbElts; } }

        /// <summary>
        /// Constant time, reading the node's own list pointer.
        /// </summary>
        public bool    Contains       (INode pNode) { return (pNode != null) && (pNode.m_pList == this); }

        /// <summary>
        /// On an empty list the end is null, so Detach returns null.
        /// </summary>
        public INode   PopFirst       () { return Detach(m_pFirst); }
        public INode   PopLast        () { return Detach(m_pLast); }

        /// <summary>
        /// The node must be free, with no list and null links, or the call returns false without
        /// changes.
        /// </summary>
        public bool    PushFirst      (INode pNode)
        {
            if (pNode == null) return false;                // Parameters valid ?
            if (pNode.m_pList != null) return false;        // Is the node already attached somewhere else ?
            if (pNode.m_pPrv != null) return false;         // Possible coherency problem in his linking
            if (pNode.m_pNxt != null) return false;         // Possible coherency problem in his linking
            if (m_pFirst != null)   // We need to insert before pFirst
            {
                m_pFirst.m_pPrv      = pNode;               // Link the node backward
            }
            else                    // The list is empty... set up the pLast element as well
            {
                m_pLast = pNode;
            }
            pNode.m_pPrv   = null;           // Set up the node's prev linking
            // This reads the old head before m_pFirst is replaced on the next line, so the order
            // of these two steps matters.
            pNode.m_pNxt   = m_pFirst;       // Set up the node's next linking
            m_pFirst = pNode;           // We are now first node
            pNode.m_pList  = this;           // Fill the list pointer
            m_iNbElts++;                     // Increase the list count
            if (m_pOnAdd != null)
                m_pOnAdd(pNode);
            return true;
        }

        /// <summary>
        /// m_pLast never changes here because the anchor stays after the new node.
        /// </summary>
        public bool    AttachBefore   (INode pAnchor, INode pNode)
        {
            if (pAnchor == null) return false;              // Anchoring point valid ?
            if (pNode == null) return false;                // Parameters valid ?
            if (pAnchor.m_pList != this) return false;      // Anchor needs to be in this list
            if (pNode.m_pList != null) return false;        // Is the node already attached somewhere else ?
            if (pNode.m_pPrv != null) return false;         // Possible coherency problem in his linking
            if (pNode.m_pNxt != null) return false;         // Possible coherency problem in his linking
            pNode.m_pNxt = pAnchor;                         // Node's next is anchor
            pNode.m_pPrv = (pAnchor.m_pPrv);                // Node's previous is anchor previous
            if (pAnchor.m_pPrv != null)                     // Anchor's prev to node's next...
                (pAnchor.m_pPrv).m_pNxt = pNode;
            if (m_pFirst == pAnchor)                        // Anchor was first, it's no more
                m_pFirst = pNode;

            // This runs only after pAnchor.m_pPrv has been copied into the node and its old
            // neighbour relinked; doing it earlier would make the node point back at itself.
            pAnchor.m_pPrv = pNode;                          // Anchor's prev to node
            pNode.m_pList = this;                           // Fill the node's list pointer
            m_iNbElts++;                                    // Increase count
            if (m_pOnAdd != null)
                m_pOnAdd(pNode);
            return true;
        }

        /// <summary>
        /// Mirror of AttachBefore: m_pFirst never changes because the anchor stays before the new
        /// node.
        /// </summary>
        public bool    AttachAfter    (INode pAnchor, INode pNode)
        {
            if (pAnchor == null) return false;              // Anchoring point valid ?
            if (pNode == null) return false;                // Parameters valid ?
            if (pAnchor.m_pList != this) return false;      // Anchor needs to be in this list
            if (pNode.m_pList != null) return false;        // Is the node already attached somewhere else ?
            if (pNode.m_pPrv != null) return false;         // Possible coherency problem in his linking
            if (pNode.m_pNxt != null) return false;         // Possible coherency problem in his linking
            pNode.m_pPrv = pAnchor;                         // Node's previous is anchor
            pNode.m_pNxt = (pAnchor.m_pNxt);                // Node's next is anchor next
            if (pAnchor.m_pNxt != null)                     // Anchor's next to node's previous...
                (pAnchor.m_pNxt).m_pPrv = pNode;
            if (m_pLast == pAnchor)                         // Anchor was last, it's no more...
                m_pLast = pNode;
            // Likewise, this runs only after the anchor's old next node has been copied and
            // relinked.
            pAnchor.m_pNxt = pNode;                         // Anchor's next to node
            pNode.m_pList = this;                           // Fill the node's list pointer
            m_iNbElts++;                                    // Increase count
            if (m_pOnAdd != null)
                m_pOnAdd(pNode);
            return true;
        }

        /// <summary>
        /// Unlike PushFirst and the Attach methods, this does not reject a node whose links are
        /// non-null; they are overwritten. Appending B to a list holding only A gives A.m_pNxt = B,
        /// B.m_pPrv = A, m_pLast = B and a count of 2.
        /// </summary>
        public bool    Append         (INode pNode)
        {
            if (pNode == null) return false;                // Parameters valid ?
            if (pNode.m_pList != null) return false;        // Is the node already attached somewhere else ?
            if (m_pFirst == null)                           // The list is empty... set up the pFirst element as well
                m_pFirst = pNode;
            if (m_pLast != null)                            // Forward linking
                m_pLast.m_pNxt = pNode;
            pNode.m_pPrv     = m_pLast;                         // Backward linking
            pNode.m_pNxt    = null;                        // Node's next is nothing
            pNode.m_pList   = this;                        // Fill the node's list pointer
            m_pLast   = pNode;                           // Our last node is now this one
            m_iNbElts++;                                    // Increase count
            if (m_pOnAdd != null)
                m_pOnAdd(pNode);
            return true;
        }

        /// <summary>
        /// Exchanges the positions of two nodes of this list in constant time, without changing the
        /// count or calling a callback.
        /// </summary>
        public bool    Swap           (INode pElt1, INode pElt2)
        {
            if (pElt1 == null) return false;                // Node valid ?
            if (pElt2 == null) return false;                // Node valid ?
            if (pElt1 == pElt2) return false;               // Same node...
            // List returns m_pList, so these checks match the ones made elsewhere in this class.
            if (pElt1.List != this) return false;           // Are the node in this list ???
            if (pElt2.List != this) return false;           // Are the node in this list ???
            INode prv1 = pElt1.m_pPrv;
            INode nxt1 = pElt1.m_pNxt;
            INode prv2 = pElt2.m_pPrv;
            INode nxt2 = pElt2.m_pNxt;

            // Worked case with pElt2 just before pElt1, in list A,B,C with pElt1 = C and pElt2 =
            // B. C.m_pPrv becomes A, C.m_pNxt becomes B, B.m_pPrv becomes C, and B.m_pNxt becomes
            // null. Below, only A.m_pNxt is repointed to C, and the tail moves to B, giving A,C,B.
            pElt1.m_pPrv = ((prv2 == pElt1) ? pElt2 : prv2);        // Unvalidating the following test if both node are linked
            pElt1.m_pNxt = ((nxt2 == pElt1) ? pElt2 : nxt2);        // No why criticall nodes, we have to use the backward and forward
            pElt2.m_pPrv = ((prv1 == pElt2) ? pElt1 : prv1);        // references on both side to link them back properly
            pElt2.m_pNxt = ((nxt1 == pElt2) ? pElt1 : nxt1);

            // Fixups that would target the other swapped node are skipped, because in the adjacent
            // case those links were already set by the ternaries above.
            if (prv1 != null && prv1 != pElt2)
                prv1.m_pNxt = pElt2;
            if (nxt1 != null && nxt1 != pElt2)
                nxt1.m_pPrv = pElt2;
            if (prv2 != null && prv2 != pElt1)
                prv2.m_pNxt = pElt1;
            if (nxt2 != null && nxt2 != pElt1)
                nxt2.m_pPrv = pElt1;

            // At most one of the two nodes holds the head, so the else-if hands it to the other
            // one.
            if (pElt1 == m_pFirst)
                m_pFirst = pElt2;
            else if (pElt2 == m_pFirst)
                m_pFirst = pElt1;

            // The tail is handed over the same way as the head.
            if (pElt1 == m_pLast)
                m_pLast = pElt2;
            else if (pElt2 == m_pLast)
                m_pLast = pElt1;
            return true;
        }

        /// <summary>
        /// Returns the node it removed, or null when the node is null or belongs elsewhere;
        /// PopFirst and PopLast rely on this.
        /// </summary>
        public INode   Detach         (INode pNode)
        {
            if (pNode == null) return null;                         // Is the referenced valid...
            if (pNode.m_pList != this) return null;                 // Is the node in this list ???
            if (m_pFirst == null) return null;
            if (m_pLast == null) return null;
            // The ends are moved while the node's links are still intact. Detaching the only node
            // of a one-node list leaves both ends null.
            if (pNode == m_pFirst) m_pFirst = pNode.m_pNxt;         // This node is the first one
            if (pNode == m_pLast) m_pLast = pNode.m_pPrv;           // Or the last one
            if (pNode.m_pPrv != null) pNode.m_pPrv.m_pNxt = pNode.m_pNxt;   // Forward linking fix
            if (pNode.m_pNxt != null) pNode.m_pNxt.m_pPrv = pNode.m_pPrv;   // Backward linking fix
            // Clearing the links and list pointer lets the node be attached again, since the
            // attach methods reject any node that still has them.
            pNode.m_pPrv    = null;                                 // Node don't know the List anymore
            pNode.m_pNxt   = null;                                 // Node don't know the List anymore
            pNode.m_pList  = null;                                 // In the Node
            m_iNbElts--;                                            // Bigger big boss
            // The callback sees a fully detached node and a list that already excludes it.
            if (m_pOnDetach != null)
                m_pOnDetach(pNode);
            return pNode;
        }
        /// <summary>
        /// Empties the list front to back, calling the detach callback in list order for each node.
        /// </summary>
        public void     DetachAll     ()
        {
            if (m_pFirst != null)
            {
                while (m_pFirst != null)
                {
                    // The successor is read before the current node's links are cleared.
                    INode nxt = m_pFirst.m_pNxt;
                    INode cur = m_pFirst;
                    m_pFirst.m_pPrv    = null;
                    m_pFirst.m_pNxt    = null;
                    m_pFirst.m_pList   = null;
                    m_pFirst        = nxt;
                    // Callbacks run while m_iNbElts and m_pLast still hold their values from
                    // before the call; both are reset after the loop.
                    if (m_pOnDetach != null)
                        m_pOnDetach(cur);
                }
                // m_pFirst is already null by now; these lines complete the empty-list state.
                m_pFirst    = null;
                m_pLast     = null;
                m_iNbElts   = 0;
            }
        }
        // Here for List's consistency checks...
        public bool CheckConsistency()
        {
            // Header rules: a non-empty list needs both ends set with open outer links, and an
            // empty list needs both ends null.
            if (m_iNbElts > 0)
            {
                if (m_pFirst == null) { Galnovo.Assertion.UnreachableCode(); return false; }
                if (m_pLast == null) { Galnovo.Assertion.UnreachableCode(); return false; }
                if (m_pLast.m_pNxt != null) { Galnovo.Assertion.UnreachableCode(); return false; }
                if (m_pFirst.m_pPrv != null) { Galnovo.Assertion.UnreachableCode(); return false; }
            }
            else
            {
                if (m_pFirst != null) { Galnovo.Assertion.UnreachableCode(); return false; }
                if (m_pLast != null) { Galnovo.Assertion.UnreachableCode(); return false; }
            }
            if (m_pFirst != null)
            {
                // Walks forward from the head, checking each node's list pointer and that its
                // neighbours point back to it. A node with no previous node must be the head, and
                // a node with no next node must be the tail.
                for (INode ptr = m_pFirst; ptr != null; ptr = ptr.m_pNxt)
                {
                    if (ptr.m_pList != this) { Galnovo.Assertion.UnreachableCode(); return false; }

                    if (ptr.m_pPrv != null)
                    {
                        if (ptr.m_pPrv.m_pNxt != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                    }
                    else
                    {
                        if (m_pFirst != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                    }

                    if (ptr.m_pNxt != null)
                    {
                        if (ptr.m_pNxt.m_pPrv != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                    }
                    else
                    {
                        if (m_pLast != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                    }
                }
            }
            return true;
        }
    }
}

/// <summary>
/// Node for ISparkList. It has no finalizer and no mode, so nothing detaches it automatically, and
/// its links are written only by ISparkList.
/// </summary>
public class ISparkNode
{
    internal ISparkList m_pList;
    internal ISparkNode m_pPrv;
    internal ISparkNode m_pNxt;
   
    public ISparkNode() { }
}

public class ITSparkNode <T> : ISparkNode
{
    /// <summary>
    /// Set once by the constructor and exposed read-only.
    /// </summary>
    internal T              m_pObj  = default(T);
    public ITSparkNode(T pObj) { m_pObj = pObj; }
    public T                Object  { get { return m_pObj; } }
}

/// <summary>
/// Lightweight doubly linked list. Its attach methods skip the "node is free" checks of the classic
/// list and fire no callbacks, and Spark drops every node at once.
/// </summary>
public class ISparkList
{
    public delegate void OnAdd (ISparkNode pNode);
    public delegate void OnDetach (ISparkNode pNode);

    /// <summary>
    /// When nodes enter and leave only through these methods, m_pFirst and m_pLast are null
    /// together exactly when the list is empty.
    /// </summary>
    internal ISparkNode m_pFirst;
    internal ISparkNode m_pLast;
    internal uint       m_iNbElts;

    public ISparkList()         { }
    public ISparkNode First     { get { return m_pFirst; } }
    public ISparkNode Last      { get { return m_pLast; } }
    public uint NbElts          { get { return m_iNbElts; } }

    public bool Contains (ISparkNode pNode)
    {
        return (pNode != null) && (pNode.m_pList == this);
    }

    /// <summary>
    /// There is no check that pNode is free: its list pointer and links are overwritten. A node
    /// still linked in a list must therefore not be passed, or its old neighbours keep pointing at
    /// it.
    /// </summary>
    public bool PushFirst (ISparkNode pNode)
    {
        if (pNode == null) return false;    // Parameters valid ?
        if (m_pFirst != null)               // We need to insert before pFirst
        {
            m_pFirst.m_pPrv = pNode;            // Link the node backward
        }
        else                                // The list is empty... set up the pLast element as well
        {
            m_pLast = pNode;
        }
        pNode.m_pPrv    = null;                 // Set up the node's prev linking
        pNode.m_pNxt    = m_pFirst;             // Set up the node's next linking
        m_pFirst        = pNode;                // We are now first node
        pNode.m_pList   = this;                 // Fill the list pointer
        m_iNbElts++;                            // Increase the list count
        return true;
    }

    /// <summary>
    /// The anchor must belong to this list. The node's existing links and list are overwritten
    /// without being checked, so the same precondition as PushFirst applies.
    /// </summary>
    public bool AttachBefore (ISparkNode pAnchor, ISparkNode pNode)
    {
        if (pAnchor == null) return false;      // Anchoring point valid ?
        if (pNode == null) return false;        // Parameters valid ?
        if (pAnchor.m_pList != this) return false;      // Anchor needs to be in this list
        pNode.m_pNxt = pAnchor;                 // Node's next is anchor
        pNode.m_pPrv = (pAnchor.m_pPrv);        // Node's previous is anchor previous
        if (pAnchor.m_pPrv != null)             // Anchor's prev to node's next...
            (pAnchor.m_pPrv).m_pNxt = pNode;
        if (m_pFirst == pAnchor)                // Anchor was first, it's no more
            m_pFirst = pNode;

        pAnchor.m_pPrv = pNode;                 // Anchor's prev to node
        pNode.m_pList  = this;                  // Fill the node's list pointer
        m_iNbElts++;                            // Increase count
        return true;
    }
    /// <summary>
    /// Mirror of AttachBefore, with the same unchecked precondition on pNode; m_pFirst never
    /// changes because the anchor stays before the node.
    /// </summary>
    public bool AttachAfter (ISparkNode pAnchor, ISparkNode pNode)
    {
        if (pAnchor == null) return false;      // Anchoring point valid ?
        if (pNode == null) return false;        // Parameters valid ?
        if (pAnchor.m_pList != this) return false;      // Anchor needs to be in this list
        pNode.m_pPrv = pAnchor;                 // Node's previous is anchor
        pNode.m_pNxt = (pAnchor.m_pNxt);        // Node's next is anchor next

        if (pAnchor.m_pNxt != null)             // Anchor's next to node's previous...
            (pAnchor.m_pNxt).m_pPrv = pNode;
        if (m_pLast == pAnchor)                 // Anchor was last, it's no more...
            m_pLast = pNode;
        pAnchor.m_pNxt  = pNode;                // Anchor's next to node
        pNode.m_pList   = this;                 // Fill the node's list pointer
        m_iNbElts++;                            // Increase count
        return true;
    }

    /// <summary>
    /// The node's old links and list pointer are overwritten without checks, as in PushFirst.
    /// </summary>
    public bool Append (ISparkNode pNode)
    {
        if (pNode == null) return false;        // Parameters valid ?
        if (m_pFirst == null)                   // The list is empty... set up the pFirst element as well
            m_pFirst = pNode;
        if (m_pLast != null)                    // Forward linking
            m_pLast.m_pNxt = pNode;
        pNode.m_pPrv    = m_pLast;              // Backward linking
        pNode.m_pNxt    = null;                 // Node's next is nothing
        pNode.m_pList   = this;                 // Fill the node's list pointer
        m_pLast         = pNode;                // Our last node is now this one
        m_iNbElts++;                            // Increase count
        return true;
    }

    ////////////////////////////////////////////////////////////////////////
    ///     Discard existing nodes
    ////////////////////////////////////////////////////////////////////////
    public void Spark()
    {
        // Only the list's own head, tail and count are cleared, in constant time whatever the
        // size. The nodes keep their old links and m_pList, so Contains still returns true for
        // them until an attach method overwrites those fields.
        m_pFirst    = null;                     // Set up to null
        m_pLast     = null;
        m_iNbElts   = 0;
    }

    ////////////////////////////////////////////////////////////////////////
    ///     For debugging purpose
    ////////////////////////////////////////////////////////////////////////
    public bool CheckConsistency()
    {
        // Applies the same header rules as the classic list's check; nodes dropped by Spark are
        // not reached by the walk.
        if (m_iNbElts > 0)
        {
            if (m_pFirst == null) { Galnovo.Assertion.UnreachableCode(); return false; }
            if (m_pLast == null) { Galnovo.Assertion.UnreachableCode(); return false; }
            if (m_pLast.m_pNxt != null) { Galnovo.Assertion.UnreachableCode(); return false; }
            if (m_pFirst.m_pPrv != null) { Galnovo.Assertion.UnreachableCode(); return false; }
        }
        else
        {
            if (m_pFirst != null) { Galnovo.Assertion.UnreachableCode(); return false; }
            if (m_pLast != null) { Galnovo.Assertion.UnreachableCode(); return false; }
        }
        if (m_pFirst != null)
        {
            // Each node must name this list, and its neighbours must point back to it; the ends
            // must match m_pFirst and m_pLast.
            for (ISparkNode ptr = m_pFirst; ptr != null; ptr = ptr.m_pNxt)
            {
                if (ptr.m_pList != this) { Galnovo.Assertion.UnreachableCode(); return false; }

                if (ptr.m_pPrv != null)
                {
                    if (ptr.m_pPrv.m_pNxt != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                }
                else
                {
                    if (m_pFirst != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                }

                if (ptr.m_pNxt != null)
                {
                    if (ptr.m_pNxt.m_pPrv != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                }
                else
                {
                    if (m_pLast != ptr) { Galnovo.Assertion.UnreachableCode(); return false; }
                }
            }
        }
        return true;
    }
}
