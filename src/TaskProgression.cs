/*
 * Tracks progress as an integer between a minimum and a maximum and reports it as a fraction, with
 * all fields guarded by one lock. Setup resets the range and the position, the cur setter clamps
 * values into that range, and prc derives the fraction from them.
 */
using UnityEngine;

public class TaskProgression
{
	const string CMD_SET_LABEL = "ProgressBar.SetLabel:";
	const string CMD_SET_PRC = "ProgressBar.SetPrc:";

	public enum MODE { DEFAULT, VISIBLE_CHANGES_ONLY };
	MODE m_mode;

	object m_lock = new object();

	int m_min;
	int m_max;
	int m_dom;
	int m_cur;
	
	string m_dsc = string.Empty;

	float m_notified = float.MinValue;

	private TaskProgression( string dsc, int min, int max, int cur, MODE mode ) {
		Setup (dsc, min, max, cur, mode);
	}

	public static TaskProgression EditorInstance = new TaskProgression( "Progression", (int) 0, (int) 100, (int) 0, MODE.VISIBLE_CHANGES_ONLY );

	~TaskProgression() {
		ClearProgressBar();
	}

	private void UpdateProgressBar () {	
	}

	public void ClearProgressBar () {
	}

    public void Setup( string dsc, int min, int max, int cur, MODE mode ) {
		lock ( m_lock ) {
			m_mode = mode;
			m_dsc = string.IsNullOrEmpty ( dsc ) ? string.Empty : dsc ;
			// Orders the bounds so m_min never exceeds m_max; Setup with min 10 and max 5 gives a
			// range of 5 to 10.
			m_min = ( min < max ) ? min : max;
			m_max = ( max > min ) ? max : min;		
			m_dom = m_max - m_min;
			m_notified = float.MinValue;
			this.cur = Mathf.Clamp ( cur, min, max );
		}
	}

	public int cur {
		get { lock ( m_lock ) { return m_cur ; } }
		set {
			int newValue = Mathf.Clamp( value, m_min, m_max );
			if ( m_cur != newValue ) {
				lock ( m_lock ) {
					m_cur = newValue;
				}
				UpdateProgressBar ();
			}
		}
	}

	public string dsc {
		get { lock ( m_lock ) { return m_dsc; } }
		set { lock ( m_lock ) { m_dsc = string.IsNullOrEmpty ( value ) ? string.Empty : value  ; } }
	}

	public float prc {
		// With a range of 0 to 100 and cur at 25 this returns 0.25, while an empty range reports
		// 1.
		get { lock ( m_lock ) { return ( m_dom > 0 ) ? ( float ) ( m_cur - m_min ) / m_dom : 1; } }
	}
}
