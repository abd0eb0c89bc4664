global using AC.CharacterData;

// The characters of the story and what the profile records about each.
namespace AC.CharacterData
{
	public enum CHARACTER { CHAR1, CHAR2, CHAR3, CHAR4, CHAR5, CHAR6, CHAR7, CHAR8, CHAR9, CHAR10, CHAR11, CHAR12, CHAR13, CHAR14, CHAR15 }

	public enum CHAR_STATUS { UNDEFINED = -1, UNKNOWN, SUSPECT, VICTIM, WITNESS, GUILTY }

	public enum CHARACTER_INFO { CHARACTER, LOCATION, AGE, FACT }
}
