/*
 * The layout of a serialized class: one Entry per instance field of T, in declaration order. Its
 * CRC changes when a field is added, removed, renamed or goes from null to set, so it can serve as
 * a data version.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SERIALIZATION
{
	public class Manifest<T>
	{
		readonly List<Entry> m_entries = new List<Entry>();

		public Manifest(T instance)
		{
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				m_entries.Add(new Entry(instance, field));
		}

		public uint ComputeCRC32()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				WrapFormatter formatter = new WrapFormatter();
				foreach (Entry entry in m_entries)
					entry.Serialize(stream, formatter);
				return Crc32.Compute(stream.ToArray());
			}
		}
	}
}
