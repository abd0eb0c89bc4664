/*
 * Holds one player profile's saved state and its pending popup notifications. The saved state
 * covers progression, per-character info bitmasks and statuses, completed syntheses and puzzles,
 * per-category action lists that feed achievement quotas, the ego score, help, halo and
 * reconstitution flags, and unlocked vignettes and achievements. Gameplay calls update this data
 * and push ids into non-serialized queues, and MonitorNotifications turns at most one queued entry
 * per call into a PopupEvent. Completion counts are compared with quotas from Config<Achievements>
 * to unlock achievements. Serialize writes a version word, then a CRC and a buffer of fields;
 * Deserialize reads them back in the same order and resets the profile on a CRC mismatch or
 * exception.
 */
using Galnovo;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

[System.Serializable]
public class ProfilDatas
{
    [NonSerialized]
    static private uint VERSION = 1u;

    /// <summary>
    /// Returns VERSION as stored; only when VERSION holds uint.MaxValue does it compute a CRC32
    /// over a manifest of a fresh default profile and cache that value for later reads.
    /// </summary>
    private static uint version
    {
        get
        {
            if (VERSION == uint.MaxValue)
            {
                var dummy = new SERIALIZATION.Manifest<ProfilDatas>(new ProfilDatas());
                VERSION = dummy.ComputeCRC32();
            }
            return VERSION;
        }
    }

    // serialized attributes
    [SerializeField]
    public string name = null;

    [SerializeField]
    public float progression = 0;

    [SerializeField]
    public float autoHelp = 0;

    /// <summary>
    /// One int bitmask per character index; bit (infoIndex + (int)info) is set once that piece of
    /// info has been unveiled.
    /// </summary>
    [SerializeField]
    public List<int> characterInfos = new List<int>(15);

    /// <summary>
    /// Parallel to characterInfos, indexed by the same (int)CHARACTER value.
    /// </summary>
    [SerializeField]
    public List<CHAR_STATUS> characterStatus = new List<CHAR_STATUS>(15); // for each character char1, char2, char3...
    
    /// <summary>
    /// Index of the character whose info was most recently unveiled by unveilCharacterInfo.
    /// </summary>
    [SerializeField]
    public int lastCharacter = 0;

    /// <summary>
    /// SyntheGroup constantIDs, each stored once because SetSyntheCompleted checks Contains before
    /// adding.
    /// </summary>
    [SerializeField]
    public List<int> synthesCompleted = new List<int>();

    /// <summary>
    /// Action list instance ids from ActionListUtility; id 0 is never added.
    /// </summary>
    [SerializeField]
    public List<int> brainsCompleted = new List<int>();

    /// <summary>
    /// Names of action lists counted for each ActionQuotasId category, each name stored once; the
    /// list count is the progress that AddNbActions compares with that category's quotas.
    /// </summary>
    [SerializeField]
    List<string> nbEgoActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbGoofyActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbFarSightActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbBlackMagicActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbMoustacheActionsCompleted = new List<string>();


    [SerializeField]
    List<string> nbNietzcheActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbThorHammerActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbBlackDrakeActionsCompleted = new List<string>();

    [SerializeField]
    List<string> nbPuzzleCompleted = new List<string>();

    [SerializeField]
    List<string> nbInterrogatoryCompleted = new List<string>();

    /// <summary>
    /// Incremented once per newly completed synthe and compared with quotasSynthes thresholds.
    /// </summary>
    [SerializeField]
    int nbTimedSynthesCompleted = 0;

    [SerializeField]
    int egoScore = 0;

    /// <summary>
    /// Names of action lists that have already granted ego, so each list grants ego at most once.
    /// </summary>
    [SerializeField]
    List<string> egoCompleted = new List<string>();

    [SerializeField]
    public int m_nbrCluesPerObjective;

    [SerializeField]
    public float m_timerPerObjective;

    [SerializeField]
    public float m_timerPerChapter;

    /// <summary>
    /// Runtime-only values; neither Serialize nor Deserialize touches them.
    /// </summary>
    [NonSerialized]
    public int m_nbrCluesPerPuzzle;

    [NonSerialized]
    public float m_timerPerPuzzle;

    /// <summary>
    /// One bit per HelpPages.Ident value, indexed by the enum cast; Deserialize resizes it to the
    /// current enum count.
    /// </summary>
    [SerializeField]
    BitArray m_tutoFlags = new BitArray(System.Enum.GetValues(typeof(HelpPages.Ident)).Length);

    [SerializeField]
    BitArray m_haloFlags = new BitArray(System.Enum.GetValues(typeof(MainHUD.HaloType)).Length);

    /// <summary>
    /// One bit per reconstitution location, matching the three entries InitReconstitutionStatus
    /// creates.
    /// </summary>
    [SerializeField]
    BitArray m_recoFlags = new BitArray(3);

