/*
 * Records unlocked integer ids in two forms: a fixed-capacity bit field for membership tests, and
 * a list that keeps the ids in unlock order. Add keeps both in step and notifies the optional
 * listener only on a first unlock of an in-range id. Serialize writes the bit field and then the
 * list, and Deserialize reads them back in that same order, so the two methods must change
 * together. The listener is excluded from serialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Galnovo
{
    [System.Serializable]
    public class UnlockedItems
    {
        // TYPES ///////////////////////////////////////////////////////////////
        public delegate void Listener(int item);

        // MEMBERS /////////////////////////////////////////////////////////////

        [System.NonSerialized]
        private Listener m_listener = null;

        [SerializeField]
        private BitsField m_flags = new BitsField(32);

        [SerializeField]
        private List<int> m_list = new List<int>();

        // CONSTRUCT + OPERATORS ///////////////////////////////////////////////
        public UnlockedItems(int capacity)
        {
            // Resizes the bit field to the requested capacity, which then bounds the ids that Add
            // accepts.
            m_flags.SetNbBits(capacity);
        }

        // PUBLIC //////////////////////////////////////////////////////////////

        public Listener listener
        {
            get { return m_listener; }
            set { m_listener = value; }
        }

        public int count
        {
            get { return m_list.Count; }
        }

        public List<int> list
        {
            get { return m_list; }
        }

        public void Reset()
        {
            m_flags.ResetAll();
            m_list.Clear();
        }

        public bool Contains(int item)
        {
            // Checks only the bit field, never the list.
            return m_flags.IsSet(item);
        }

        public void DebugLockAll()
        {
            Reset();
        }

        public void DebugUnlockAll()
        {
            // Afterwards the list holds every id in ascending order; for example, a capacity of 4
            // gives [0,1,2,3]. The listener is not called.
            m_flags.SetAll();
            m_list.Clear();
            m_list.Capacity = m_flags.capacity;
            for (int i = 0; i < m_flags.capacity; ++i)
            {
                m_list.Add(i);
            }
        }

        public bool Add(int item)
        {
            // Ids outside [0, capacity) are rejected; with a capacity of 10, both -1 and 10 return
            // false.
            if (item < 0)
                return false;
            if (item >= m_flags.capacity)
                return false;

            // An id that is already set returns false without touching the list or calling the
            // listener, so the list never holds duplicates.
            if (!m_flags.IsSet(item))
            {
                m_flags.Set(item);
                m_list.Add(item);
                if (m_listener != null)
                    m_listener(item);
                return true;
            }
            return false;
        }

        public bool Serialize(Stream stream, WrapFormatter formatter)
        {
            if (stream == null)
                return false;
            if (formatter == null)
                return false;

            m_flags.Serialize(stream, formatter);
            formatter.Serialize(stream, m_list);
            return true;
        }

        public bool Deserialize(Stream stream, WrapFormatter formatter)
        {
            if (stream == null)
                return false;
            if (formatter == null)
                return false;

            m_flags.Deserialize(stream, formatter);
            // The list is replaced by the deserialized instance rather than filled in place.
            m_list = formatter.Deserialize<List<int>>(stream);
            return true;
        }
    }
}
