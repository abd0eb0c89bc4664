/*
 * Records a field's name and whether its value should be serialized, and writes or reads those two
 * values in a fixed order through a WrapFormatter; the FieldInfo is kept only in memory.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace SERIALIZATION
{
	[Serializable]
	public class Entry
	{
		[SerializeField]
		string			m_fieldname = string.Empty;
		[SerializeField]
		bool			m_serialize;

		FieldInfo		m_fieldinfo;

		public Entry() {}
		public Entry(object instance, FieldInfo fieldinfo)
		{ 
			m_fieldname = fieldinfo != null ? fieldinfo.Name : string.Empty; 
			// Value-type fields are always flagged; class-typed fields are flagged only when the
			// instance currently holds a non-null value.
			m_serialize = fieldinfo != null && (!fieldinfo.FieldType.IsClass || fieldinfo.GetValue(instance) != null); // Seulement si non-null.
			m_fieldinfo = fieldinfo;
		}

		public string				fieldname	{ get { return m_fieldname; } }
		public bool					serialize	{ get { return m_serialize; } }
		public FieldInfo			fieldinfo	{ get { return m_fieldinfo; } set { m_fieldinfo = value; } }
		
		public bool Serialize(System.IO.Stream stream, WrapFormatter formatter)
		{
			// Returns false without writing anything when the stream or the formatter is null.
			if(stream == null)	return false;
			if(formatter == null)	return false;
			formatter.Serialize<string>(stream, m_fieldname);
			formatter.Serialize<bool>(stream, m_serialize);
			return true;
		}

		public bool Deserialize(System.IO.Stream stream, WrapFormatter formatter)
		{
			if(stream == null)	return false;
			if(formatter == null)	return false;
			// Reads in the same order Serialize writes: the name, then the flag.
			m_fieldname = formatter.Deserialize<string>(stream);
			m_serialize = formatter.Deserialize<bool>(stream);
			// Reflection data is not stored, so fieldinfo stays null until it is assigned through
			// the setter.
			m_fieldinfo = null;
			return true;
		}
	}
}
