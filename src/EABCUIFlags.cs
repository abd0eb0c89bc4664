using System;

/*
 * A GameUI's flags: each value is a bit index (ABC_EnumExtensions.HasProperty tests 1 << value).
 */
public enum EABCUIFlags
{
	HideBottomRightMenu,
	UnfoldBottomRightOnHide
}

/*
 * How a game state sets up the HUD: a mask of these bits.
 */
[Flags]
public enum EABCUIStateFlags
{
	None = 0,
	HideMainHUD = 1 << 0,
	NoDynamicCursor = 1 << 1,
	ForceInventory = 1 << 2,
	HideRightPanel = 1 << 3,
	HideBottomRightMenu = 1 << 4,
	BandInfosZoom = 1 << 5,
	BandInfosPuzzle = 1 << 6
}