    /// <summary>
    /// Per location: -1 after InitReconstitutionStatus, 0 once SetRecoFlag has run for it, 1 once
    /// marked seen; only 0 counts as unseen.
    /// </summary>
    [SerializeField]
    public List<int> reconstitutionStatus = new List<int>();

    /// <summary>
    /// Its listener is set to OnVignette in the constructor; VignetteSeen removes ids from its list
    /// and IsUnseenVignette searches that list.
    /// </summary>
    [NonSerialized]
    public UnlockedItems vignettes = new UnlockedItems(32);

    [NonSerialized]
    public UnlockedItems achievements = new UnlockedItems(64);

    /// <summary>
    /// The queues below are filled by gameplay and listeners and drained by MonitorNotifications.
    /// </summary>
    [NonSerialized]
    public List<string> ObjectivesToNotify = new List<string>();

    [NonSerialized]
    public List<int> vignettesToNotify = new List<int>();

    [NonSerialized]
    public List<int> achievementsToNotify = new List<int>();

    [NonSerialized]
    public List<int> cluesToNotify = new List<int>();

    [NonSerialized]
    public List<int> charInfoToNotify = new List<int>();

    [NonSerialized]
    public List<int> reconstitutionsToNotify = new List<int>();

    [NonSerialized]
    public List<string> brainQuestionsToNotify = new List<string>();

    [NonSerialized]
    public List<int> itemsToNotify = new List<int>();

    /// <summary>
    /// Sum of ego gained since the last EGO_CHANGED popup; can be negative if negative amounts were
    /// added.
    /// </summary>
    [NonSerialized]
    public int egoPointsToNotify = 0;

	/// <summary>
	/// Reason passed to the most recent Reset, left for callers to inspect after a failed load.
	/// </summary>
	[NonSerialized]
    public ERROR lastError = ERROR.NONE;

    public ProfilDatas()
    {
        // Builds 15 character slots and applies configured initial statuses; with no
        // CharactersConfig loaded every status stays UNKNOWN.
        CreateCharInfos(15);
        // Hooking these listeners lets every new unlock land in the matching notification queue.
        vignettes.listener = OnVignette;
        achievements.listener = OnAchievement;
    }

    public enum ERROR
    {
        NONE,
        SERIALIZATION,
        SERIALIZATION_VERSION,
        SERIALIZATION_CRC,
    }

    /// <summary>
    /// Rebuilds both character lists with count entries each, so index i maps to (CHARACTER)i, then
    /// ResetCharInfos applies initial statuses; e.g. count 15 yields indices 0 to 14.
    /// </summary>
    public void CreateCharInfos(int count)
    {
        characterInfos.Clear();
        characterInfos.Capacity =  count;
        characterStatus.Clear();
        characterStatus.Capacity = count;
        for (int i = 0; i < count; ++i)
        {
            characterInfos.Add(0);
            characterStatus.Add (CHAR_STATUS.UNKNOWN);
        }
        ResetCharInfos ();
    }

    public void ResetCharInfos()
    {
        // A missing config, or a missing entry for an index, yields CHAR_STATUS.UNKNOWN for that
        // slot.
        var charsConf = Config<CharactersConfig>.Instance;
        for (int i = 0; i < characterInfos.Count; ++i)
        {
            var charDesc = charsConf != null ? charsConf[(CHARACTER)i] : null;
            characterInfos[i] = 0;
            characterStatus[i] = charDesc != null ? charDesc.initialStatus : CHAR_STATUS.UNKNOWN;
        }
        lastCharacter = 0;
    }

    /// <summary>
    /// Clears completion lists and the tutorial, halo and reconstitution bits; reconstitutionStatus
    /// and the action-count lists are left for other resets.
    /// </summary>
    public void ResetProgression()
    {
        progression = 0;
        synthesCompleted.Clear();
        brainsCompleted.Clear();
        m_tutoFlags.SetAll(false);
        m_haloFlags.SetAll(false);
        m_recoFlags.SetAll(false);
    }

    public void ResetScores()
    {
        egoScore = 0;
        nbEgoActionsCompleted.Clear();
        nbGoofyActionsCompleted.Clear();
        nbFarSightActionsCompleted.Clear();
        nbBlackMagicActionsCompleted.Clear();
        nbMoustacheActionsCompleted.Clear();
        nbNietzcheActionsCompleted.Clear();
        nbThorHammerActionsCompleted.Clear();
        nbBlackDrakeActionsCompleted.Clear();
        nbPuzzleCompleted.Clear();
        nbInterrogatoryCompleted.Clear();
        egoCompleted.Clear();
        nbTimedSynthesCompleted = 0;
    }

