/*
 * Scene title card that shows a localized date and description over a background texture chosen by
 * place. A tween plays it when the menu is enabled, and the menu is removed from the stack once
 * the animation finishes.
 */
using System;
using UnityEngine;
using Galnovo;
using System.Collections;
using AC;
using System.Collections.Generic;

public class SceneTitle : GameUI, UITexturePatternKeys
{
    public UILabel								DateLabel;
    public UILabel								DescLabel;
	public UITexturePattern						TexturePattern;
    public enum Title  {
        Andover = 0,
        Bexhill,
        Churston,
		London,
    };
	public UIPlayTween animationTween;

    /// <summary>
    /// Names come in declaration order, so each key's index matches the (int)title passed to
    /// ChangeTexture.
    /// </summary>
    public string[]	Keys {
        get {
            List<string> keys = new List<string>();
            keys.AddRange(Enum.GetNames(typeof(Title)));
            return keys.ToArray();
        }
    }

    public void	SetInformations(string date, string desc, Title title) {
		// Makes the next Play in OnEnable restart from the beginning; OnEnable clears the flag
		// again afterwards.
		animationTween.resetOnPlay = true;
        if (DateLabel) {
            DateLabel.text = LocalizationManager.GetTranslationByKey(date);
        }
		if (DescLabel) {
            DescLabel.text = LocalizationManager.GetTranslationByKey(desc);
        }
		if (TexturePattern) {
            TexturePattern.ChangeTexture((int)title);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
		animationTween.Play(true);
		animationTween.enabled = true;
		animationTween.resetOnPlay = false;
    }

    protected override void OnDisable() {
        base.OnDisable();
		animationTween.enabled = false;
    }

    IEnumerator Hide() {
        yield return new WaitForSeconds(4f);
        Pop(false);
    }

	public void OnAnimFinished() {
		// The menu is dropped from UIManager's states before being hidden.
		uint index = UIGameDesc.Menu.SCENE_TITLE.Val();
		UIManager.Instance.RemoveMenuFromStates(index);
		UIManager.Instance.ShowMenu(index, false);
	}
}
