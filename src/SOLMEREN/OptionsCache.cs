/*
 * Lazily looks up the Options component on the object tagged as the persistent engine and keeps
 * its options data in a static field. A null result is not kept, so every read retries the lookup,
 * and Refresh forces a fresh lookup.
 */
using AC;
using UnityEngine;
using Options = AC.Options;

namespace SOLMEREN
{
    public static class OptionsCache
    {
        private static OptionsData m_datas = null;
        public static OptionsData data
        {
            get
            {
                if (m_datas == null)
                {
                    GameObject engine = GameObject.FindWithTag(Tags.persistentEngine);
                    Options options = engine != null ? engine.GetComponent<Options>() : null;
                    m_datas = options != null ? options.optionsData : null;
                }
                return m_datas;
            }
        }

        public static void Refresh()
        {
            m_datas = null;
        }
    }
}
