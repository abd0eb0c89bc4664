/*
 * Serializable bronze, silver and gold thresholds, each count paired with an ACHIEVEMENT field,
 * defaulting to 1, 10 and 20.
 */
using UnityEngine;
using System;

[Serializable]
public class Quotas {

    [SerializeField]public ACHIEVEMENT bronzeAch;
    [SerializeField]public ACHIEVEMENT silverAch;
    [SerializeField]public ACHIEVEMENT goldAch;

    [SerializeField]public int bronze = 1;
    [SerializeField]public int silver = 10;
    [SerializeField]public int gold = 20;
}
