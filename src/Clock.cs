/*
 * Holds a current and a maximum value, keeps their ratio in m_prc, and draws that ratio as a
 * progress disc inside a frame rectangle.
 */
using Galnovo;
using UnityEngine;

public class Clock
{
    private float m_cur = 1f;
    private float m_max = 1f;

    public float m_prc = 1f;

	private GUIRect m_frame = new GUIRect (100f, 100f, 128f, 128f, GUIRect.MODE.FIXED_SIZE);

    public Clock(GUIRect coords)
    {
        m_frame = coords;
    }

	public float max
	{
		set
		{
			m_max = value;
		}
		get
		{
			return m_max;
		}
	}

	public float cur
	{
		set
		{
			m_cur = value;
			// A maximum of zero or less gives a full fraction of 1; for example cur 3 with max 4
			// gives 0.75.
			m_prc = (m_max > 0f) ? m_cur / m_max : 1f;
		}
		get
		{
			return m_cur;
		}
	}

	public float prc { get { return m_prc; } }

	public void Setup (float cur, float userMax)
	{
		// The maximum is set first because only the cur setter recomputes m_prc, so the ratio uses
		// the new maximum.
		max = userMax;
		this.cur = cur;
	}

	public void OnGUI ()
	{
		ProgressDisc.Draw (m_frame, m_prc);
	}

}
