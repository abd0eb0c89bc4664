///-------------------------------------------------------------------------------------------------
// file:	Assets\Scripts\ActionChangeNPCStatus.cs

using UnityEngine;
using AC;

using CHARACTER = AC.CharacterData.CHARACTER;
using CHAR_STATUS = AC.CharacterData.CHAR_STATUS;

/**
 * <summary>Modifies the status of an NPC character</summary>
 */
[System.Serializable]
public class ActionChangeNPCStatus : Action
{
	//---------------------------------------------------------------------------------------------
	#region PublicVariables

    [SerializeField]
    public CHARACTER m_character;

    /// <summary>
    /// Defaults to UNKNOWN until set in the editor; Run passes on whatever value it holds.
    /// </summary>
    [SerializeField]
    public CHAR_STATUS m_status = CHAR_STATUS.UNKNOWN;

	#endregion


	//---------------------------------------------------------------------------------------------
	#region Constructors

	public ActionChangeNPCStatus ()
	{
		this.isDisplayed = true;
		title = "Custom: change NPC status";
	}

	#endregion


	//---------------------------------------------------------------------------------------------
	#region PublicFunctions

	override public float Run ()
	{
        base.Run();

        // The status is written into the current profile's data. With no current profile Run does
        // nothing but still returns 0, so the action list moves on.
        Profil profil = Profils.current;
        if (profil != null)
            profil.datas.UpdateCharactersStatus(m_character, m_status);

		return 0f;
	}

	#endregion
}
