/*
 * Stores a growable set of on/off flags packed into int chunks. The fields are Unity-serialized,
 * and a separate pair of methods saves and loads them through a stream. SetNbBits (called directly
 * or by the sized constructor) sizes the chunk array. Until it runs, m_nbBits is 0, so Set, Reset
 * and IsSet treat every index as out of range. Growing keeps existing chunks and zeroes the new
 * ones, and capacity always covers a whole number of chunks, so it can exceed the requested count.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class BitsField
{
    [SerializeField]
    int[] m_chunks = null;
    [SerializeField]
    int m_nbChunks = 0;
    [SerializeField]
    int m_nbBits = 0;

    public BitsField () { }
    public BitsField (int iNbBits) { SetNbBits(iNbBits); }

    [NonSerialized] static int m_chunksSize  = 4;           // In bytes
    [NonSerialized] static int m_chunksBits  = m_chunksSize << 3;
    /// <summary>
    /// Used as the bit-to-chunk shift: bit &gt;&gt; m_chunksShift picks the chunk, and the
    /// remainder picks the bit inside it.
    /// </summary>
    [NonSerialized] static int m_chunksShift = ALIGN.GetNearestPow2AlignementShift(m_chunksBits);

    public int capacity { get { return m_nbBits; } }

    ~BitsField () { Destroy(); }
    public void Destroy()
    {
        m_chunks  = null;
        m_nbChunks = 0;
        m_nbBits   = 0;
    }
    public bool SetNbBits (int nbBits)
    {
        // If passed value is zero or negative, just destroy our buffer.
        if (nbBits <= 0)
        {
            Destroy();
            return true;
        }
        // Capacity is recomputed below as m_nbChunks << m_chunksShift, not taken from nbBits. With
        // 32-bit chunks and a shift of 5, two chunks report a capacity of 64.
        int nbChunks = ALIGN.Align(nbBits, m_chunksBits) >> m_chunksShift;
        if (m_nbChunks != nbChunks)
        {
            Array.Resize(ref m_chunks, nbChunks);
            if (m_chunks != null)
            {
                // Only chunks added by growth are cleared, so kept chunks keep their flags;
                // shrinking drops the flags held in the removed tail chunks.
                if (m_nbChunks < nbChunks)
                    Array.Clear(m_chunks, m_nbChunks, nbChunks - m_nbChunks);
                m_nbChunks = m_chunks.Length;
                m_nbBits   = m_nbChunks << m_chunksShift;
            }
        }
        // True only when the array now holds exactly the computed chunk count.
        return ((m_chunks != null) && (m_chunks.Length == nbChunks));
    }

    public void ResetAll()
    {
        if (m_chunks != null)
            Array.Clear(m_chunks, 0, m_chunks.Length);
    }
    public void SetAll()
    {
        if (m_chunks != null)
        {
            // -1 has every bit set in two's complement, so this turns on every flag in each chunk,
            // including the bits past the requested count.
            for (int i = 0; i < m_chunks.Length; ++i)
                m_chunks[i] = -1;
        }
    }

    public void Set (int bit)
    {
        // Indices outside [0, capacity) are ignored rather than throwing, which also covers a
        // field that was never sized.
        if ((bit < 0) || (bit >= m_nbBits)) return;
        int index = bit >> m_chunksShift;
        // The in-chunk position is the bit minus the chunk's first bit. With a shift of 5, bit 37
        // gives index 1 and mask 1 << (37 - 32) = 1 << 5.
        int mask  = (1 << (bit - (index << (int) m_chunksShift)));
        m_chunks[index] |= mask;
    }
    public void Reset (int bit)
    {
        if ((bit < 0) || (bit >= m_nbBits)) return;
        int index = bit >> m_chunksShift;
        int mask  = (1 << (bit - (index << (int) m_chunksShift)));
        m_chunks[index] &= ~mask;
    }
    public bool IsSet (int bit)
    {
        // Out-of-range bits read as unset.
        if ((bit < 0) || (bit >= m_nbBits)) return false;
        int index = bit >> m_chunksShift;
        int mask  = (1 << (bit - (index << (int) m_chunksShift)));
        return ((m_chunks[index] & mask) != 0);
    }

    public bool Serialize (Stream stream, WrapFormatter formatter)
    {
        if (stream == null) return false;
        if (formatter == null) return false;
        // Deserialize reads back these three values in this same order, so both methods must
        // change together.
        formatter.Serialize(stream, this.m_chunks);
        formatter.Serialize(stream, this.m_nbChunks);
        formatter.Serialize(stream, this.m_nbBits);
        return true;
    }
    public bool Deserialize (Stream stream, WrapFormatter formatter)
    {
        if (stream == null) return false;
        if (formatter == null) return false;
        // State is replaced wholesale, with no check that the chunk array, chunk count and bit
        // count agree with each other.
        m_chunks   = formatter.Deserialize<int[]>(stream);
        m_nbChunks = formatter.Deserialize<int>(stream);
        m_nbBits   = formatter.Deserialize<int>(stream);
        return true;
    }
}
