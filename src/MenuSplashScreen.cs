/*
 * Plays a sequence of splash images, then switches to the start menu. On the first Update it loads
 * every texture under SplashsScreens/ and orders them by the two-digit number that begins each
 * name. It then clones a Basic_Splashscreen template per image, each clone with its own fade-in
 * and fade-out TweenAlpha. After a 0.6 second delay the first fade-in starts; NotifyFullyDisplayed
 * swaps the current screen to its fade-out, and NotifyEnd moves to the next screen or to START
 * after the last. Clicks, keys and pad buttons can shorten the current screen or jump straight to
 * START.
 */
using UnityEngine;
using System.Collections.Generic;
using Galnovo;

public class MenuSplashScreen : MenuBehaviour
{
    /// <summary>
    /// Accumulates frame time until it reaches m_fLaunchSplaschsScreenDelay.
    /// </summary>
    private float m_screensTimer = 0.0f;
    /// <summary>
    /// Index into m_splashscreens, m_tweensIn and m_tweensOut, which share one order.
    /// </summary>
    private int m_iCurrentScreenDisplayed = 0;
    /// <summary>
    /// Set by OnClick and cleared when NotifyEnd moves on, so each screen is shortened at most
    /// once.
    /// </summary>
    private bool m_bIsSkipping = false;
    private bool m_bIsRunning = false;
    /// <summary>
    /// These three are overwritten from the template in LoadSplashscreens: fade-out delay as
    /// display time, fade-in duration, fade-out duration.
    /// </summary>
    private float m_fDurationDisplayed = 1.0f;
    private float       m_fDurationStart = 1.0f;
    private float       m_fDurationEnd = 0.5f;

    public int nbScreens = 0;

    List<UISprite> m_screens = new List<UISprite>();

    int m_screen = -1;

    private float m_fLaunchSplaschsScreenDelay = 0.6f;

    /// <summary>
    /// Index of the last screen, or 0 when there are none, so it never goes negative.
    /// </summary>
    public int lastScreen
    {
        get
        {
            int screensCount = this.nbScreens;
            return screensCount > 0 ? screensCount - 1 : 0;
        }
    }
    
    public int screen
    {
        get
        {
            return m_screen;
        }
        set
        {
            // Clamped to 0..nbScreens; OnScreenChanged runs only when the stored value actually
            // changes.
            int clampedValue = Mathf.Clamp(value, 0, this.nbScreens);

            if (m_screen != clampedValue)
            {
                m_screen = clampedValue;
                
                OnScreenChanged();
            }
        }
    }
    private List<GameObject> m_splashscreens = new List<GameObject>();
    private List<TweenAlpha> m_tweensIn = new List<TweenAlpha>();
    private List<TweenAlpha> m_tweensOut = new List<TweenAlpha>();

    void OnScreenChanged()
    {
        // Reaching the last index switches to START; with 3 screens, setting 2 or 3 switches, and
        // with nbScreens 0 nothing happens.
        if (this.screen >= (this.nbScreens - 1) && this.nbScreens != 0)
        {
            MenuMode.Menus.SwitchTo(MenuMode.MENU.START);
            return;
        }
    }

    // MenuBehaviour implementation
    public override void CacheWidgetsDependencies()
    {
		WidgetUtility.GetWidgets<UISprite>(this.gameObject, "Screen", ref m_screens);
    }

