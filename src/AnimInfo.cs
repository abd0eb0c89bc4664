/*
 * Serializable record for one animation entry: a key, an animator trigger name, an idle parameter,
 * a head layer weight and a flag for ignoring the idle parameter.
 */
using UnityEngine;

[System.Serializable]
public class AnimInfo
{
    [SerializeField]
    public string m_key = null;

    [SerializeField]
    public string m_trigger = null;

    [SerializeField]
    public float m_idleParam = 0;

    [SerializeField]
    public float m_layerWeightHead = 0;

    [SerializeField]
    public bool m_ignoreIdleParam = false;

    public AnimInfo(string key, string trigger, float idleParam, float layerWeightHead, bool ignoreIdleParam)
    {
        this.m_key = key;
        this.m_trigger = trigger;
        this.m_idleParam = idleParam;
        this.m_layerWeightHead = layerWeightHead;
        this.m_ignoreIdleParam = ignoreIdleParam;
    }
}
