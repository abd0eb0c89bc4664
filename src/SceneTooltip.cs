/*
 * Floating text tooltip that follows a world-space anchor on the NGUI layer, plus a small helper
 * for spawning objects from Resources. CreateInstance spawns the tooltip prefab and sets its
 * anchor. Awake registers the instance and caches the UI root, cameras and widgets, which every
 * later step reads. Each frame, Update projects the anchor through the main camera into the UI
 * camera's space, moves the panel there, and advances the fade started in OnEnable, writing the
 * result into the label and sprite alpha.
 */
using UnityEngine;
using AC;

public static class GameObjectInstance
{
	public static bool IsPrefab(Object obj)
	{
		if(obj != null)
		{
		}

		return false;
	}

	public static bool IsPrefabInstance(Object obj)
	{
		if(obj != null)
		{
		}
		
		return false;
	}

	public static void DisconnectPrefabInstance(Object obj)
	{
	}

	public static GameObject Instantiate(string resName)
	{
		// Empty or null names return null without touching Resources.
		if(string.IsNullOrEmpty(resName))
		{
			return null;
		}

		Object prefabResource = LoadFreezeChecker.ResourcesLoad(resName);

		GameObject gameObject = (prefabResource != null) ? Object.Instantiate(prefabResource) as GameObject : null;

		if(gameObject != null)
		{
			DisconnectPrefabInstance(gameObject);
		}

		return gameObject;
	}

	public static T Instantiate<T>(T obj) where T : Object
	{
		// A null source gives null instead of calling Object.Instantiate.
		T T_ref = (obj != null) ? (T)Object.Instantiate(obj) : (T)null;
		if(T_ref != null)
		{
			DisconnectPrefabInstance(T_ref);
		}
		return T_ref;
	}
}

public class SceneTooltip : MonoBehaviour
{
	//---------------------------------------------------------------------------
	// Instances

	private static LocalInstances<SceneTooltip> m_instances = new LocalInstances<SceneTooltip>();

	//---------------------------------------------------------------------------
	// Members
	
	private		UIRoot				m_uiRoot		= null;
	private		UICamera			m_uiCam			= null;
	private		Camera				m_unityCam		= null;
	
	private		UIPanel				m_uiPanel		= null;
	private		UILabel				m_uiLabel		= null;
	private		UISprite			m_uiSprite		= null;
	private		GameObject			m_anchor		= null;
	
	private		Vector2				m_canvasSize	= Vector2.zero;
	private		BaseFade			m_alphaFade		= new BaseFade(BaseFade.MODE.DEFAULT);
	
	//---------------------------------------------------------------------------
	
	public static SceneTooltip CreateInstance(GameObject anchor)
	{
		// Nothing is instantiated without an anchor; if the spawned prefab lacks a SceneTooltip,
		// null is returned and the spawned object is left in the scene.
		if(anchor != null)
		{
			GameObject gameObject = GameObjectInstance.Instantiate("UI_Synthe_elt");
			SceneTooltip tooltip = (gameObject != null) ? gameObject.GetComponent<SceneTooltip>() : null;
			if(tooltip != null)
			{
				tooltip.anchor = anchor;
			}
			return tooltip;
		}
		return null;
	}
	
	//---------------------------------------------------------------------------
	
	public UIRoot			Root			{ get { return m_uiRoot; } }
	public UICamera			Cam				{ get { return m_uiCam; } }
	public Camera			UnityCam		{ get { return m_unityCam; } }
	
	public UIPanel			panel			{ get { return m_uiPanel; } }
	public UILabel			label			{ get { return m_uiLabel; } }
	
	public GameObject		anchor			{ get { return m_anchor; } set { m_anchor = value; } }
	
	public string			text			{ get { return (m_uiLabel != null) ? m_uiLabel.text : string.Empty; }
		set { if(m_uiLabel != null) { m_uiLabel.text = value;  } } }

	public	BaseFade		alphaFade		{ get { return m_alphaFade; } }
	
	//...............................................................................
	
	public float alpha 
	{ 
		// Reading returns the fade output, not the alpha last written by the setter.
		get { return m_alphaFade.output; }
		set 
		{
			if(m_uiLabel != null)
			{
				// Only the alpha channel changes; the label's gradient colours and the sprite's
				// colour keep their RGB.
				Color gradientTop = m_uiLabel.gradientTop;
				Color gradientBottom = m_uiLabel.gradientBottom;
				m_uiLabel.gradientTop = new Color(gradientTop.r, gradientTop.g, gradientTop.b, value);
				m_uiLabel.gradientBottom = new Color(gradientBottom.r, gradientBottom.g, gradientBottom.b, value);
			}
			if(m_uiSprite != null)
			{
				Color color = m_uiSprite.color;
				m_uiSprite.color = new Color(color.r, color.g, color.b, value);
			}
		}
	}
	
	//...............................................................................