    private void LoadSplashscreens()
    {
        bool usePc = false;

        List<Texture2D> splashScreenTexs = new List<Texture2D>();
        List<Texture2D> splashScreenTexsOrdered = new List<Texture2D>();

        if (!usePc)
        {
            // Every Texture2D in the folder is taken, in whatever order the loader returns them.
            UnityEngine.Object[] objs = LoadFreezeChecker.ResourcesLoadAll("SplashsScreens/", typeof(Texture2D));
            
            for (int i = 0; i < objs.Length; ++i)
            {
                splashScreenTexs.Add((Texture2D)objs[i]);
            }
        }
        // Maintenant que j'ai tous mes splashscreens je vais les mettre dans l'ordre

        int j = 0;

        // Selection sort on the first two characters read as an integer, so names must start with
        // two digits or Substring or int.Parse throws. Names 03_a, 01_b, 02_c come out as 01_b,
        // 02_c, 03_a; on a tie the earlier texture wins because the comparison is strict.
        if ( splashScreenTexs.Count > 0 ) 
        {
            int firstSplashTmp = -1;
            int nTmp = int.MaxValue;
            while(splashScreenTexs.Count > 0)
            {
                nTmp = int.MaxValue;
                for ( j = 0; j < splashScreenTexs.Count; ++j ) 
                {
                    int nParse = int.Parse(splashScreenTexs[j].name.Substring(0, 2));
                    if ( nParse < nTmp ) 
                    {
                        nTmp = nParse;
                        firstSplashTmp = j;
                    }
                }
                
                splashScreenTexsOrdered.Add(splashScreenTexs[firstSplashTmp]);
                splashScreenTexs.RemoveAt(firstSplashTmp);
            }
        }


        UnityEngine.Transform origSplashScreen = null;
        UnityEngine.Transform cam = transform.Find("Camera");

        // The template is found by name among all children, itself included; the first match is
        // used.
        UnityEngine.Transform[] transforms = GetComponentsInChildren<UnityEngine.Transform>();
        foreach( UnityEngine.Transform t in transforms )
        {
            if ( t.name == "Basic_Splashscreen" ) 
            {
                origSplashScreen = t;
                break;
            }
        }
        
        if ( origSplashScreen != null ) 
        {
            int nCompp = 0;
            // The template needs two TweenAlpha components, 0 fading in and 1 fading out. Their
            // settings are copied, then they are parked at long delays and disabled so the
            // template does not play.
            TweenAlpha [] tweens = origSplashScreen.GetComponents<TweenAlpha>();
            m_fDurationStart = tweens[0].duration;
            m_fDurationEnd = tweens[1].duration;
            m_fDurationDisplayed = tweens[1].delay;
            tweens[0].delay = 30.0f;
            tweens[1].delay = 32.0f;
            tweens[0].enabled = false;
            tweens[1].enabled = false;

            // nbScreens is set only when the template exists.
            this.nbScreens = splashScreenTexsOrdered.Count;

            foreach ( Texture2D tex in splashScreenTexsOrdered ) 
            {
                GameObject go = (GameObject)Instantiate( origSplashScreen.gameObject );
                m_splashscreens.Add(go);
                // Assigning transform.parent keeps the world transform, so the local scale is
                // reset to the template's to keep the clone sized like it.
                m_splashscreens[m_splashscreens.Count - 1].transform.parent = cam;
                go.transform.localScale = origSplashScreen.transform.localScale;
                // Each clone's fade-in has no delay and its fade-out waits the display time; both
                // stay disabled until that screen's turn.
                TweenAlpha [] tws = m_splashscreens[m_splashscreens.Count - 1].GetComponents<TweenAlpha>();
                tws[0].duration = m_fDurationStart;
                tws[0].delay = 0.0f;
                tws[1].duration = m_fDurationEnd;
                tws[1].delay = m_fDurationDisplayed;
                tws[0].enabled = false;
                tws[1].enabled = false;

                m_tweensIn.Add(tws[0]);
                m_tweensOut.Add(tws[1]);

                nCompp++;

                UITexture texture = go.GetComponent<UITexture>();
                texture.mainTexture = tex;
                // Starts fully transparent so nothing shows before its fade-in runs.
                texture.alpha = 0.0f;
            }
        }
    }

    public void LaunchSplashsScreens()
    {
        // With no screens the menu goes straight to START; otherwise only the first fade-in
        // starts, and m_bIsRunning keeps Update from launching again.
        if ( nbScreens > 0 ) 
        {
            m_tweensIn[0].enabled = true;
            m_tweensOut[0].enabled = false;
            m_bIsRunning = true;
        } 
        else 
        {
            MenuMode.Menus.SwitchTo(MenuMode.MENU.START);
        }
    }

