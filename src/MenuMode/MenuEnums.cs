/*
 * Front-end pages, popups and the scenes the menus start; each value indexes the tables of Menus.
 * The disclaimer is shown by the splash-screen page (the first page at boot), and the quest log is
 * the journal page.
 */
namespace MenuMode
{
	public enum MENU
	{
		SPLASH,
		START,
		PROFILS,
		MAIN,
		CREDITS,
		JOURNAL,
		SHOP,
		NB_MENUS,
		DISCLAIMER = SPLASH,
		QUESTLOG = JOURNAL
	}

	public enum POPUP
	{
		YES_NO,
		TEXT_FIELD,
		CANCEL,
		XBOXONE_TRC,
		NB_POPUPS
	}

	public enum SCENE
	{
		START,
		LEVELS_SELECTION
	}
}
