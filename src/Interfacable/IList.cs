/*
 * Keeps an intrusive doubly linked list of INodeInterface nodes. Each node carries its own list
 * pointer and neighbour links, so insertion, removal and membership need no search. Every attach
 * path checks that the node is free, rewires its neighbours, updates first and last, increments
 * the count, and then calls the optional add callback. Detach reverses these steps and then calls
 * the detach callback. Nodes must be linked and unlinked only through these methods, because
 * Contains and CheckConsistency trust each node's list pointer.
 */
namespace Interfacable
{
    ////////////////////////////////////////////////////////////////////////////
    /// \brief      List for INodeInterface instance.
    /// \details    Complex but fast
    ///               - attach          : O(1)
    ///               - detach          : O(1)
    ///               - contains        : O(1)
    ///               - getsibling   : O(1)
    ////////////////////////////////////////////////////////////////////////////
    public class IList
    {
        public delegate void OnAdd (INodeInterface pNode);
        public delegate void OnDetach (INodeInterface pNode);

        /// <summary>
        /// m_first and m_last are both null exactly when the list is empty, and m_count equals the
        /// number of nodes whose list is this instance.
        /// </summary>
        internal INodeInterface m_first = null;
        internal INodeInterface m_last = null;
        internal uint           m_count = 0;
        /// <summary>
        /// Both callbacks receive the node only after its links and list pointer are fully updated.
        /// </summary>
        internal OnAdd          m_onAdd = null;
        internal OnDetach       m_onDetach = null;

        public IList () { }
        public IList (OnAdd onAdd, OnDetach onDetach)
        {
            m_onAdd    = onAdd;
            m_onDetach = onDetach;
        }

        public bool    SetDelegates   (OnAdd pOnAdd, OnDetach pOnDetach)
        {
            // Replacement is refused while nodes are attached (returning false and keeping the old
            // pair), so every attached node's add and detach callbacks come from the same pair.
            if (m_count == 0)
            {
                m_onAdd    = pOnAdd;
                m_onDetach = pOnDetach;
                return true;
            }
            return false;
        }

        public INodeInterface first      { get { return m_first; } }
        public INodeInterface last       { get { return m_last; } }
        public uint            Count     { get { return m_count; } }

        /// <summary>
        /// Constant time, since membership is read from the node's own back-pointer rather than by
        /// walking the list.
        /// </summary>
        public bool            Contains  (INodeInterface node) { return (node != null) && (node.list == this); }

        /// <summary>
        /// On an empty list m_first is null, so Detach returns null and nothing changes.
        /// </summary>
        public INodeInterface  PopFirst  () { return Detach(m_first); }
        public INodeInterface  PopLast   () { return Detach(m_last); }

