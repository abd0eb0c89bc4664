/*
 * Menu identifiers for the game's UI resource description, with GetIdent and Val converting
 * between Menu values and the uint indices UIManager uses.
 */
using Galnovo;
using System;

public class UIGameDesc : UIResourceDesc<UIGameDesc.Menu, UIGameDesc.MenuArray>
{
	//---------------------------------------------------------------------------

	public static Menu GetIdent(uint value)
	{
		return (Menu)value;
	}

	[Serializable]
	public class MenuArray : EnumArray<Menu, UIResourceDescBase.Resource> { }

	/// <summary>
	/// Values are implicit from 0 in declaration order, so inserting or reordering entries changes
	/// every later index passed through Val.
	/// </summary>
	public enum Menu
	{
		MAIN_HUD,
		AUTO_SOLVER,                //Auto solver help
		BRAIN_MAIN,
		BRAIN_QUESTION,
		CHARACTER_SHEET,
		HELP,
		ITEM_VIEW,
		OBJECTIVE,
		PAUSE,
		EVENT,                      //Event popup menu
		PROMPT,
		FADE,
		INTERACTION,
		RECONSTITUTION_MAIN,
		SUBTITLES,
		CONVERSATION,
		SYNTHE,
		CUTSCENE,
		PAUSE_BUTTON,
		GAMEMODE_TITLE,
		SCENE_TITLE,
		CLOSEUP,
		PAYWALL,
		STORE,
		XBOX_OK_POPUP,
	};
}

public static class UIGameDescExt
{
	//---------------------------------------------------------------------------

	public static uint Val(this UIGameDesc.Menu menu)	{ return (uint)menu; }
}
