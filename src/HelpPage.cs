using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HelpPage
{
    /// <summary> Ordered Loc list </summary>
    [SerializeField]
    List<Loc> m_locs = new List<Loc>();

    public List<Loc> locs { get { return m_locs; } }
}
