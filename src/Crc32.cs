/*
 * Table-driven CRC-32 using the reflected polynomial m_poly. The static constructor builds the
 * 256-entry table once. Compute starts from all ones, folds in one byte per step through a table
 * lookup, and returns the inverted result.
 */
using System.IO;
using UnityEngine;

public static class Crc32
{
	const uint m_poly = 0xedb88320u;
	static uint[] m_table;	
	
	static Crc32()
	{
		m_table = new uint[256];
		uint temp = 0u;
		for (uint i = 0u, count = (uint)(m_table != null ? m_table.Length : 0); i < count; ++i) 
		{
			temp = (uint)i;
			for (int j = 8; j > 0; --j) 
			{
				// The eight shifts fold the polynomial in whenever the low bit is set, which gives
				// the CRC of a single byte value.
				if ((temp & 1u) == 1u) 
					temp = (uint)((temp >> 1) ^ m_poly);
				else 
					temp >>= 1;
				
			}
			m_table[i] = temp;
		}
	}		
	
	/// Calcul un crc32 à partir d'un tableau d'octets.
	public static uint Compute(byte[] bytes) 
	{
		// A null array gives 0, as does a null stream below.
		if(bytes == null)
		    return 0u;

    	uint	crc		= 0xffffffff;
    	for(int i = 0 ; i < bytes.Length ; i++) 
		{
	        byte index	= (byte)(((crc) & 0xff) ^ bytes[i]);
	        crc			= (uint)((crc >> 8) ^ m_table[index]);
    	}

    	return ~crc;
	}

	public static uint Compute(MemoryStream memStream)
	{
		if(memStream == null)
			return 0;

		// The caller's stream position is saved and restored around the computation.
		long pos = memStream.Position;
		memStream.Position = 0;
		uint crc = Crc32.Compute(memStream.GetBuffer());
		memStream.Position = pos;
		return crc;
	}
}
