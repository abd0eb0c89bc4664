/*
 * Fixed table of 32 slots that maps SCENE values to Scene entries; MapScenes fills it and the
 * indexer reads it.
 */
namespace MenuMode
{

	public class Scenes
	{
		private const
		int			MAX = 32;
		private
		Scene[]		m_scenes = new Scene[MAX];

		public			Scenes(params Scene[] @params){
			MapScenes(@params);
		}

		public
		void			MapScenes(params Scene[] @params)
		{
			int		n = (@params != null) ? @params.Length : 0;
			int		count = (n < MAX) ? n : MAX;
			for(int i = 0; i < count; ++i) {
				int		enum_ = (int)@params[i].@enum;
				if(enum_ >= 0 && enum_ < MAX) {
					m_scenes[enum_] = @params[i];
				}
			}
		}

		public
		Scene			this[SCENE scene]
		{
			get {
				return m_scenes[(int)scene];
			}
		}
	}

}