	private void UpdateDependencies()
	{
		// retrieve UI objects
		m_uiRoot		= WidgetUtility.GetUIRoot(this.gameObject);
		// The UI camera is searched below the root and the Unity camera sits on the same object,
		// so a missing root leaves all three null.
		m_uiCam			= (m_uiRoot != null) ? m_uiRoot.gameObject.GetComponentInChildren<UICamera>() : null;
		m_unityCam		= (m_uiCam != null) ? m_uiCam.gameObject.GetComponent<Camera>() : null;
		
		// calculate canvas size
		if(m_uiRoot != null && m_unityCam != null)
		{
			m_canvasSize.y	= (m_unityCam.orthographic) ? m_uiRoot.maximumHeight 
				: (m_unityCam.farClipPlane*Mathf.Tan(m_unityCam.fieldOfView));
			m_canvasSize.x	= (m_canvasSize.y*m_unityCam.aspect);
		}
		else
		{
			m_canvasSize	= Vector2.zero;
		}
		
		// retrieve UI children
		m_uiPanel		= WidgetUtility.GetWidget<UIPanel>(m_uiCam != null ? m_uiCam.gameObject : null);
		// The label is looked up under the UI camera object and the sprite under the panel, so a
		// missing panel also leaves the sprite null.
		m_uiLabel		= WidgetUtility.GetWidget<UILabel>(m_uiCam != null ? m_uiCam.gameObject : null);
		m_uiSprite		= WidgetUtility.GetWidget<UISprite>(m_uiPanel != null ? m_uiPanel.gameObject : null);
	}
	
	/// <summary>
	/// Checks only the root and both cameras; the panel, label and sprite may still be null when
	/// this returns true.
	/// </summary>
	public bool AreDependenciesValid()
	{
		if(m_uiRoot == null)
		{
			return false;
		}
		if(m_uiCam == null)
		{
			return false;
		}
		if(m_unityCam == null)
		{
			return false;
		}
		return true;
	}
	
	//...............................................................................
	
	public static Vector3 GetScrPixelCoordinates(Vector3 worldPos, UIRoot uiRoot, Camera srcCam, Camera dstCam) 
	{
		if(uiRoot == null)
		{
			return Vector3.zero;
		}
		if(srcCam == null) 
		{
			return Vector3.zero;
		}
		if(dstCam == null)
		{
			return Vector3.zero;
		}
		
		// Projects through the source camera to viewport space, then into the destination camera's
		// pixels. Example with a 1920x1080 full-screen destination and activeHeight 720: viewport
		// (0.75, 0.5) gives pixels (1440, 540), minus the centre (960, 540) gives (480, 0), and
		// scaling x by 720*1.778/1920 gives about 320 canvas units.
		Vector3 viewportPos	= srcCam.WorldToViewportPoint(worldPos);
		Vector3 pixelPos	= dstCam.ViewportToScreenPoint(viewportPos);
		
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
		
		return pixelPos;
	}
	
	public Vector3 GetScrPixelCoordinates(Vector3 worldPos, Camera srcCam) 
	{
		return GetScrPixelCoordinates(worldPos, m_uiRoot, srcCam, m_unityCam);
	}
	
	//...............................................................................
	
	private void UpdateScrPos() 
	{
		// Any missing label, panel or anchor leaves the panel where it was.
		if(m_uiLabel == null)
		{
			return;
		}
		
		if(m_uiPanel == null)
		{
			return;
		}
		
		if(m_anchor == null)
		{
			return;
		}
		
		Vector3 uiScreenPosition = GetScrPixelCoordinates(m_anchor.transform.position, UnityEngine.Camera.main);
		
		// only relevant if these widgets are children of the camera
		m_uiPanel.transform.localPosition = uiScreenPosition;
	}
	
	//...............................................................................
	
	void Awake() 
	{
		// Registration here is undone in OnDestroy, keeping the static instance list in step with
		// live tooltips.
		m_instances.RegisterInstance(this);
		
		UpdateDependencies();
	}
	
	void OnDestroy()
	{
		m_instances.UnregisterInstance(this);
	}
	
	void OnEnable() 
	{
		UpdateScrPos();
		
		// animate alpha fade in
		if(m_uiLabel != null && m_alphaFade.Begin(FADE.IN, 0.5f))
		{
			alpha = 1 - m_alphaFade.output;
		}
	}
	
	void OnDisable() 
	{
		// A fade still pending when the tooltip is disabled is ended here.
		if(m_alphaFade.pending) 
		{
			m_alphaFade.End();
		}
	}
	
	public void Show(bool show)
	{
		this.gameObject.SetActive(show);
		
		// move GUI text target location to execute contiguous motion since previous reference frame
		UpdateScrPos();
	}
	
	void Update() 
	{
		// update pos
		UpdateScrPos();
		
		// update alpha
		if(m_uiLabel != null && m_alphaFade.pending)
		{
			m_alphaFade.Update();
			alpha = 1 - m_alphaFade.output;
		}
	}
}
