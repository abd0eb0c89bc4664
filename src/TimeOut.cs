/*
 * A countdown that is ticked by hand. Once it is started, each Update adds the frame's delta time
 * until time reaches duration, then calls the listener once. Reset stops it and zeroes the time,
 * Restart zeroes and keeps running, and Start resumes without zeroing.
 */
using UnityEngine;

public class TimeOut
{
	public delegate void Listener();

	public TimeOut()
	{}

    public TimeOut(float duration, Listener listener)
    {
        m_duration = duration;
        m_listener = listener;
    }

    public float duration
    {
        get { return m_duration; }
        set { m_duration = value; }
    }

    // in seconds
    public float time
    {
        get { return m_time; }
        set { m_time = value; }
    }
    
    public Listener listener
    {
        get { return m_listener; }
        set { m_listener = value; }
    }
    
    public bool expired
    {
        get { return m_time >= m_duration; }
    }

    public void Reset()
    {
        m_started = false;
        m_time = 0f;
    }
    
    public void Restart()
    {
        m_started = true;
        m_time = 0f;
    }

    public void Start()
    {
        m_started = true;
    }
    
    public void Update()
    {
        if (!m_started)
        {
            return;
        }
        
        // The listener fires only on the frame that crosses duration. For example, with a duration
        // of 1, a time of 0.99 and a dt of 0.02, the time becomes 1.01 and the listener fires.
        // After that, nothing happens until Reset or Restart.
        if (m_time < m_duration)
        {
            m_time += Time.deltaTime;           

            if (m_time >= m_duration)
            {
                if (m_listener != null)
                {
                    m_listener();
                }
            }
        }
    }
    
    private bool m_started = false;
    private float m_duration = 0f;
    private float m_time = 0f;
    private Listener m_listener = null;
}
