/*
 * The trophies: a bronze, silver and gold one per quota (Achievements.quotasActions in ActionQuotasId
 * order, then quotasSynthes and quotasBrains). A value indexes Achievements.list, the profile's
 * unlocked bits, the "trophy_NN" icons and "trophy_desc_NN" texts (NN = value + 1).
 */
public enum ACHIEVEMENT
{
	EGO_BRONZE, EGO_SILVER, EGO_GOLD,
	FARSIGHT_BRONZE, FARSIGHT_SILVER, FARSIGHT_GOLD,
	BLACKDRAKE_BRONZE, BLACKDRAKE_SILVER, BLACKDRAKE_GOLD,
	BLACKMAGIC_BRONZE, BLACKMAGIC_SILVER, BLACKMAGIC_GOLD,
	GOOFY_BRONZE, GOOFY_SILVER, GOOFY_GOLD,
	MOUSTACHE_BRONZE, MOUSTACHE_SILVER, MOUSTACHE_GOLD,
	NIETZCHE_BRONZE, NIETZCHE_SILVER, NIETZCHE_GOLD,
	THORHAMMER_BRONZE, THORHAMMER_SILVER, THORHAMMER_GOLD,
	PUZZLE_BRONZE, PUZZLE_SILVER, PUZZLE_GOLD,
	INTERROGATORY_BRONZE, INTERROGATORY_SILVER, INTERROGATORY_GOLD,
	SYNTHE_BRONZE, SYNTHE_SILVER, SYNTHE_GOLD,
	BRAIN_BRONZE, BRAIN_SILVER, BRAIN_GOLD
}

/*
 * The action lists counted for trophies; the order indexes Achievements' quota lists.
 */
public enum ActionQuotasId
{
	Ego,
	FarSight,
	BlackDrake,
	BlackMagic,
	Goofy,
	Moustache,
	Nietzche,
	ThorHammer,
	Puzzle,
	Interrogatory
}
