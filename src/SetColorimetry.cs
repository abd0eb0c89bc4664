/*
 * Sets the scene's ambient light to a fixed puzzle color, either at Start when alwaysActivated is
 * set or when a collider whose attached rigidbody is tagged as the player enters this object's
 * trigger. On destroy, the ambient color saved on the first override is put back.
 * OverrideRenderSettings also checks the game mode's current state to choose the final ambient
 * color.
 */
using UnityEngine;
using Galnovo;

public class SetColorimetry : MonoBehaviour {
	public bool overrideAmbient, overrideFog, overrideLut;
	public Color ambientColorLight;
	
	public FogMode fogMode;
	public Color fogColor;
	public float fogStart;
	public float fogEnd;
	public Texture2D lutTexture;
	public Texture2D lutMobile;
	/// <summary>
	/// Channels are 0–255 values scaled to 0–1: 90/255 ≈ 0.35 for red and green, and 50/255 ≈ 0.2
	/// for blue.
	/// </summary>
	private Color puzzleAmbientColor = new Color(90f/255f,90f/255f,50f/255f,1f);
	private Color lastAmbientColor;
	private bool ambientSaved;
	private Color lastFogColor;
	private FogMode lastFogMode;
	private float lastFogStart, lastFogEnd;
	private Texture2D lastLut;
	public bool alwaysActivated;
	
	// Use this for initialization

	void Start () {
		if(alwaysActivated)
			OverrideRenderSettings();
	}
		
	void OnDestroy()
	{
		RestoreRenderSettings();
	}
		
	void OnTriggerEnter(Collider other)
	{
		if(other.attachedRigidbody.tag == Tags.player)
			OverrideRenderSettings();
	}
	
	void OverrideRenderSettings()
	{
		if(overrideAmbient)
		{
			// Saving only once keeps the scene's own color, so a second trigger entry does not
			// overwrite it with the puzzle color.
			if(!ambientSaved)
			{
				lastAmbientColor = RenderSettings.ambientLight;
				ambientSaved = true;
			}
			RenderSettings.ambientLight = puzzleAmbientColor;
		}
		
		if(overrideFog)
		{
			lastFogStart = RenderSettings.fogStartDistance;
			lastFogEnd = RenderSettings.fogEndDistance;
			lastFogColor = RenderSettings.fogColor;
			lastFogMode = RenderSettings.fogMode;
		}
		
		if(overrideLut)
		{
		}
		GameManager gm = GameManager.Instance;
		ABC_GameMode gameMode = gm.GameMode as ABC_GameMode;
		GameState currentState = gameMode.CurrentState; 
		// A puzzle state applies the puzzle color even with overrideAmbient off; then nothing is
		// saved and restore leaves the color as it is.
		if(currentState is PuzzleState)
		{
			RenderSettings.ambientLight = puzzleAmbientColor;
		}
		else if(overrideAmbient)
		{
			RenderSettings.ambientLight = lastAmbientColor;
		}
	}
	
	
	void RestoreRenderSettings()
	{
		if(overrideAmbient && ambientSaved)
			RenderSettings.ambientLight = lastAmbientColor;
		
		if(overrideFog)
		{
		}
	}
}