    public void NotifyEnd()
    {        
        // Moves past the screen that just faded out; beyond the last clone the menu switches to
        // START, otherwise the next fade-in restarts from the beginning with its fade-out off.
        m_iCurrentScreenDisplayed++;

        if ( m_iCurrentScreenDisplayed >= m_splashscreens.Count ) 
        {
            MenuMode.Menus.SwitchTo(MenuMode.MENU.START);
            return;
        }

        m_bIsSkipping = false;

        m_tweensIn[m_iCurrentScreenDisplayed].enabled = true;
        m_tweensIn[m_iCurrentScreenDisplayed].ResetToBeginning();

        m_tweensOut[m_iCurrentScreenDisplayed].enabled = false;
    }

    public void NotifyFullyDisplayed()
    {
        // Hands the current screen from fade-in to fade-out, restarted so the display delay
        // applies again.
        m_tweensIn[m_iCurrentScreenDisplayed].enabled = false;

        m_tweensOut[m_iCurrentScreenDisplayed].enabled = true;
        m_tweensOut[m_iCurrentScreenDisplayed].ResetToBeginning();
    }

    void OnClick()
    {
        // Skips are ignored on the last screen and while one is already under way.
        if (m_bIsSkipping ||
            (m_iCurrentScreenDisplayed == (m_splashscreens.Count - 1)) )
		{
			return;
		}

        if (m_tweensIn[m_iCurrentScreenDisplayed].enabled)
        {
            // During fade-in a skip is accepted only once the tween value passes 0.9; the fade-out
            // then plays at once at a third of its duration, e.g. 0.5 s becomes about 0.167 s.
            if (m_tweensIn[m_iCurrentScreenDisplayed].value > 0.9f)
            {
                m_bIsSkipping = true;
                m_tweensIn[m_iCurrentScreenDisplayed].enabled = false;
                m_tweensOut[m_iCurrentScreenDisplayed].enabled = true;
                m_tweensOut[m_iCurrentScreenDisplayed].delay = 0;
                m_tweensOut[m_iCurrentScreenDisplayed].duration = m_tweensOut[m_iCurrentScreenDisplayed].duration/3.0f;
                m_tweensOut[m_iCurrentScreenDisplayed].PlayForward();
            }
        }
        else
        {
            // Outside fade-in the fade-out loses its delay and runs at a quarter of its duration,
            // e.g. 0.5 s becomes 0.125 s; the change stays on that screen's tween.
            m_bIsSkipping = true;
            m_tweensOut[m_iCurrentScreenDisplayed].delay = 0;
            m_tweensOut[m_iCurrentScreenDisplayed].duration = m_tweensOut[m_iCurrentScreenDisplayed].duration/4.0f;
        }
    }
	
    void Awake()
    {
        // -1 makes the first OnEnable assignment of 0 count as a change, so OnScreenChanged runs.
        m_screen = -1;
    }

	void OnEnable()
	{
		screen = 0;
	}

    bool bFirstUpdate = true;
	void Update()
	{
        // Loading waits for the first Update; if no images are found the menu leaves for START at
        // once.
        if(bFirstUpdate)
        {
            LoadSplashscreens();
            bFirstUpdate = false;
            if(nbScreens == 0)
            {
                MenuMode.Menus.SwitchTo(MenuMode.MENU.START);
            }
        }

        if ( !m_bIsRunning ) 
        {
            // A zero delay launches at once; otherwise frame time accumulates until 0.6 s has
            // passed, and the launch happens once.
            if ( m_fLaunchSplaschsScreenDelay == 0 ) 
            {
                LaunchSplashsScreens();    
            }
            else if ( m_screensTimer < m_fLaunchSplaschsScreenDelay ) 
            {
                m_screensTimer += Time.deltaTime;
                if ( m_screensTimer >= m_fLaunchSplaschsScreenDelay ) 
                {
                    LaunchSplashsScreens();
                }
            }
        }

		// Input is read only after Fade reports finished: Space, Return or left click skip like a
		// pad ButtonDown release, and Escape or a ButtonStart release goes to START.
		if (Fade.finished)
		{
 		    if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
            {
                OnClick();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                MenuMode.Menus.SwitchTo(MenuMode.MENU.START);
            }
            if (AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
            {
                if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonDown))
                {
                    OnClick();
                }
                if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonStart))
                {
                    MenuMode.Menus.SwitchTo(MenuMode.MENU.START);
                }
            }
        }
	}
}
