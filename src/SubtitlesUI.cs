/*
 * Subtitle page that shows a line of dialogue, with the speaker's name when Adventure Creator's
 * Dialog reports one, and hides itself by leaving the UI menu stack.
 */
using UnityEngine;
using Galnovo;
using Galnovo.UI;
using AC;

public class SubtitlesUI : Page {

	public	UILabel	authorLabel;
	public	UILabel	subtitlesLabel;
	
	private	Dialog	mDialog;
	private	uint	menuIndex { get { return UIGameDesc.Menu.SUBTITLES.Val(); } }

	protected override void OnEnable()
	{
		base.OnEnable();
		// The Dialog component is looked up on the tagged game engine object each time the page is
		// enabled.
		GameObject gameEngineGO = GameObject.FindGameObjectWithTag(Tags.gameEngine);
		if(gameEngineGO != null)
		{
			mDialog = gameEngineGO.GetComponent<Dialog>();
		}
		else
		{
			Log.Warning("Could not find Adventure Creator Game engine");
		}
	}
	
	public void ShowSubtitle(string message)
	{
		if(!UIManager.IsMenuShown(menuIndex))
		{
			UIManager.ShowMenu(menuIndex, true);
		}
		subtitlesLabel.text = message;
		// The author label stays hidden when there is no Dialog or the speaker name is empty.
		bool showAuthorLabel = false;
		if(mDialog != null)
		{
			string text = mDialog.GetSpeaker();
			showAuthorLabel = !string.IsNullOrEmpty(text);
			authorLabel.text = text;
		}
		NGUITools.SetActive(subtitlesLabel.gameObject, true);
		NGUITools.SetActive(authorLabel.gameObject, showAuthorLabel);
	}
	
	public void HideSubtitle()
	{
		NGUITools.SetActive(authorLabel.gameObject, false);
		NGUITools.SetActive(subtitlesLabel.gameObject, false);
		UIManager.RemoveMenuFromStates(menuIndex);
		UIManager.ShowMenu(menuIndex, false);
	}
}
