/*
 * The game mode a scene runs in (GameModeForLevel maps each to its class).
 */
public enum EABCGameModes
{
	InGame,
	Menu,
	Cinematic,
	Reconstitution,
	Paywall
}
