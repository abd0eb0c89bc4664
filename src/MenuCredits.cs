/*
 * Shows the credits as an endless upward scroll of pooled labels, with an optional special ending.
 * Start loads the Credits resource and derives line spacing and scroll speed from the largest
 * style font size. Each Update moves the live labels up, returns those past the top bound to the
 * pool, and grabs new ones below the lowest label, cycling through the text list. OnEnable resets
 * the scroll and, for the special ending, plays separate music and shows canvases that ManageTimer
 * moves between random positions; OnDisable clears that ending's flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Galnovo;

public class MenuCredits : MenuBehaviour
{
    /// <summary>
    /// Vertical limits in transform.position.y units: labels above UPPER_BOUND are recycled, and
    /// new ones are placed down to LOWER_BOUND.
    /// </summary>
    const float UPPER_BOUND = 1.0f;
    const float LOWER_BOUND = -1.0f;

    Credits m_credits = new Credits();
   
    Pool<UILabel> m_pool = new Pool<UILabel>();

    /// <summary>
    /// Index of the last text shown; it is advanced before each read and wraps to 0 after the last
    /// entry, so the credits loop.
    /// </summary>
    int m_text = 0;
    int m_nbTexts = 0;
    float m_linesSpace = 0.0f;
    float m_scrollSpeed = 0.0f;

    List<UILabel> m_labels;
    UIRoot m_uiRoot;
    UIPanel m_panel;

    public List<Animation> m_canvas;
    public List<Transform> m_positions;

    private string[] padNames;

	private AudioSource m_specialMusic;

    private float m_timer;
    private int m_index;
    private int m_canvasIndex;

    private bool specialEnd;

    private bool isPadConnected = true;

    /// <summary>
    /// Converts a pixel size into the units of the bounds by dividing by the root's active height;
    /// without a root the value comes back unchanged.
    /// </summary>
    public float relH(float h)
    {
        return (m_uiRoot != null) ? (h / m_uiRoot.activeHeight) : h;
    }

    /// <summary>
    /// Hands every live label back to the pool; the loop index never advances, so it relies on
    /// Release taking the label out of m_labels.
    /// </summary>
    void Reset()
    {
        if (m_labels != null)
        {
            for (int i = 0; i < m_labels.Count; )
            {
                m_pool.Release(m_labels[i], m_labels);
            }
        }
        m_text = 0;
    }

    public override void CacheWidgetsDependencies()
    {
        if (m_uiRoot == null)
        {
            m_uiRoot = WidgetUtility.GetUIRoot(this.gameObject);
        }

        if (m_panel == null)
        {
            m_panel = WidgetUtility.GetWidget<UIPanel>(this.gameObject, "Labels");
        }

        if (m_labels == null)
        {
            WidgetUtility.GetWidgets<UILabel>(m_panel.gameObject, null, ref m_labels);
            
            int nb_labels = m_labels.Count;
            // Labels are cloned from the first one, under the same parent, until there are 56; if
            // no label is found, none are added.
            int required_labels = 56;
            int new_labels = (required_labels > nb_labels) ? (required_labels - nb_labels) : (0);
            if ((new_labels > 0) && (nb_labels >= 1))
            {   
                for (int i = 0; i < new_labels; ++i)
                {
                    GameObject newButton = GameObject.Instantiate(m_labels[0].gameObject) as GameObject;
                    newButton.transform.parent = m_labels[0].gameObject.transform.parent;
                    m_labels.Add(newButton.GetComponent<UILabel>());
                }
            }
            
            m_pool.Init(m_labels);
        }

        if (m_specialMusic == null)
        {
            GameObject specialMus = GameObject.Find("SpecialMusic");
            if (specialMus)
            {
                m_specialMusic = specialMus.GetComponent<AudioSource>();
            }
        }
    }

    void Start()
    {
        m_credits.Load("Credits/Credits");

        // Line spacing is the largest style font size clamped to 16–1024, and speed is four
        // spacings per second clamped to 64–4096: a largest size of 40 gives spacing 40 and speed
        // 160.
        foreach (Style s in m_credits.styles)
        {
            if (m_linesSpace < s.fontSize)
            {
                m_linesSpace = s.fontSize;
            }
        }

        m_linesSpace = Mathf.Clamp(m_linesSpace, 16.0f, 1024.0f);
        m_scrollSpeed = Mathf.Clamp((m_linesSpace * 4.0f), 64.0f, 4096.0f);
        m_nbTexts = m_credits.texts.Count;
    }

    void OnEnable()
    {
        Reset();

        if (m_specialMusic)
        {
            m_specialMusic.Stop();
        }

        if(realOpenning)
        {
            // The special ending needs both the configurator flag and that exact last scene.
            specialEnd = Singleton<ABCGameConfigurator>.Instance.specialEnd && Singleton<ABCGameConfigurator>.Instance.LastScene == "lon_whi_05_afternoon";
            ABC_Menus_GameMode gm = (Singleton<GameManager>.Instance.GameMode as ABC_Menus_GameMode);
            if(gm)
            {
                // Main music is turned off for the special ending, so only the special track
                // plays.
                gm.ControlMainMusic(!specialEnd);
            }

            if(m_canvas != null)
            {
                for(int i = 0; i < m_canvas.Count; ++i)
                {
                    if(m_canvas[i])
                    {
                        // Canvases are visible only in the special ending; each starts stopped at
                        // alpha 0 until ManageTimer plays it.
                        m_canvas[i].gameObject.SetActive(specialEnd);
                        m_canvas[i].Stop();
                        
                        if(m_canvas[i].GetComponent<AnimatedAlpha>())
                            m_canvas[i].GetComponent<AnimatedAlpha>().alpha = 0.0f;
                    }
                }
            }

            if(m_specialMusic && specialEnd)
            {
                m_specialMusic.volume = 1.0f;
                m_specialMusic.Play();
            }

            m_timer = 0.0f;
            m_index = 0;
            m_canvasIndex = 0;
        }
    }

    protected override void OnDisable()
    {
        if (realOpenning && specialEnd)
        {
            Singleton<ABCGameConfigurator>.Instance.specialEnd = false;
            specialEnd = false;
            
            m_specialMusic.Stop();
            m_specialMusic.volume = 0.0f;
        }

        base.OnDisable();
    }

    private void ManageTimer()
    {
        m_timer += Time.deltaTime;

        // Every 2.5 seconds the next canvas is rewound, parented to a random position other than
        // the last one used, and replayed; m_canvasIndex wraps to 0 after the last canvas.
        if(m_timer > 2.5f && m_canvasIndex < m_canvas.Count && m_canvasIndex >= 0 && m_positions != null)
        {
            m_canvas[m_canvasIndex].Rewind();
            
            int newIndex = m_index;
            while(newIndex == m_index)
            {
                newIndex = UnityEngine.Random.Range(0, m_positions.Count);
            }

            m_index = newIndex;

            m_canvas[m_canvasIndex].transform.parent = m_positions[m_index];
            m_canvas[m_canvasIndex].transform.localPosition = Vector3.zero;
            m_canvas[m_canvasIndex].Play();

            m_timer = 0.0f;

            m_canvasIndex++;
            m_canvasIndex = m_canvasIndex % m_canvas.Count;
        }
    }

    void Update()
    {
        // The early return happens only on the frame a pad loss is first seen; after that
        // isPadConnected is false and scrolling continues.
        if(AC.StateHandler.PadInput)
        {
            padNames = Input.GetJoystickNames();
            if( ! IsOnePadConnected() && isPadConnected)
            {
                OnPadDisconnected();
                return;
            }
            else if(IsOnePadConnected() && ! isPadConnected)
            {              
                OnPadReconnected();
            }
        }

        if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRight) && !Fade.pending)
        {
            MenuMode.Menus.Back();
        }

        if (m_nbTexts <= 0)
        {
            return;
        }

        if (m_uiRoot == null)
        {
            return;
        }

        if (specialEnd)
        {
            ManageTimer();
        }
	
        // Labels sit two font sizes apart: with spacing 40 and an active height of 1080 that is
        // 80/1080, about 0.074.
        float linesSpace = relH(m_linesSpace * 2.0f);
        float move = relH(m_scrollSpeed * Time.deltaTime);
        // With live labels the minimum starts huge so the first label replaces it. With none it
        // starts 1.1 spacings above the bottom, so exactly one label is spawned, at -1 + 0.1
        // spacing.
        float minHeight = ((m_labels.Count > 0) ? 1e38f : (LOWER_BOUND + ((linesSpace) * 1.1f)));
        for (int i = 0; i < m_labels.Count; )
        {
            UILabel label = m_labels[i];
            Vector3 pos = label.transform.position;
            float height = pos.y;
            // The height is recorded before release, so recycled labels still count toward the
            // lowest position.
            if (minHeight > height)
            {
                minHeight = height;
            }
            if (height > UPPER_BOUND)
            {
                m_pool.Release(label, m_labels);
            }
            else
            {
                label.transform.position += new Vector3(0.0f, move, 0.0f);
                ++i;
            }
        }
        
        // If even the lowest label ended above the top, for instance after a long frame, the texts
        // that would have scrolled past are skipped, and the lowest point is moved down by that
        // many spacings.
        int nbTextsPrd = (int)((minHeight > UPPER_BOUND) ? ((minHeight - UPPER_BOUND) / linesSpace) : 0);
        if (nbTextsPrd > 0)
        {
            m_text = ((m_text + nbTextsPrd) % m_nbTexts);
            minHeight -= ((nbTextsPrd) * linesSpace);
        }
        float currHeight = (minHeight - linesSpace);
        // Fills the gap from one spacing below the lowest label down to LOWER_BOUND, with one
        // label per whole spacing.
        int nbTexts = (int)((minHeight > LOWER_BOUND) ? ((minHeight - LOWER_BOUND) / linesSpace) : 0);
        for (int i = 0; i < nbTexts; ++i)
        {
            ++m_text;
            if (m_text >= m_nbTexts)
            {
                m_text = 0;
            }
            UILabel label = m_pool.Grab(m_labels);
            if (label != null)
            {
                TextLine txt = m_credits.texts[m_text];
                if (txt != null)
                {
                    label.transform.position = new Vector3(label.transform.position.x,
                                                           currHeight, 
                                                           label.transform.position.z);
                    label.text = txt.text;
                    label.color = ((txt.style != null) ? txt.style.color : Color.white);
                    // Width uses the active height and height the base spacing, and ShrinkContent
                    // scales long lines to fit. Unstyled lines are white at size 32.
                    label.width = m_uiRoot.activeHeight;
                    label.height = (int)m_linesSpace;
                    label.overflowMethod = UILabel.Overflow.ShrinkContent;
                    label.fontSize = (txt.style != null) ? (int)txt.style.fontSize : 32;
                }
            }
            else
            {
                Debug.LogError("Not enough widgets to display the requested label");
            }
            currHeight -= linesSpace;
        }
    }

    /// <summary>
    /// Unity lists disconnected joysticks as empty names, so a pad counts only if some name is
    /// non-empty.
    /// </summary>
    private bool IsOnePadConnected()
    {
        if(padNames.Length == 0) return false;
        if(padNames.Length == 1 && padNames[0] == string.Empty) return false;

        for (int i = 0; i < padNames.Length; ++i)
        {
            if (padNames[i] != string.Empty)
                return true;
        }
        return false;
    }

    private void OnPadDisconnected()
    {
        Debug.LogError("Pad Disconnected!");
        isPadConnected = false;
    }

    private void OnPadReconnected()
    {
        Debug.LogError("Pad Reconnected!");
        isPadConnected = true;
    }
}