    public void ResetNotificationQueues()
    {
        ObjectivesToNotify.Clear();
        vignettesToNotify.Clear();
        achievementsToNotify.Clear();
        cluesToNotify.Clear();
        charInfoToNotify.Clear();
        reconstitutionsToNotify.Clear();
        brainQuestionsToNotify.Clear();
        itemsToNotify.Clear();
    }

    /// <summary>
    /// LockAll runs first so vignettes, achievements and info bits are cleared before the remaining
    /// resets; lastError is stored last. name and the per-objective clue and timer settings are not
    /// changed.
    /// </summary>
    public void Reset(ERROR error)
    {
        LockAll();
        ResetProgression();
        ResetCharInfos();
        ResetScores();
        ResetNotificationQueues();
        this.lastError = error;
    }

    /// <summary>
    /// Prepares a replay after the game ends: progression becomes -1 instead of 0, while completed
    /// syntheses and puzzles, action lists, tutorial flags, vignettes and achievements are kept.
    /// </summary>
    public void ResetFinishedGame()
    {
        progression = -1;
        m_haloFlags.SetAll(false);
        ResetCharInfos();
        egoScore = 0;
        egoCompleted.Clear();
        nbTimedSynthesCompleted = 0;
        ResetNotificationQueues();
    }

    /// <summary>
    /// Indices beyond the list are ignored, and an unchanged status is a no-op.
    /// </summary>
    public void UpdateCharactersStatus(CHARACTER character, CHAR_STATUS status)
    {
        int index = (int)character;
        if (index >= characterStatus.Count) return;
        if (characterStatus[index] == status) return;
        characterStatus[index] = status;
    }

    public enum GET_CHARS_OPT
    {
        NONE,
        UNLOCKED
    }