        public bool         PushFirst    (INodeInterface node)
        {
            if (node == null) return false;             // Parameters valid ?
            if (node.list != null) return false;        // Is the node already attached somewhere else ?
            if (node.prv != null) return false;         // Possible coherency problem in his linking
            if (node.nxt != null) return false;         // Possible coherency problem in his linking
            if (m_first != null)    // We need to insert before m_first
            {
                m_first.prv = node;      // Link the node backward
            }
            else                    // The list is empty... set up the m_last element as well
            {
                m_last = node;
            }
            node.prv   = null;           // Set up the node's prev linking
            node.nxt   = m_first;        // Set up the node's next linking
            m_first = node;         // We are now first node
            node.list  = this;           // Fill the list pointer
            m_count++;                   // Increase the list count
            if (m_onAdd != null)
                m_onAdd(node);
            return true;
        }
        /// <summary>
        /// m_last never changes here because the anchor stays after the new node; only an anchor
        /// that was first hands the head to the node.
        /// </summary>
        public bool     AttachBefore (INodeInterface anchor, INodeInterface node)
        {
            if (anchor == null) return false;           // Anchoring point valid ?
            if (node == null) return false;             // Parameters valid ?
            if (anchor.list != this) return false;      // Anchor needs to be in this list
            if (node.list != null) return false;        // Is the node already attached somewhere else ?
            if (node.prv != null) return false;         // Possible coherency problem in his linking
            if (node.nxt != null) return false;         // Possible coherency problem in his linking
            node.nxt = anchor;                          // Node's next is anchor
            node.prv = (anchor.prv);                    // Node's previous is anchor previous
            if (anchor.prv != null)                     // Anchor's prev to node's next...
                (anchor.prv).nxt = node;
            if (m_first == anchor)                      // Anchor was first, it's no more
                m_first = node;

            anchor.prv = node;                          // Anchor's prev to node
            node.list = this;                           // Fill the node's list pointer
            m_count++;                                  // Increase count
            if (m_onAdd != null)
                m_onAdd(node);
            return true;
        }
        /// <summary>
        /// Mirror of AttachBefore: m_first never changes because the anchor stays before the new
        /// node, and only an anchor that was last hands the tail over.
        /// </summary>
        public bool     AttachAfter  (INodeInterface anchor, INodeInterface node)
        {
            if (anchor == null) return false;           // Anchoring point valid ?
            if (node == null) return false;             // Parameters valid ?
            if (anchor.list != this) return false;      // Anchor needs to be in this list
            if (node.list != null) return false;        // Is the node already attached somewhere else ?
            if (node.prv != null) return false;         // Possible coherency problem in his linking
            if (node.nxt != null) return false;         // Possible coherency problem in his linking
            node.prv = anchor;                          // Node's previous is anchor
            node.nxt = (anchor.nxt);                    // Node's next is anchor next
            if (anchor.nxt != null) (anchor.nxt).prv = node;    // Anchor's next to node's previous...
            if (m_last == anchor) m_last = node;        // Anchor was last, it's no more...
            anchor.nxt = node;                          // Anchor's next to node
            node.list  = this;                          // Fill the node's list pointer
            m_count++;                                  // Increase count
            if (m_onAdd != null)
                m_onAdd(node);
            return true;
        }
        /// <summary>
        /// Unlike the other attach methods, this one does not reject a node with non-null prv or
        /// nxt; it overwrites both. Appending B to a list holding only A leaves first at A, sets
        /// A.nxt to B and B.prv to A, and makes B last with count 2.
        /// </summary>
        public bool     Append       (INodeInterface node)
        {
            if (node == null) return false;         // Parameters valid ?
            if (node.list != null) return false;    // Is the node already attached somewhere else ?
            if (m_first == null) m_first = node;    // The list is empty... set up the m_first element as well
            if (m_last != null) m_last.nxt = node;  // Forward linking
            node.prv   = m_last;                    // Backward linking
            node.nxt  = null;                       // Node's next is nothing
            node.list  = this;                      // Fill the node's list pointer
            m_last     = node;                      // Our last node is now this one
            m_count++;                              // Increase count
            if (m_onAdd != null)
                m_onAdd(node);
            return true;
        }

        /// <summary>
        /// Exchanges the positions of two nodes of this list. The count stays the same and neither
        /// callback runs.
        /// </summary>
        public bool     Swap         (INodeInterface node1, INodeInterface node2)
        {
            if (node1 == null) return false;        // Node valid ?
            if (node2 == null) return false;        // Node valid ?
            if (node1 == node2) return false;       // Same node...
            if (node1.list != this) return false;   // Are the node in this list ???
            if (node2.list != this) return false;   // Are the node in this list ???
            INodeInterface prv1 = node1.prv;
            INodeInterface nxt1 = node1.nxt;
            INodeInterface prv2 = node2.prv;
            INodeInterface nxt2 = node2.nxt;

            // The ternaries handle adjacent nodes. For list A,B with node1 = A and node2 = B:
            // A.prv becomes B, A.nxt null, B.prv null, and B.nxt becomes A. The head then moves to
            // B and the tail to A, giving B,A.
            node1.prv = ((prv2 == node1) ? node2 : prv2);       // Unvalidating the following test if both node are linked
            node1.nxt = ((nxt2 == node1) ? node2 : nxt2);       // No why criticall nodes, we have to use the backward and forward
            node2.prv = ((prv1 == node2) ? node1 : prv1);       // references on both side to link them back properly
            node2.nxt = ((nxt1 == node2) ? node1 : nxt1);

            // The guards skip fixups that would make a swapped node point at itself when the two
            // were neighbours; those links were already set by the ternaries above.
            if (prv1 != null && prv1 != node2)
                prv1.nxt = node2;
            if (nxt1 != null && nxt1 != node2)
                nxt1.prv = node2;
            if (prv2 != null && prv2 != node1)
                prv2.nxt = node1;
            if (nxt2 != null && nxt2 != node1)
                nxt2.prv = node1;

            // Only one of the two can be first (and likewise last), so else-if is enough:
            // whichever held the head passes it to the other.
            if (node1 == m_first)
                m_first = node2;
            else if (node2 == m_first)
                m_first = node1;

            if (node1 == m_last)
                m_last = node2;
            else if (node2 == m_last)
                m_last = node1;
            return true;
        }

