using System;

/*
 * A set of component types: EXCLUSIVE excludes the listed types (and their subclasses), INCLUSIVE
 * excludes all others.
 */
public class TypesFilter
{
	public enum TYPE
	{
		INCLUSIVE,
		EXCLUSIVE
	}

	private TYPE m_type;
	private Type[] m_types;

	public TypesFilter(TYPE type, params Type[] types)
	{
		m_type = type;
		m_types = types ?? new Type[0];
	}

	public bool Exclude(Type type)
	{
		bool listed = Array.Exists(m_types, t => t.IsAssignableFrom(type));
		return m_type == TYPE.EXCLUSIVE ? listed : !listed;
	}
}