    /// <summary>
    /// Appends to result without clearing it, creating the list if null. Matches are grouped by
    /// filter in the order given, then by ascending character index; e.g. filters (A, B) yield
    /// every A character then every B character, and a filter repeated twice adds its characters
    /// twice. UNLOCKED also requires the CHARACTER info bit at index 0.
    /// </summary>
    public void GetCharacters(ref List<CharacterDesc> result, GET_CHARS_OPT option, params CHAR_STATUS[] filters)
    {
        var charsConf = Config<CharactersConfig>.Instance;
        if (result == null)
        {
            result = new List<CharacterDesc>();
        }
        // result is created before these early returns, so callers always get a list back, empty
        // when config or filters are missing.
        if (charsConf == null) return;
        if (filters == null) return;
        foreach (var cur in filters)
        {
            for (int i = 0; i < characterStatus.Count; ++i)
            {
                if (characterStatus[i] == cur)
                {
                    if (option == GET_CHARS_OPT.NONE || characterInfoUnveiled((CHARACTER)i, CHARACTER_INFO.CHARACTER, 0))
                    {
                        result.Add(charsConf[(CHARACTER)i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by vignettes when an id is unlocked; duplicates are skipped so each id is queued once
    /// until drained.
    /// </summary>
    void OnVignette(int vignette)
    {
        if (!vignettesToNotify.Contains(vignette))
        {
            vignettesToNotify.Add(vignette);
        }
    }

    void OnAchievement(int achievement)
    {
        if (!achievementsToNotify.Contains(achievement))
        {
            achievementsToNotify.Add(achievement);
        }
    }

    /// <summary>
    /// Exact equality with each tier means only the completion that lands on a threshold unlocks
    /// it; e.g. with bronze 5, the fifth completion unlocks the bronze achievement. The counter is
    /// not incremented when config or synthe is null.
    /// </summary>
    void OnSyntheCompleted(SyntheGroup synthe)
    {
        var achievementsConf = Config<Achievements>.Instance;
        if (achievementsConf == null) return;
        if (synthe == null) return;
        ++nbTimedSynthesCompleted;
        if (nbTimedSynthesCompleted == achievementsConf.quotasSynthes.bronze)
        {
            UnlockAchievement((int)achievementsConf.quotasSynthes.bronzeAch);
        }
        else if (nbTimedSynthesCompleted == achievementsConf.quotasSynthes.silver)
        {
            UnlockAchievement((int)achievementsConf.quotasSynthes.silverAch);
        }
        else if (nbTimedSynthesCompleted == achievementsConf.quotasSynthes.gold)
        {
            UnlockAchievement((int)achievementsConf.quotasSynthes.goldAch);
        }
    }

    /// <summary>
    /// Same exact-threshold test as OnSyntheCompleted, using the list count after SetBrainCompleted
    /// has added the new id.
    /// </summary>
    void OnBrainCompleted()
    {
        var achievementsConf = Config<Achievements>.Instance;
        if (achievementsConf == null) return;
        var nbBrainCompleted = brainsCompleted.Count;
        if (nbBrainCompleted == achievementsConf.quotasBrains.bronze)
        {
            UnlockAchievement((int)achievementsConf.quotasBrains.bronzeAch);
        }
        else if (nbBrainCompleted == achievementsConf.quotasBrains.silver)
        {
            UnlockAchievement((int)achievementsConf.quotasBrains.silverAch);
        }
        else if (nbBrainCompleted == achievementsConf.quotasBrains.gold)
        {
            UnlockAchievement((int)achievementsConf.quotasBrains.goldAch);
        }
    }

    /// <summary>
    /// Checks every quota category from 0 to quotasActionsNb - 1, so one action list can count
    /// toward several categories.
    /// </summary>
    public void UpdateActionsQuotas(AC.ActionList actionsList)
    {
        var achievementsConf = Config<Achievements>.Instance;
        if (achievementsConf == null) return;
        for (int i = 0; i < achievementsConf.quotasActionsNb; ++i)
        {
            if (achievementsConf.quotasActions((ActionQuotasId)i).Contains(actionsList))
            {
                AddNbActions((ActionQuotasId)i, actionsList);
            }
        }
    }

    /// <summary>
    /// Unlocks every tier crossed between curValue and newValue, so a jump can unlock several at
    /// once; e.g. cur 4, new 6, bronze 5, silver 6 unlocks both. curValue is updated even when
    /// quotas is null.
    /// </summary>
    public void UpdateQuotas(Quotas quotas, ref int curValue, int newValue)
    {
        if (quotas != null)
        {
            if (curValue < quotas.bronze && newValue >= quotas.bronze)
            {
                UnlockAchievement((int)quotas.bronzeAch);
            }
            if (curValue < quotas.silver && newValue >= quotas.silver)
            {
                UnlockAchievement((int)quotas.silverAch);
            }
            if (curValue < quotas.gold && newValue >= quotas.gold)
            {
                UnlockAchievement((int)quotas.goldAch);
            }
        }
        curValue = newValue;
    }

    //
    // ego
    //
    public int ego
    {
        get
        {
            return egoScore;
        }
    }

    /// <summary>
    /// A zero amount is ignored and does not mark the asset as used; any other amount, including a
    /// negative one, is applied once per asset name and added to the pending popup total.
    /// </summary>
    public void AddEgo(int toAdd, AC.ActionList asset)
    {
        if (!egoCompleted.Contains (asset.name) && //if the action is never played
            toAdd != 0)
        {
            egoPointsToNotify += toAdd;
            egoScore += toAdd;
            egoCompleted.Add (asset.name);
        }

    }
    //
    // helps
    //
    public void SetTutoFlag(HelpPages.Ident ident, bool value)
    {
        // BitArray.Set throws ArgumentOutOfRangeException for an index beyond the array length.
        m_tutoFlags.Set((int)ident, value);
    }

    public bool GetTutoFlag(HelpPages.Ident ident)
    {
        return m_tutoFlags.Get((int)ident);
    }

    //
    // halo
    //
    public void SetHaloFlag(MainHUD.HaloType ident, bool value)
    {
        m_haloFlags.Set((int)ident, value);
    }

    public bool GetHaloFlag(MainHUD.HaloType ident)
    {
        return m_haloFlags.Get((int)ident);
    }

    //
    // reco
    //
    public void SetRecoFlag(MenuReconstitutions.LOCATION ident, bool value)
    {
        // After setting the bit, it builds reconstitutionStatus on first use, then stores 0 for
        // this location so IsUnseenReconstitution reports it.
        m_recoFlags.Set((int)ident, value);
		if (reconstitutionStatus.Count == 0) {
			InitReconstitutionStatus ();
		}
        SetReconstitutionUnlocked ((int)ident, false);
    }

    public bool GetRecoFlag(MenuReconstitutions.LOCATION ident)
    {
        return m_recoFlags.Get((int)ident);
    }

    public void InitReconstitutionStatus()
    {
        reconstitutionStatus.Clear();
        reconstitutionStatus.Add(-1);
        reconstitutionStatus.Add(-1);
        reconstitutionStatus.Add(-1);
    }

    /// <summary>
    /// Requires reconstitutionStatus to hold an entry at indexReco; SetRecoFlag and
    /// IsUnseenReconstitution ensure that by initializing it first.
    /// </summary>
    public void SetReconstitutionUnlocked(int indexReco, bool seen)
    {
        reconstitutionStatus[indexReco] = seen ? 1 : 0;
    }

    public bool IsUnseenReconstitution(int reconstitution)
    {
        if (reconstitutionStatus.Count == 0)
        {
            InitReconstitutionStatus();
        }
        // -1 and 1 both give false.
        return (reconstitutionStatus[reconstitution] == 0 ? true : false);

    }

    //
    // actions
    //
    public void AddNbActions(ActionQuotasId id, AC.ActionList actionList)
    {
        // Picks the list for id; an id without a case leaves the list null and nothing happens. A
        // name already present is not counted again. The count before and after the add goes to
        // UpdateQuotas; e.g. with 9 names and silver at 10, a tenth new name unlocks silver.
        // oldValue is a local, so the ref write-back goes nowhere else.
        if (Config<Achievements>.Instance != null)
        {
            List<string> nbActionsCompleted = null;
            switch (id)
            {
                case ActionQuotasId.Ego: nbActionsCompleted = nbEgoActionsCompleted; break;
                case ActionQuotasId.FarSight: nbActionsCompleted = nbFarSightActionsCompleted; break;
                case ActionQuotasId.BlackDrake: nbActionsCompleted = nbBlackDrakeActionsCompleted; break;
                case ActionQuotasId.BlackMagic: nbActionsCompleted = nbBlackMagicActionsCompleted; break;
                case ActionQuotasId.Goofy: nbActionsCompleted = nbGoofyActionsCompleted; break;
                case ActionQuotasId.Moustache: nbActionsCompleted = nbMoustacheActionsCompleted; break;
                case ActionQuotasId.Nietzche: nbActionsCompleted = nbNietzcheActionsCompleted; break;
                case ActionQuotasId.ThorHammer: nbActionsCompleted = nbThorHammerActionsCompleted; break;
                case ActionQuotasId.Puzzle: nbActionsCompleted = nbPuzzleCompleted; break;
                case ActionQuotasId.Interrogatory: nbActionsCompleted = nbInterrogatoryCompleted; break;
            }
            if (nbActionsCompleted != null && !nbActionsCompleted.Contains (actionList.name))
            {
                int oldValue = nbActionsCompleted.Count;
                nbActionsCompleted.Add(actionList.name);
                UpdateQuotas( Config<Achievements>.Instance.quotasActions(id), ref oldValue, nbActionsCompleted.Count);
            }
        }
    }

    //
    // vignettes
    //
    public bool UnlockVignette(int vignette)
    {
        // The HUD timeline is refreshed on every call, even when the vignette was already
        // unlocked.
        if (HUDManager.mainHUDScript != null)
        {
			HUDManager.mainHUDScript.OnTimelineUpdated();
        }

        if (!vignettes.Contains(vignette))
        {
            return vignettes.Add (vignette);
        }

        return false;
    }

    public bool VignetteUnlocked(int vignette)
    {
        return vignettes.Contains(vignette);
    }

    /// <summary>
    /// Removes only the first matching entry from the list.
    /// </summary>
    public void VignetteSeen(int vignette)
    {
        int index = -1;
        for (int i = 0; i < vignettes.list.Count; ++i)
        {
            if (vignettes.list[i] == vignette)
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            vignettes.list.RemoveAt (index);
        }
    }

    public bool IsUnseenVignette(int vignette)
    {
        for (int i = 0; i < vignettes.list.Count; ++i)
        {
            if (vignettes.list[i] == vignette)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns ascending indices from 0 to the configured vignette count; it needs
    /// Config&lt;Vignettes&gt;.Instance to be loaded.
    /// </summary>
    public List<int> GetUnlockedVignetteIndexes()
    {
        List<int> result = new List<int>();
        for (int i = 0; i < Config<Vignettes>.Instance.list.Count; ++i)
        {
            if (vignettes.Contains(i))
            {
                result.Add(i);
            }
        }
        return result;
    }

    //
    // achievements
    //
    public bool UnlockAchievement(int achievement)
    {
        // The platform unlock is sent on every call, even for an achievement already held locally;
        // achievement must be a valid index into the configured list.
        string googlePlay_id = Config<Achievements>.Instance.list[achievement].googlePlay_id;
        UnityEngine.Debug.Log("[Trophy] Achievement unlocked! Achievement: " + achievement + " Platform id: " + googlePlay_id);
        ABCEntryPoint.s_social.UnlockAchievement(googlePlay_id);
        if (!achievements.Contains(achievement))
        {
            return achievements.Add(achievement);
        }
        return false;
    }

    public bool AchievementUnlocked(int achievement)
    {
        return achievements.Contains(achievement);
    }

    public void AchievementSeen(int achievement)
    {
        int index = -1;
        for (int i = 0; i < achievements.list.Count; ++i)
        {
            if (achievements.list[i] == achievement)
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            achievements.list.RemoveAt(index);
        }
    }

    public bool IsUnseenAchievements(int achievement)
    {
        for (int i = 0; i < achievements.list.Count; ++i)
        {
            if (achievements.list[i] == achievement)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ascending indices over the configured achievement list; it needs
    /// Config&lt;Achievements&gt;.Instance to be loaded.
    /// </summary>
    public List<int> GetUnlockedAchievementIndexes()
    {
        List<int> result = new List<int>();
        var achievementsConf = Config<Achievements>.Instance;
        for (int i = 0; i < achievementsConf.list.Count; ++i)
        {
            if (achievements.Contains(i))
            {
                result.Add(i);
            }
        }
        return result;
    }

    //
    // characters
    //
    public void unveilCharacterInfo(CHARACTER character, CHARACTER_INFO info, int infoIndex)
    {
        // The bit is infoIndex + (int)info; e.g. info value 2 with infoIndex 3 gives bit 5, flag
        // 32. C# masks int shift counts to five bits, so the sum must stay below 32. Only a newly
        // set bit updates lastCharacter, queues the character and refreshes the HUD.
        int c = (int)character;
        int count = characterInfos != null ? characterInfos.Count : 0;
        if (c < count)
        {
            int flag = 1 << (infoIndex + (int)info);
            if ((characterInfos[c] & flag) == 0)
            {
                characterInfos[c] |= flag;
                lastCharacter = c;
                if (!charInfoToNotify.Contains(c))
                {
                    charInfoToNotify.Add(c);
                }
                if (HUDManager.mainHUDScript != null)
                {
                    HUDManager.mainHUDScript.OnCharSheetUpdated();
                }
            }
        }
    }

    public bool characterInfoUnveiled(CHARACTER character, CHARACTER_INFO info, int infoIndex)
    {
        int c = (int)character;
        int count = characterInfos != null ? characterInfos.Count : 0;
        if (c < count)
        {
            // Uses the same bit layout as unveilCharacterInfo; an index beyond the list reads as
            // not unveiled.
            return (characterInfos[c] & (1 << (infoIndex + (int)info))) != 0;
        }
        return false;
    }

    //
    // utils
    //
    public void LockAll()
    {
        vignettes.DebugLockAll();
        achievements.DebugLockAll();
		int count = characterInfos != null ? characterInfos.Count : 0;
        for (int i = 0; i < count; ++i)
        {
            characterInfos[i] = 0;
        }
    }

    /// <summary>
    /// Setting each mask to -1 sets all 32 bits; the SetRecoFlag calls also mark all three
    /// reconstitutions as unlocked and unseen.
    /// </summary>
    public void UnlockAll()
    {
        vignettes.DebugUnlockAll();
        achievements.DebugUnlockAll();
        SetRecoFlag(MenuReconstitutions.LOCATION.ANDOVER, true);
        SetRecoFlag(MenuReconstitutions.LOCATION.BEXHILL, true);
        SetRecoFlag(MenuReconstitutions.LOCATION.CHURSTON, true);
        int count = characterInfos != null ? characterInfos.Count : 0;
        for (int i = 0; i < count; ++i)
        {
            characterInfos[i] = -1;
        }
    }

    //
    // notification
    //
    public void MonitorNotifications()
    {
        // Meant to be called repeatedly, and it posts at most one event per call, only while
        // PopupEvent is available. Queues are checked in a fixed priority order: objectives, brain
        // questions, clues, items, vignettes, achievements, character info, reconstitutions, then
        // ego.
        PopupEvent.CheckEvent();
        if (!PopupEvent.available) return;
    	if (ObjectivesToNotify.Count > 0)
		{
			PopupEvent.SetEvent(GAME_EVENT.NEW_OBJECTIVE, ObjectivesToNotify[0]);
			ObjectivesToNotify.RemoveAt(0);
		}
		else if (brainQuestionsToNotify.Count > 0)
		{
			PopupEvent.SetEvent(GAME_EVENT.NEW_BRAIN, brainQuestionsToNotify[0]);
			brainQuestionsToNotify.RemoveAt(0);
		}
		else if (cluesToNotify.Count > 0)
		{
			// Clues are collapsed into one popup carrying their count, and the whole queue is
			// cleared; e.g. three queued clues give one NEW_CLUE with 3.
			PopupEvent.SetEvent(GAME_EVENT.NEW_CLUE, cluesToNotify.Count);
			cluesToNotify.Clear ();
		}
        else if (itemsToNotify.Count > 0)
        {
            PopupEvent.SetEvent(GAME_EVENT.NEW_ITEM, itemsToNotify[0]);
            itemsToNotify.RemoveAt(0);
        }
        else if (vignettesToNotify.Count > 0)
		{
			// Vignettes are collapsed the same way as clues.
			PopupEvent.SetEvent(GAME_EVENT.NEW_VIGNETTE, vignettesToNotify.Count);
			vignettesToNotify.Clear ();
		}
		else if (achievementsToNotify.Count > 0)
		{
			PopupEvent.SetEvent(GAME_EVENT.NEW_TROPHY, achievementsToNotify[0]);
			achievementsToNotify.RemoveAt(0);
		}
		else if (charInfoToNotify.Count > 0)
		{
			PopupEvent.SetEvent(GAME_EVENT.CHAR_INFOS_UPDATED, charInfoToNotify[0]);
			charInfoToNotify.RemoveAt(0);
		}
        else if (reconstitutionsToNotify.Count > 0)
		{
			PopupEvent.SetEvent(GAME_EVENT.NEW_RECONSTITUTION, reconstitutionsToNotify[0]);
			reconstitutionsToNotify.RemoveAt(0);
		}
        else if (egoPointsToNotify != 0)
		{
			// Reports the accumulated ego total since the last popup, then clears it.
			PopupEvent.SetEvent(GAME_EVENT.EGO_CHANGED, egoPointsToNotify);
			egoPointsToNotify = 0;
		}
    }

	//
	// completion
	//
	public void SetSyntheCompleted(SyntheGroup synthe)
	{
		// Only the first completion of a constantID reaches OnSyntheCompleted, so achievement
		// counters are not inflated by replays.
		if (synthe == null) return;
		if (!synthesCompleted.Contains(synthe.constantID))
		{
			synthesCompleted.Add(synthe.constantID);
			OnSyntheCompleted(synthe);
		}
	}

	public bool IsSyntheCompleted(SyntheGroup synthe)
	{
		if (synthe == null) return false;
		return synthesCompleted.Contains(synthe.constantID);
	}
	
	public void SetBrainCompleted(AC.ActionListAsset puzzleRefActionList)
	{
		// An id of 0 is treated as no asset and is never recorded.
		int id = ActionListUtility.GetInstanceID(puzzleRefActionList);
		if (id != 0 && !brainsCompleted.Contains(id))
		{
			brainsCompleted.Add (id);
			OnBrainCompleted();
		}
	}

	public bool IsBrainCompleted(AC.ActionListAsset puzzleRefActionList)
	{
		int synthe = ActionListUtility.GetInstanceID(puzzleRefActionList);
		return (synthe != 0 && brainsCompleted.Contains(synthe));
	}

    //
    // serialization
    //
    bool PushVersion(Stream stream, WrapFormatter formatter)
    {
        if (stream == null) return false;
        if (formatter == null) return false;
        formatter.Serialize<uint>(stream, version);
        return true;
    }

    bool PopVersion(Stream stream, WrapFormatter formatter)
    {
        if (stream == null) return false;
        if (formatter == null) return false;
        try
        {
            // A value that is not a uint becomes uint.MaxValue, so it fails the comparison and
            // resets the profile; an exception returns false without resetting.
            object objVersion = formatter.Deserialize<uint>(stream);
            uint version = objVersion is uint ? (uint)objVersion : uint.MaxValue;
            if (version != ProfilDatas.version)
            {
                Reset(ERROR.SERIALIZATION_VERSION);
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the envelope as a CRC of memStream, then the buffer itself; writing into the buffer
    /// it checksums is refused.
    /// </summary>
    public bool Serialize(Stream stream, MemoryStream memStream, WrapFormatter formatter)
    {
        if (stream == null) return false;
        if (memStream == null) return false;
        if (stream == memStream) return false;
        if (formatter == null) return false;

        uint crc = Crc32.Compute(memStream);
        formatter.Serialize<uint>(stream, crc);
        formatter.Serialize<MemoryStream>(stream, memStream);
        return true;
    }

    public bool Deserialize(Stream stream, out MemoryStream memStream, WrapFormatter formatter)
    {
        // Reads the envelope in the same order as the writing overload: CRC first, then the
        // buffer.
        uint crc = formatter.Deserialize<uint>(stream);
        memStream = formatter.Deserialize<MemoryStream>(stream);
        // Rewinding makes the CRC cover the buffer from its start and leaves the caller reading
        // fields from the beginning.
        memStream.Position = 0;
        uint computedCrc = Crc32.Compute(memStream);
        if (crc != computedCrc)
        {
            Debug.LogError(
                string.Format("<color=red><color=white>CRC error:</color> Could not deserialize <color=white>{0}</color></color>", GetType().FullName));
            // On a mismatch, nothing from the buffer is applied; the profile is reset with
            // SERIALIZATION_CRC.
            Reset(ERROR.SERIALIZATION_CRC);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The version word goes straight to stream, while all fields go into a memory buffer that is
    /// wrapped with its CRC. The order and types below are the file format, so Deserialize must
    /// read them identically; any field added here needs the matching read at the same position. On
    /// an exception it logs and returns false without changing the profile.
    /// </summary>
    public bool Serialize(Stream stream, WrapFormatter formatter)
    {
        if (!PushVersion(stream, formatter)) return false;
        try
        {
            MemoryStream memStream = new MemoryStream();
            formatter.Serialize(memStream, name);
            formatter.Serialize(memStream, progression);

            formatter.Serialize(memStream, characterInfos);

            formatter.Serialize(memStream, synthesCompleted);
            formatter.Serialize(memStream, brainsCompleted);
            formatter.Serialize(memStream, egoScore);

            formatter.Serialize(memStream, nbEgoActionsCompleted);
            formatter.Serialize(memStream, nbGoofyActionsCompleted);
            formatter.Serialize(memStream, nbFarSightActionsCompleted);
            formatter.Serialize(memStream, nbBlackMagicActionsCompleted);
            formatter.Serialize(memStream, nbMoustacheActionsCompleted);
            formatter.Serialize(memStream, nbNietzcheActionsCompleted);
            formatter.Serialize(memStream, nbThorHammerActionsCompleted);
            formatter.Serialize(memStream, nbBlackDrakeActionsCompleted);
            formatter.Serialize(memStream, nbPuzzleCompleted);
            formatter.Serialize(memStream, nbInterrogatoryCompleted);
            formatter.Serialize(memStream, nbTimedSynthesCompleted);

            formatter.Serialize(memStream, egoCompleted);

            // Vignettes and achievements write their own data into the same buffer, at this point
            // in the sequence.
            vignettes.Serialize(memStream, formatter);
            achievements.Serialize(memStream, formatter);

            formatter.Serialize(memStream, m_tutoFlags);

            formatter.Serialize(memStream, lastCharacter);

            formatter.Serialize(memStream, m_haloFlags);

            formatter.Serialize(memStream, m_recoFlags);

            formatter.Serialize(memStream, m_nbrCluesPerObjective);
            formatter.Serialize(memStream, m_timerPerObjective);

            formatter.Serialize(memStream, m_timerPerChapter);

            // The buffer reaches stream only here, after every field was written without error.
            if (!Serialize(stream, memStream, formatter)) return false;
        }
        catch (Exception ex)
        {
            Debug.LogError(
                string.Format("<color=red><color=white>{0}:</color> Could not serialize <color=white>{1}</color></color>", ex.GetType().FullName, GetType().FullName));
            return false;
        }
        return true;
    }

    public bool Deserialize(Stream stream, WrapFormatter formatter)
    {
        // Consumes the version word written by PushVersion so the envelope read starts at the CRC.
        object objVersion = formatter.Deserialize<uint>(stream);
        if (objVersion == null) return false;
        try
        {
            MemoryStream memStream;
            if (!Deserialize(stream, out memStream, formatter)) return false;

            name = formatter.Deserialize<string>(memStream);
            progression = formatter.Deserialize<float>(memStream);

            // Replaces the list with the saved one, so the number of character slots comes from
            // the save.
            characterInfos = formatter.Deserialize<List<int>>(memStream);

            synthesCompleted = formatter.Deserialize<List<int>>(memStream);
            brainsCompleted = formatter.Deserialize<List<int>>(memStream);
            egoScore = formatter.Deserialize<int>(memStream);

            nbEgoActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbGoofyActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbFarSightActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbBlackMagicActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbMoustacheActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbNietzcheActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbThorHammerActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbBlackDrakeActionsCompleted = formatter.Deserialize<List<string>>(memStream);
            nbPuzzleCompleted = formatter.Deserialize<List<string>>(memStream);
            nbInterrogatoryCompleted = formatter.Deserialize<List<string>>(memStream);
            nbTimedSynthesCompleted = formatter.Deserialize<int>(memStream);

            egoCompleted = formatter.Deserialize<List<string>>(memStream);

            vignettes.Deserialize(memStream, formatter);
            achievements.Deserialize(memStream, formatter);

            m_tutoFlags = formatter.Deserialize<BitArray>(memStream);
            // Setting Length truncates extra bits or pads with false, so older saves fit the
            // current enum size.
            m_tutoFlags.Length = System.Enum.GetValues(typeof(HelpPages.Ident)).Length;

            lastCharacter = formatter.Deserialize<int>(memStream);

            m_haloFlags = formatter.Deserialize<BitArray>(memStream);
            m_haloFlags.Length = System.Enum.GetValues(typeof(MainHUD.HaloType)).Length;

            m_recoFlags = formatter.Deserialize<BitArray>(memStream);
            // Fixed at three bits, matching the field's initial size.
            m_recoFlags.Length = 3;

            m_nbrCluesPerObjective = formatter.Deserialize<int>(memStream);
            m_timerPerObjective = formatter.Deserialize<float>(memStream);

            m_timerPerChapter = formatter.Deserialize<float>(memStream);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
			Debug.LogError(
				string.Format("<color=red><color=white>{0}:</color> Could not deserialize <color=white>{1}</color></color>", ex.GetType().FullName, GetType().FullName));
			// Fields read before the failure are cleared again by Reset, except those Reset leaves
			// alone, such as name and the per-objective clue and timer settings.
			Reset(ERROR.SERIALIZATION);
            return false;
        }
        return true;
    }
}
