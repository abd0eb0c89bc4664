/*
 * Draws a circular progress indicator from four textures that the static constructor loads once.
 * Draw paints the full background first. It then paints the right and left halves of the clock,
 * each rotated about the frame center according to the fraction. While the fraction is under one
 * half, it covers the right half with its background. GUI.color and GUI.depth are shared state:
 * the tint runs from red at 0 to white at 1, and depth drops by one for every chunk drawn.
 */
using Galnovo;
using UnityEngine;

public static class ProgressDisc
{
	enum TEX
	{
	    BG_F, BG_R, CL_L, CL_R,
		NB
	};
	private static Galnovo.GUITexture[] m_textures;
	private static int m_depth;

	static ProgressDisc ()
	{
		m_textures = new Galnovo.GUITexture[(int)TEX.NB];
		// Depth starts at the texture count, 4, and DrawBG resets it to this value before each
		// draw.
		m_depth = (int)TEX.NB;
        if (m_textures[(int)TEX.BG_F] == null)
            m_textures[(int)TEX.BG_F] = new Galnovo.GUITexture("clock_bg_full", FilterMode.Bilinear, TextureWrapMode.Clamp);
		if (m_textures[(int)TEX.BG_R] == null)
            m_textures[(int)TEX.BG_R] = new Galnovo.GUITexture("clock_bg_right", FilterMode.Bilinear, TextureWrapMode.Clamp);
        if (m_textures[(int)TEX.CL_L] == null)
            m_textures[(int)TEX.CL_L] = new Galnovo.GUITexture("clock_left", FilterMode.Bilinear, TextureWrapMode.Clamp);
        if (m_textures[(int)TEX.CL_R] == null)
            m_textures[(int)TEX.CL_R] = new Galnovo.GUITexture("clock_right", FilterMode.Bilinear, TextureWrapMode.Clamp);
	}

	private static void DrawClockChunk (bool condition, TEX tex, float angle, GUIRect coords)
	{
		if (condition)
		{
			// Push and Pop confine the rotation to this chunk, so the next chunk starts unrotated.
			GUIMatrixStack.Push (); 
			GUIUtility.RotateAroundPivot (angle, coords.center); // center of CLOCK
			GUI.DrawTexture (coords, m_textures[(int)tex]);
			GUIMatrixStack.Pop ();
			GUI.depth--;
		}
	}

	private static void DrawR (GUIRect coords, float prc)
	{
		GUI.color = Color.Lerp (Color.red, Color.white, prc);
		// The right half shows only above 0.5; at 0.75 it turns (1 - 0.25 / 0.5) × 180 = 90
		// degrees, and at 1 it lies flat at 0.
		DrawClockChunk (prc > 0.5f, TEX.CL_R, (1f - (prc - 0.5f) / 0.5f) * 180f, coords);
    }

    private static void DrawL(GUIRect coords, float prc)
    {
        // Below 0.5 the left half turns, 0.25 giving 90 degrees; from 0.5 up it stays at 0. It
        // keeps the red-to-white tint set in DrawR, since white is restored only after it.
        DrawClockChunk(prc > 0.0f, TEX.CL_L, prc < 0.5f ? (1f - prc / 0.5f) * 180f : 0f, coords);

        GUI.color = Color.white;
        DrawClockChunk(prc < 0.5f, TEX.BG_R, 0f, coords);
    }

    private static void DrawBG(GUIRect coords)
	{
		GUI.depth = m_depth;
        GUI.color = Color.white;
        DrawClockChunk(true, TEX.BG_F, 0f, coords);
	}

	public static void Draw (GUIRect coords, float prc)
	{
	    DrawBG (coords);

		DrawR (coords, prc);

		DrawL (coords, prc);
	}
}
