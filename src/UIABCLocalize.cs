/*
 * Fills a label's text, an input's default text or a sprite's name with a translation looked up by
 * key. Start marks the component as started and localises once, and later OnEnable calls localise
 * again, so re-enabled widgets pick up the current language. OnLocalize settles the key and
 * fetches the translation, then assigns it through the value setter, which picks the widget
 * property that receives it.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a widget will initialize its value based on the value of the specified language key.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class   UIABCLocalize : MonoBehaviour
{
    public string key;
    
    /// <summary>
    /// Stays false until Start runs, so OnEnable, which runs before Start on first activation, does
    /// not localise before Start does.
    /// </summary>
    bool mStarted = false;

    /// <summary>
    /// Set the final value.
    /// </summary>

    public string value
    { 
        set
        {
            // An empty translation, or one equal to the key ignoring case, leaves the widget
            // unchanged.
            if(!string.IsNullOrEmpty(value) && value.ToLower() != key.ToLower())
            {
                UIWidget wid = GetComponent<UIWidget>();
            
                UILabel lbl = wid as UILabel;
                UISprite sp = wid as UISprite;

                if (lbl != null)
                {
                    // If this is a label used by input, we should update its default value instead
                    UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

                    if (input != null && input.label == lbl)
                    {
                        input.defaultText = value;
                    }
                    else
                    {
                        lbl.text = value;
                    }
                }
                else if (sp != null)
                {		
                    // This is a sprite -- probably a checkmark or something
                    sp.spriteName = value;
                    // Resizes the sprite to the native pixel size of the newly set sprite.
                    sp.MakePixelPerfect();
                }
            }
        }
    }

    void OnEnable () 
    { 
        if (mStarted) OnLocalize(); 
    }

    void Start ()
    { 
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize() 
    {
        // If no key has been set, use the initial value
        if (string.IsNullOrEmpty(key)) 
        {
            UILabel lbl = GetComponent<UILabel>();

            // The label text becomes the key, so later calls reuse it even after the text has been
            // replaced by the translation.
            if (lbl != null) 
                key = lbl.text;
        }
        
        // If we still don't have a translation key, there' snothing left to do.
        if (!string.IsNullOrEmpty(key)) 
        {
            this.value= LocalizationManager.GetTranslationByKey(key);
        }
    }
}
