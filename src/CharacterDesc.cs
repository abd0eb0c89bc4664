/*
 * Serializable description of one character: identifier, picture name, initial status, and
 * localized name, location, age and facts, all read-only through properties. Unset localized
 * fields fall back to placeholder keys. GetStatusLoc turns a status into its localization key, and
 * any unlisted status maps to an "UNHANDLED STATUS" key.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterDesc
{
    #region Members

    [SerializeField]
    private CHARACTER m_character;
    [SerializeField]
    private string m_picture;
    /// <summary>
    /// Characters start as suspects unless the serialized data says otherwise.
    /// </summary>
    [SerializeField]
    private CHAR_STATUS m_initialStatus = CHAR_STATUS.SUSPECT;
    [SerializeField]
    private Loc m_name = new Loc("UNKNOWN NAME");
    [SerializeField]
    private Loc m_location = new Loc("UNKNOWN LOCATION");
    [SerializeField]
    private Loc m_age = new Loc("UNKNOWN AGE");
    [SerializeField]
    private List<Loc> m_facts = new List<Loc>();
    #endregion

    #region Accessors
    public CHARACTER character
    {
        get { return m_character; }
    }
    public string picture
    {
        get { return m_picture; }

    }
    public Loc name
    {
        get { return m_name; }
    }
    public CHAR_STATUS initialStatus
    {
        get { return m_initialStatus; }
    }
    public Loc location
    {
        get { return m_location; }
    }
    public Loc age
    {
        get { return m_age; }
    }
    public List<Loc> facts
    {
        get { return m_facts; }
    }
    public int nbFacts
    {
        get { return m_facts.Count;  }
    }
    #endregion

    #region Utils
    public static Loc GetStatusLoc(CHAR_STATUS status)
    {
        switch (status)
        {
            // Each call builds a new Loc; UNDEFINED maps to a plain key rather than a
            // MENU_CHARACTERSHEET one.
            case CHAR_STATUS.UNDEFINED: { return new Loc("UNDEFINED"); } 
            case CHAR_STATUS.UNKNOWN:   { return new Loc("MENU_CHARACTERSHEET_TIUNKNOWN"); } 
            case CHAR_STATUS.SUSPECT:   { return new Loc("MENU_CHARACTERSHEET_TISUSPECT"); } 
            case CHAR_STATUS.VICTIM:    { return new Loc("MENU_CHARACTERSHEET_TIVICTIME"); } 
            case CHAR_STATUS.WITNESS:   { return new Loc("MENU_CHARACTERSHEET_TIWITNESS"); } 
            case CHAR_STATUS.GUILTY: { return new Loc("MENU_CHARACTERSHEET_TIGUILTY"); }
            default: { return new Loc("UNHANDLED STATUS"); }
        }
    }
#endregion
}
