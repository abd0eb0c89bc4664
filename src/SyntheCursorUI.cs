/*
 * Custom pointer sprite, created by SyntheUI, that sets Adventure Creator's cursorIsOff while it
 * is shown. Awake caches the UI root, cameras, panel and texture, then starts hidden. Each frame,
 * Update reads the pointer position from AC's PlayerInput, converts it to UI canvas coordinates
 * and moves the texture there. It also advances the fade begun in OnEnable.
 */
using UnityEngine;
using AC;

public class SyntheCursorUI : MonoBehaviour
{
	//---------------------------------------------------------------------------
	// Members
	
	private	UIRoot				m_uiRoot		= null;
	private	UICamera			m_uiCam			= null;
	private	Camera				m_unityCam		= null;
	
	private	UIPanel				m_uiPanel		= null;
	private	UITexture			m_uiTexture		= null;
	
	private Vector2				m_canvasSize	= Vector2.zero;
	private BaseFade			m_alphaFade		= new BaseFade(BaseFade.MODE.DEFAULT);
	
	//---------------------------------------------------------------------------
	
	public static SyntheCursorUI CreateInstance(string prefabName)
	{
		// Null or empty prefab names return null; a prefab without this component also yields
		// null.
		if(!string.IsNullOrEmpty(prefabName))
		{
			GameObject gameObject = GameObjectInstance.Instantiate(prefabName);
			SyntheCursorUI tooltip = (gameObject != null) ? gameObject.GetComponent<SyntheCursorUI>() : null;
			return tooltip;
		}
		return null;
	}
	
	//---------------------------------------------------------------------------
	
	public UIRoot			Root			{ get { return m_uiRoot; } }
	public UICamera			Cam				{ get { return m_uiCam; } }
	public Camera			UnityCam		{ get { return m_unityCam; } }
	
	public UIPanel			panel			{ get { return m_uiPanel; } }

	public	BaseFade		alphaFade		{ get { return m_alphaFade; } }
	
	public float alpha 
	{ 
		get { return m_alphaFade.output; }
		set 
		{
			// Only the texture's alpha is written; the getter still returns the fade output.
			if(m_uiTexture != null)
			{
				Color color = m_uiTexture.color;
				m_uiTexture.color = new Color(color.r, color.g, color.b, value);
			}
		}
	}
	
	//...............................................................................
	
	private void UpdateDependencies()
	{
		// retrieve UI objects
		m_uiRoot		= WidgetUtility.GetUIRoot(this.gameObject);
		m_uiCam			= (m_uiRoot != null) ? m_uiRoot.gameObject.GetComponentInChildren<UICamera>() : null;
		m_unityCam		= (m_uiCam != null) ? m_uiCam.gameObject.GetComponent<Camera>() : null;

		// calculate canvas size
		m_canvasSize	= Vector2.zero;
		if(m_uiRoot != null && m_unityCam != null)
		{
			m_canvasSize.y	= (m_unityCam.orthographic) ? m_uiRoot.maximumHeight 
									: (m_unityCam.farClipPlane*Mathf.Tan(m_unityCam.fieldOfView));
			m_canvasSize.x	= (m_canvasSize.y*m_unityCam.aspect);
		}

		// retrieve UI children
		m_uiPanel		= WidgetUtility.GetWidget<UIPanel>(this.gameObject);
		// Unlike the tooltip, the panel and texture are both searched on this object itself.
		m_uiTexture		= WidgetUtility.GetWidget<UITexture>(this.gameObject);
	}

	//...............................................................................
	
	public static Vector3 GetScrPixelCoordinates(Vector3 scrPos, UIRoot uiRoot, Camera srcCam, Camera dstCam) 
	{
		if(uiRoot == null)
		{
			return Vector3.zero;
		}
		Vector3 pixelPos;
		
		// With keyboard or controller input, the position is measured from the screen centre and
		// scaled by the root's pixelSizeAdjustment: on a 1920x1080 screen, (1200, 300) becomes
		// (240, -240) before scaling. Other input methods go through the cameras.
		if(AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
		{
			float width = ((float)Screen.width)/2;
			float height = ((float)Screen.height)/2;
			
			float rapportX = (scrPos.x - width);
			float rapportY = (scrPos.y - height);
			
			pixelPos = new Vector3(rapportX, rapportY, 0) * uiRoot.pixelSizeAdjustment;
		}
		else
		{
			// The camera checks apply only to this branch; the keyboard path needs no cameras.
			if(srcCam == null) 
			{
				return Vector3.zero;
			}
			if(dstCam == null)
			{
				return Vector3.zero;
			}
			// Example with a 1920x1080 full-screen destination and activeHeight 1080: viewport
			// (0.25, 0.75) maps to (480, 810), minus the centre gives (-480, 270), and both scale
			// factors come out as 1.
			Vector3 viewportPos	= srcCam.ScreenToViewportPoint(scrPos);
			pixelPos = dstCam.ViewportToScreenPoint(viewportPos);
			// offset by the target camera viewport center pos
			pixelPos.x	-= dstCam.pixelRect.center.x;
			pixelPos.y	-= dstCam.pixelRect.center.y;
			// inverse uv transformation. Keep ratio in x,y relative to the NGUI canvas height
			if(dstCam.pixelWidth != 0)
			{
				pixelPos.x	*= uiRoot.activeHeight*dstCam.aspect/dstCam.pixelWidth;
			}
			if(dstCam.pixelHeight != 0)
			{
				pixelPos.y	*= uiRoot.activeHeight/dstCam.pixelHeight;
			}
		}
		return pixelPos;
	}
	
	public Vector3 GetScrPixelCoordinates(Vector3 scrPos, Camera srcCam) 
	{
		return GetScrPixelCoordinates(scrPos, m_uiRoot, srcCam, m_unityCam);
	}

	private void UpdateScrPos() 
	{
		if(m_uiPanel == null)
		{
			return;
		}

		// The pointer position is read from AC's PlayerInput on each call.
		Vector3 screenPosition = PlayerInput.instance.GetMousePosition();

		Vector3 uiScreenPosition = GetScrPixelCoordinates(screenPosition, UnityEngine.Camera.main);

		m_uiTexture.transform.localPosition = uiScreenPosition;
	}

	//...............................................................................

	void Awake() 
	{
		UpdateDependencies();
		
		// Starts hidden, which also sets AC's cursorIsOff to false.
		Show(false);
	}
	
	void OnDestroy()
	{
	}

	void OnEnable() 
	{
		UpdateScrPos();
		
		if(m_alphaFade.Begin(FADE.IN, 0.5f))
		{
			alpha = 1 - m_alphaFade.output;
		}

	}
	
	void OnDisable() 
	{
		if(m_alphaFade.pending) 
		{
			m_alphaFade.End();
		}
	}

	public void Show(bool show)
	{
		this.gameObject.SetActive(show);

		// AC's cursorIsOff is set to true exactly while this cursor is shown.
		AC.StateHandler.instance.cursorIsOff = show;
	}

	public bool IsShown()
	{
		return this.gameObject.activeSelf;
	}

	void Update()
	{
		UpdateScrPos();
		
		if(m_alphaFade.pending)
		{
			m_alphaFade.Update();
			alpha = 1 - m_alphaFade.output;
		}
	}

	public void UpdateCursor(int width, int height, Color color)
	{
		if(m_uiTexture)
		{
			m_uiTexture.width = width;
			m_uiTexture.height = height;
			Color current = m_uiTexture.color;
			// Keeps the current alpha so a resize or recolour does not undo the fade.
			m_uiTexture.color = new Color(color.r, color.g, color.b, current.a);
		}
	}
}