        /// <summary>
        /// Returns the detached node, which lets PopFirst and PopLast return it; returns null for
        /// null or for a node that is not in this list.
        /// </summary>
        public INodeInterface Detach       (INodeInterface node)
        {
            if (node == null) return null;                              // Is the referenced valid...
            if (node.list != this) return null;                         // Is the node in this list ???
            if (m_first == null) return null;
            if (m_last == null) return null;
            // The head and tail are updated while node.nxt and node.prv are still intact. For a
            // single-node list both become null.
            if (node == m_first) m_first = node.nxt;                    // This node is the first one
            if (node == m_last) m_last = node.prv;                      // Or the last one
            if (node.prv != null) node.prv.nxt = node.nxt;              // Forward linking fix
            if (node.nxt != null) node.nxt.prv = node.prv;              // Backward linking fix
            // Clearing all three fields is what makes the node attachable again, because
            // PushFirst, AttachBefore and AttachAfter reject nodes with a list or non-null links.
            node.prv   = null;                                          // Node don't know the List anymore
            node.nxt   = null;                                          // Node don't know the List anymore
            node.list  = null;                                          // In the Node
            m_count--;                                                  // Bigger big boss
            // The callback runs only after the node is fully free, so it sees the list already
            // without it.
            if (m_onDetach != null)
                m_onDetach(node);
            return node;
        }
        /// <summary>
        /// Empties the list front to back, calling the detach callback once per node in list order.
        /// </summary>
        public void             DetachAll   ()
        {
            if (m_first != null)
            {
                while (m_first != null)
                {
                    // The successor is captured before the node's links are cleared; reading it
                    // afterwards would end the walk early.
                    INodeInterface nxt = m_first.nxt;
                    INodeInterface cur = m_first;
                    m_first.prv    = null;
                    m_first.nxt    = null;
                    m_first.list   = null;
                    m_first        = nxt;
                    // During these callbacks m_count and m_last still hold their values from
                    // before the call; they are reset only after the loop.
                    if (m_onDetach != null)
                        m_onDetach(cur);
                }
                // m_first is already null when the loop ends; these lines restore the empty-list
                // state for the count and the tail.
                m_first    = null;
                m_last     = null;
                m_count    = 0;
            }
        }
        // Here for List's consistency checks...
        public bool CheckConsistency()
        {
            // The header checks come first: a non-empty list must have both ends set with open
            // outer links, and an empty list must have both ends null.
            if (m_count > 0)
            {
                if (m_first == null) return false;
                if (m_last == null) return false;
                if (m_last.nxt != null) return false;
                if (m_first.prv != null) return false;
            }
            else
            {
                if (m_first != null) return false;
                if (m_last != null) return false;
            }
            if (m_first != null)
            {
                // Every node must name this list, and each neighbour link must point back to it. A
                // node with no previous node must be the head, and a node with no next node must
                // be the tail.
                for (INodeInterface ptr = m_first; ptr != null; ptr = ptr.nxt)
                {
                    if (ptr.list != this) return false;

                    if (ptr.prv != null)
                    {
                        if (ptr.prv.nxt != ptr) return false;
                    }
                    else
                    {
                        if (m_first != ptr) return false;
                    }

                    if (ptr.nxt != null)
                    {
                        if (ptr.nxt.prv != ptr) return false;
                    }
                    else
                    {
                        if (m_last != ptr) return false;
                    }
                }
            }
            return true;
        }
    }
}
