/*
 * Holds one character and a status to give it, editable in the Unity inspector and writable to a
 * stream. Execute pushes the pair into the current profile's data. Serialize and Deserialize write
 * and read the character and then the status, so both must keep that order.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class CharStatusChange {
	[SerializeField] CHAR_STATUS m_status = CHAR_STATUS.UNDEFINED;
	/// <summary>
	/// Defaults to the first declared CHARACTER value.
	/// </summary>
	[SerializeField] CHARACTER m_character = (CHARACTER)CHARACTER.GetValues(typeof(CHARACTER)).GetValue(0);

	public CharStatusChange() {}

	public CHARACTER character { 
		get { return m_character; }
		set { m_character = value; }
	}
	public CHAR_STATUS status {
		get { return m_status; }
		set {	m_status = value; }
	}

	public void Execute() {
		// UNDEFINED means no change, so the profile is left untouched.
		if (m_status == CHAR_STATUS.UNDEFINED) {
			return;
		}
		Profil profil = Profils.current;
		if (profil != null) {
			profil.datas.UpdateCharactersStatus(m_character, m_status);
		}
	}
	public void Copy(CharStatusChange src) {
		m_character = src.m_character;
		m_status = src.m_status;
	}
	public bool Serialize(Stream stream, WrapFormatter formatter) {
		if (stream == null) {
			return false;
		}
		if (formatter == null) {
			return false;
		}
		formatter.Serialize<CHARACTER>(stream, m_character);
		formatter.Serialize<CHAR_STATUS>(stream, m_status);
		return true;
	}
	public bool Deserialize(Stream stream, WrapFormatter formatter) {
		if (stream == null) {
			return false;
		}
		if (formatter == null) {
			return false;
		}
		m_character = formatter.Deserialize<CHARACTER>(stream);
		m_status = formatter.Deserialize<CHAR_STATUS>(stream);
		return true;
	}
}
