/*
 * Tracks the surface for footstep audio. A color passed to SetSurface is matched against a table
 * of colors, and the resulting SoundSurface ordinal is exposed as a float switch named "Surface".
 */
using UnityEngine;
using System.Collections.Generic;
using Galnovo;

public class FootStepSounds : MonoBehaviour, ISwitchable {

    public enum SoundSurface
    {
        Wood,
        Sand,
        Pavement,
        Soil,
        Carpet,
        Gravel,
        Water,
        Grass,
    }

    private int m_iSurface;

    private Dictionary<Color32, SoundSurface> surfaceColors = new Dictionary<Color32, SoundSurface>()
    {
        {Color.black, SoundSurface.Pavement},
        {Color.blue, SoundSurface.Soil},
        {Color.red, SoundSurface.Carpet},
        {Color.cyan, SoundSurface.Sand},
        {Color.green, SoundSurface.Wood},
        {new Color32(128, 128, 128, 255), SoundSurface.Gravel},
        {Color.magenta, SoundSurface.Water},
        {Color.yellow, SoundSurface.Grass},
    };

    public int Surface
    {
        get
        {
            return m_iSurface;
        }
        set
        {
            m_iSurface = value;
        }
    }

    public void SetSurface(Color32 surfaceColor)
    {
        // Matching is exact on all four channels: opaque blue (0, 0, 255, 255) gives Soil, ordinal
        // 3. An unlisted color keeps the previous surface, which starts at 0, Wood.
        if (surfaceColors.ContainsKey(surfaceColor))
        {
            Surface = (int)surfaceColors[surfaceColor];
        }
    }

    [Switchable("Surface")]
    public float SwitchValue
    {
        get
        {
            return Surface;
        }
    }
}
