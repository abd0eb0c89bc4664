/*
 * Serializable settings that pair a Page with a placeholder GameObject and a start policy. The
 * private serialized fields are set in the Inspector and read through internal read-only
 * properties.
 */
using System;
using UnityEngine;

namespace Galnovo.UI
{
	[Serializable]
	class PagePlaceholder {
		internal enum EStartPolicy {
			None,
			StartOpened,
			StartClosed
		}

		//----------------------
		internal Page Page { get { return m_page; } }
		internal GameObject Placeholder { get { return m_placeholder; } }
		internal EStartPolicy StartPolicy { get { return m_startPolicy; } }

		//----------------------
		[SerializeField] 
		private Page					m_page;
		[SerializeField] 
		private GameObject				m_placeholder;
		[SerializeField]
		private EStartPolicy			m_startPolicy;
	}	
}
