using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galnovo
{
	/*
	 * A reference to a Resources asset by path; the asset is loaded the first time it is asked for
	 * (or set directly, for a preloaded one).
	 */
	[Serializable]
	public class ResourcePointer<T> : IResourcePointer where T : Object
	{
		[SerializeField]
		protected string m_path;
		[SerializeField]
		protected T m_resource;

		public T Resource
		{
			get
			{
				if (m_resource == null && !string.IsNullOrEmpty(m_path))
					m_resource = Resources.Load<T>(m_path);
				return m_resource;
			}
		}

		public override Object ResourceObject { get { return Resource; } }
	}
}
