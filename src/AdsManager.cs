/*
 * Empty singleton component that only occupies the AdsManager singleton slot.
 */
using UnityEngine;

public class AdsManager : Galnovo.SingletonMonoBehaviour<AdsManager>
{
}
