/*
 * Holds the serialized list of character descriptions and the atlas with their pictures, and looks
 * descriptions up by CHARACTER. On enable, the list is reordered so each entry sits at the index
 * equal to its character value where possible, then padded with blank descriptions up to 15
 * entries. The indexer relies on that order for its fast path. Destroying the config also destroys
 * the atlas.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharactersConfig : Config<CharactersConfig>
{
    #region Members
    [Tooltip("Texture atlas that contains chars pictures")]
    [SerializeField]
    private UIAtlas m_atlas;
    [SerializeField]
    private List<CharacterDesc> m_list;
    #endregion

    #region Acessors
    public UIAtlas atlas
    {
        get { return m_atlas; }
    }
    public List<CharacterDesc> list
    {
        get { return m_list; }
    }
    #endregion

    #region Accessors
    public CharacterDesc this[CHARACTER character]
    {
        get
        {
            int max = m_list != null ? m_list.Count : 0;

            // try to get from enum
            int iSearch = (int)character;
            // The enum value is used as an index first: a character with value 3 in a 15-entry
            // list checks m_list[3]. A value past the end goes straight to the scan, and null is
            // returned when nothing matches.
            CharacterDesc desc = (iSearch < max) ? m_list[iSearch] : null;

            if ((desc != null) &&
                (desc.character == character))
            {
                return desc;
            }

            // go through whole list
            for (iSearch = 0; iSearch < max; ++iSearch)
            {
                desc = m_list[iSearch];
                if ((desc != null) &&
                    (desc.character == character))
                {
                    return desc;
                }
            }
            return null;
        }
    }
    #endregion

    #region Methods
    private void ReorderByEnum()
    {
        if(m_list == null)
        {
            return;
        }

        // create a descendant list
        List<CharacterDesc> output = new List<CharacterDesc>(m_list.Count);

        // loop through enum
        for (int n = 0; n < m_list.Count; ++n)
        {
            // Slot n gets the entry whose character has value n, or null when none does.
            output.Add(this[(CHARACTER)n]);
        }
        // keep entries not matched by enum index in the remaining slots
        foreach (CharacterDesc desc in m_list)
        {
            // Leftover entries fill the first null slot. These are values at or beyond the count,
            // or a second entry with the same character. For example, characters 0, 5, 2 give [0,
            // null, 2], then 5 lands in slot 1.
            if (!output.Contains(desc))
            {
                int slot = output.IndexOf(null);
                if (slot >= 0) { output[slot] = desc; } else { output.Add(desc); }
            }
        }
        // replace list
        m_list = output;
    }

    private void Sync()
    {
        int nb_chars = 15;
        // Counted before a null list is replaced, so a missing list yields 15 new blank entries;
        // lists of 15 or more are left as they are.
        int nb_list = m_list != null ? m_list.Count : 0;

        if (m_list == null)
        {
            m_list = new List<CharacterDesc>();
        }
        if (m_list != null)
        {
            m_list.Capacity = Mathf.Max(nb_chars, m_list.Count);

            // loop through enum
            for (int i = nb_list; i < nb_chars; ++i)
            {
                m_list.Add(new CharacterDesc());
            }
        }
    }
    #endregion

    #region Callbacks
    private void OnEnable()
    {
        ReorderByEnum();
        Sync();
    }
    private void OnDestroy()
    {
        // atlas no more used? destroy it
        if (m_atlas != null)
        {
            GameObject.DestroyImmediate(m_atlas);
            m_atlas = null;
        }
    }
    #endregion
}
