/*
 * Holds an auto-solve counter and an array of per-episode unlock flags, and converts them to and
 * from a flat byte array. SerializeToBytes writes a version number first. DeserializeFromBytes
 * accepts the data only when that leading version equals s_ClassVersion. Both methods must
 * therefore keep the same field order. ToString gives a readable dump of both fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;


[System.Serializable]
public class ABCInAppData : IByteSerializable
{	
	// Class version
	private static int s_ClassVersion = 1;
	/// <summary>
	/// Byte widths used to step through the buffer: BitConverter writes a bool as one byte and an
	/// int as four.
	/// </summary>
	private static int s_Bool_Offset = 0x01;
	private static int s_Int_Offset = 0x04;
	
	public int autoSolveCount = 0;
	/// <summary>
	/// Null means no episode data, and serialization then writes a count of zero. A successful load
	/// always leaves a non-null array here, possibly empty.
	/// </summary>
	public bool[] unlockedEpisodes = null;

	public ABCInAppData()
	{
		autoSolveCount = 0;
	}

	public override string ToString()
	{
		string text = "Auto-Solve Counter: " + autoSolveCount + "\n";

		int i = 0;

		if (unlockedEpisodes != null)
		{
			for (; i < unlockedEpisodes.Length; ++i)
			{
				// Episodes are numbered from 1 in the text, so index 0 prints as "Episode 1: True"
				// or "Episode 1: False".
				text += "Episode " + (i + 1) + ": " + unlockedEpisodes[i].ToString() + "\n";
			}
		}

		return text;
	}
	
	#region IByteSerializable
	/// <summary>
	/// Serialize this instance for saving.
	/// </summary>
	public byte[] SerializeToBytes() 
	{
        List <byte> l_SerializedObject = new List<byte>();
		
		// Layout: version, autoSolveCount and episode count (four bytes each, in the machine's
		// byte order), then one byte per episode. Three episodes give 4+4+4+3 = 15 bytes.
		int l_nUnlockedEpisodesLength = unlockedEpisodes != null ? unlockedEpisodes.Length : 0;

		l_SerializedObject.AddRange( BitConverter.GetBytes( s_ClassVersion ) );

		l_SerializedObject.AddRange( BitConverter.GetBytes( autoSolveCount ) );
		l_SerializedObject.AddRange( BitConverter.GetBytes( l_nUnlockedEpisodesLength ) );
		for (int i = 0; unlockedEpisodes != null && i < unlockedEpisodes.Length; ++i)
		{
			l_SerializedObject.AddRange( BitConverter.GetBytes( unlockedEpisodes[i] ) );
		}

		return l_SerializedObject.ToArray();
	}

	/// <summary>
	/// Deserialize this instance from loading.
	/// </summary>
	public bool DeserializeFromBytes( byte[] data )
	{
		int l_nOffset = 0;
		int l_nReadVersion = BitConverter.ToInt32( data, l_nOffset );
		l_nOffset += s_Int_Offset;
		
		// On a version mismatch the method returns false and leaves both fields as they were.
		if ( l_nReadVersion == s_ClassVersion ) 
		{
			int i_nUnlockedEpisodesLength = 0;
			List<bool> l_listUnlockedEpisodes = new List<bool>();
			
			autoSolveCount = BitConverter.ToInt32( data, l_nOffset );
			l_nOffset += s_Int_Offset;

			i_nUnlockedEpisodesLength = BitConverter.ToInt32( data, l_nOffset );
			l_nOffset += s_Int_Offset;
			for ( int i = 0; i < i_nUnlockedEpisodesLength; i++ )
			{
				l_listUnlockedEpisodes.Add( BitConverter.ToBoolean( data, l_nOffset ) );
				l_nOffset += s_Bool_Offset;
			}
			
			// The array is rebuilt from the stored count, so a count of zero yields an empty array
			// rather than null.
			unlockedEpisodes = l_listUnlockedEpisodes.ToArray();
			
			return true;
		}

		return false;
	}
	#endregion
}
