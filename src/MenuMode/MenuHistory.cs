namespace MenuMode
{

	public
	class MenuHistory
	{
		private
		int				m_size = 0;
		private
		int[]			m_stack = new int[(int)MENU.NB_MENUS];

		public
		MenuHistory()
		{
		}

		private
		bool			ClampToFirstInstance(int menu)
		{
			for(int i = 0; i < m_size; ++i) {
				if(m_stack[i] == menu)
				{
					m_size = i + 1;
					return true;
				}
			}
			return false;
		}

		public
		bool			Push(int menu)
		{
			if(ClampToFirstInstance(menu)) // When going backward we need to clamp history to "purge" higher pages
			{
				DebugOutput();
				return true;
			}
			else if(m_size < m_stack.Length) // When going forward we simply push new page at the top
			{
				m_stack[m_size] = menu;
				++m_size;
				DebugOutput();
				return true;
			}
			return false;
		}

		public
		int				GetPrvPage()
		{
			return m_size > 1 ? m_stack[(m_size - (1+1))] : -1;
		}

		private
		void			DebugOutput()
		{
		}
	}

}
