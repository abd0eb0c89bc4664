/*
 * Replaces or appends one entry in the scene's lightmap array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Galnovo
{
    [System.Serializable]
    public static class ResizeArray
    {
        /// <summary>
        /// Copies the current lightmaps into a list, sets the entry at key, then writes a rebuilt
        /// array back.
        /// </summary>
        public static void Add(int key, System.Object obj)
        {
            LightmapData[] tmp = LightmapSettings.lightmaps;

            List<System.Object> tmpList = new List<System.Object>();

            for (int e = 0; e < tmp.Length; e++)
            {
                tmpList.Add(tmp[e]);
            }

            // With 3 lightmaps, key 5 appends at index 3 and gives length 4, while key 1 replaces
            // index 1 and keeps length 3.
            if (key >= tmpList.Count)
            {
                tmpList.Add(obj);
            }
            else
            {
                tmpList[key] = obj;
            }
            LightmapData[] lightMapDatas = new LightmapData[tmpList.Count];
            for (int e = 0; e < tmpList.Count; e++)
            {
                // Objects that are not LightmapData become null entries through the as cast.
                LightmapData tex = tmpList[e] as LightmapData;
                lightMapDatas[e] = tex;
            }

            // Assigning the new array back is what applies the change.
            LightmapSettings.lightmaps = lightMapDatas;
        }
    }
}
