/*
 * Drives the in-game pause button and the ReplayKit record toggle. Each frame, Update polls the
 * menu, Escape and Start inputs to request a pause and refreshes the record button. The visible
 * record sprite doubles as the recording state that OnButton_ReplayKit reads. Pausing always goes
 * through the static CanPause gate, which other popups also call, and PauseGame then freezes the
 * cutscene and audio before pushing the pause menu.
 */
using UnityEngine;
using Galnovo;
using UnityEngine.iOS;

public class PauseLauncher : GameUI
{
	public GameObject m_ReplayKitButton;
	public GameObject m_ReplayKitRecordSprite;
	public GameObject m_ReplayKitStopSprite;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateReplayKitButton ();
	}

	public void UpdateReplayKitButton()
	{
		// The button shows only when the device can record and the option enables it; exactly one
		// of the record and stop sprites is active, matching ReplayKit.isRecording.
		m_ReplayKitButton.SetActive (ReplayKit.CanRecord () && ABCOptions.Get ().abcOptions.enableReplayKit);
		m_ReplayKitRecordSprite.SetActive (!ReplayKit.isRecording);
		m_ReplayKitStopSprite.SetActive (ReplayKit.isRecording);
	}

	public void OnButton_ReplayKit()
	{
		// An active record sprite means no recording is running; the previous clip is discarded
		// before a new one starts.
		if (m_ReplayKitRecordSprite.activeSelf) {
			Debug.Log("[ReplayKit] StartRecord");
			ABCEntryPoint.ResetDisplayReplayKitVideo();
			ReplayKit.Discard();
			ReplayKit.StartRecording(false);

			UpdateReplayKitButton ();
		} else
		{
			Debug.Log("[ReplayKit] StopRecord");
			ReplayKit.StopRecording (false);

			UpdateReplayKitButton ();
			if (CanPause ()) {
				PauseGame ();
			}

			ABCEntryPoint.DisplayReplayKitVideo();
		}
	}

	public void OnButton_Pause()
	{
		if (CanPause ()) {
			PauseGame ();
		}
	}
	
	private void PauseGame()
	{
		ABC_Cinematic_GameMode cinematicgamemode = Galnovo.Singleton<GameManager>.Instance.GameMode as ABC_Cinematic_GameMode;
		if (cinematicgamemode)
			cinematicgamemode.PauseCutScene (true);
		AudioSourceManager.Pause (AudioSourceCategory.Voice, true);
		AudioSourceManager.Pause (AudioSourceCategory.Music, true);
		AudioSourceManager.Pause (AudioSourceCategory.SFX, true);
		PushUI (UIGameDesc.Menu.PAUSE, false);
	}

	public static bool CanPause()
	{
		// Pausing is refused while a screen fade is pending or the last fade was FADE.OUT, while
		// the main camera is missing or fading, or while its Alpha is exactly 1.
		return (((MonoBehaviourSingleton<Fade>.instance == null) || ((MonoBehaviourSingleton<Fade>.instance != null) && !Fade.pending && (Fade.previous != FADE.OUT)))) &&
			(AC.KickStarter.mainCamera && !AC.KickStarter.mainCamera.isFading()) &&
				(AC.KickStarter.mainCamera.Alpha != 1.0f);
	}
	
	void Update()
	{
		if (Input.GetButtonDown("Menu") || Input.GetKeyDown(KeyCode.Escape) || InputMatching.GetButtonDown(InputMatching.InputKey.ButtonStart))
		{
            if (Galnovo.Singleton<GameManager>.Instance.GameMode.CurrentState is SyntheState)
            {
                SyntheUI syntheUI = Galnovo.Singleton<UIManager>.Instance.GetMenu<GameUI>(UIGameDesc.Menu.SYNTHE.Val()) as SyntheUI;
                syntheUI.ShowCursor(false);
            }
            OnButton_Pause();
		}

		UpdateReplayKitButton ();
	}
}
