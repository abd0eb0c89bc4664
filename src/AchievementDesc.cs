/*
 * Serializable record tying one ACHIEVEMENT value to its localized text and to that achievement's
 * identifier on each platform service, kept as strings except the PS4 one, which is an int.
 */
using UnityEngine;
using System;

[Serializable]
public class AchievementDesc
{
    [SerializeField]
    public ACHIEVEMENT id;
    [SerializeField]
    public Loc desc = new Loc();
    [SerializeField]
    public Loc description;
    [SerializeField]
    public string googlePlay_id;
    [SerializeField]
    public string gameCenter_id;
    [SerializeField]
    public string gameCircle_id;
    [SerializeField]
    public string steam_id;
    [SerializeField]
    public string xboxone_id;
    [SerializeField]
    public int psFour_id;

    public AchievementDesc(ACHIEVEMENT achievementId, Loc achievementDesc)
    {
        id = achievementId;
        desc = achievementDesc;
    }
}
