/*
 * Loads a texture the first time res is read, applies the stored filter and wrap modes, caches the
 * result, and converts implicitly to Texture.
 */
using UnityEngine;

namespace Galnovo
{
    public class GUITexture
    {
        public string m_path;
        public FilterMode m_filter;
        public TextureWrapMode m_wrap;
        public bool m_rdy;
        public Texture m_res;
        
        public GUITexture ( string path, FilterMode filter, TextureWrapMode wrap )
        {
            m_path = path;
            m_filter = filter;
            m_wrap = wrap;
        }
        
        public Texture res
        {
            get{
                if ( !m_rdy ){
                    // m_rdy is set before loading, so an empty path or a null result is not
                    // retried on later reads.
                    m_rdy = true;
                    m_res = string.IsNullOrEmpty( m_path ) ? null : LoadFreezeChecker.ResourcesLoad<Texture>( m_path );
                    if ( m_res != null ){
                        m_res.filterMode = m_filter;
                        m_res.wrapMode = m_wrap;
                    }
                }
                return m_res;
            }
        }
        
        public static implicit operator Texture ( GUITexture tex )
        {
            // A null GUITexture converts to a null Texture.
            return tex != null ? tex.res : null;
        }
    }
}
