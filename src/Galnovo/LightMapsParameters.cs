/*
 * XML-serializable set of lightmap resolution and bake settings for the hd and sd variants.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace Galnovo
{
    [Serializable]
    [XmlRootAttribute("LightMapsParameters")]
    public class LightMapsParameters
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor. All four values start at zero.
        /// </summary>
        public LightMapsParameters()
        {
            this.m_hdResolution = 0;
            this.m_sdResolution = 0;
            this.m_hdBakeResolution = 0;
            this.m_sdBakeResolution = 0;
        }

        /// <summary>
        /// Arguments map in field order: a is the hd resolution, b the hd bake value, c the sd
        /// resolution and d the sd bake value.
        /// </summary>
        public LightMapsParameters(float a, int b, float c, int d)
        {
            this.m_hdResolution = a;
            this.m_hdBakeResolution = b;
            this.m_sdResolution = c;
            this.m_sdBakeResolution = d;
        }

        public float m_hdResolution;
        public int m_hdBakeResolution;
        
        public float m_sdResolution;
        public int m_sdBakeResolution;
    }
}
