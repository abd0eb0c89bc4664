/*
 * Wraps one vignette's sprite. It loads the French and English speech clips named by the
 * vignette's snd field. It swaps the sprite between a locked placeholder and the vignette's own
 * sprite as the appearance changes, and every new instance starts as LOCKED.
 */
using UnityEngine;

public class UIVignette
{
    public enum APP { UNDEFINED, LOCKED, UNLOCKED }
    public enum SND_OP { STOP, PAUSE, PLAY }

    private GameObject      m_root;
    private UIAtlas         m_atlas = null;
    private AudioClip       m_frenchAudioClip = null;
    private AudioClip       m_engAudioClip = null;
    private UISprite        m_uiSprite = null;
    private Vignette        m_vignette = null;

    private APP             m_appearance = APP.UNDEFINED;

    public GameObject notificationNew = null;

    public UIVignette(UISprite uiSprite, Vignette vignette, UIAtlas atlas)
    {
        // The root is the sprite's parent when there is one, otherwise the sprite's own object;
        // uiSprite must not be null, since it is used below without a check.
        m_root = uiSprite != null && uiSprite.transform.parent != null ? uiSprite.transform.parent.gameObject : uiSprite.gameObject;

        m_atlas = atlas;
        m_uiSprite = uiSprite;
        uiSprite.enabled = true;

        m_vignette = vignette;

        m_frenchAudioClip = LoadFreezeChecker.ResourcesLoad<AudioClip>("Speech/French/Common/" + m_vignette.snd);
        m_engAudioClip = LoadFreezeChecker.ResourcesLoad<AudioClip>("Speech/English/Common/" + m_vignette.snd);

        // Changing from UNDEFINED to LOCKED triggers OnAppearanceChanged, so the sprite starts as
        // VignetteLocked.
        appearance = APP.LOCKED;
    }

    public GameObject root
    {
        get { return m_root; }
    }

    public UIAtlas atlas
    {
        get { return m_atlas; }
    }

    public UISprite uiSprite
    {
        get { return m_uiSprite; }
    }

    public Vignette vignette
    {
        get { return m_vignette; }
    }

    public AudioClip frenchClip
    {
        get { return m_frenchAudioClip; }
    }

    public AudioClip engClip
    {
        get { return m_engAudioClip; }
    }

    public Loc subTitle
    {
        get
        {
            // The subtitle is exposed only once unlocked; locked or undefined gives null.
            return m_vignette != null && m_appearance == APP.UNLOCKED ? m_vignette.desc : null;
        }
    }

    public APP appearance
    {
        get { return m_appearance; }
        set
        {
            // Setting the current value again does nothing, so the sprite is reassigned only on a
            // real change.
            if (m_appearance != value)
            {
                m_appearance = value;
                OnAppearanceChanged();
            }
        }
    }

    private void OnAppearanceChanged()
    {
        if (m_uiSprite != null)
        {
            m_uiSprite.atlas = m_atlas;
            // Any state other than LOCKED, UNDEFINED included, shows the vignette's own sprite.
            m_uiSprite.spriteName = m_appearance == APP.LOCKED ? "VignetteLocked" : (m_vignette != null ? m_vignette.sprite : null);
        }
    }

    public void UpdateLocalizations()
    {
        if (m_vignette != null)
        {
            m_vignette.desc.Update();
        }
    }
}
