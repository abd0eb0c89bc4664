/*
 * Generic node holding one value plus its list pointer and previous/next links for the
 * Interfacable list. Only the list sets these links, and a node counts as attached exactly while
 * its list pointer is non-null.
 */
namespace Interfacable
{
    ////////////////////////////////////////////////////////////////////////////
    /// \brief      Interfacable::INode
    ///             Basic node implementing INodeInterface for interfaced object
    ///             manipulation and storage.
    ////////////////////////////////////////////////////////////////////////////
    public class INode <T> : INodeInterface
    {
        internal IList m_list = null;
        internal INodeInterface m_prv = null;
        internal INodeInterface m_nxt = null;
        internal T m_obj = default(T);
   
        public INode() { }
        public INode(T obj) { m_obj = obj; }
        ~INode ()
        {
            // A node still attached when finalized is detached from its list, which also runs that
            // list's detach callback.
            if (m_list != null) m_list.Detach(this);
            m_obj = default(T);
        }

        public IList        list {
            get { return m_list; }
            set { m_list = value; }
        }
        public INodeInterface prv {
            get { return m_prv; }
            set { m_prv = value; }
        }
        public INodeInterface nxt {
            get { return m_nxt; }
            set { m_nxt = value; }
        }
        public T               obj {
            get { return m_obj; }
            set { m_obj = value; }
        }

        /// <summary>
        /// A null node converts to default(T) instead of throwing.
        /// </summary>
        public static implicit operator T (INode<T> instance) { return ((instance != null) ? instance.obj : default(T)); }
    }
}
