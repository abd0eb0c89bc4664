/*
 * Renders a screen-space fog effect for the camera this component is attached to. Each frame,
 * OnRenderImage first moves a hidden copy of the main camera to the main camera's pose. It then
 * has that copy render the scene with a replacement depth shader into rTex. Finally it blits the
 * source image through the fog material, which receives rTex, the frustum corner rays, the camera
 * position and the fog settings. Init runs from Start and must run first, because it creates the
 * materials, loads rTex and sets up cam and copyCam.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Fog/GlobalFogCustom")]

public class GlobalFogCustom : MonoBehaviour
{
	public FogMode fogMode;
	public Shader fogShader;
	private Material fogMaterial;
	public Shader drawDepthShader;
	private Material depthMaterial;

	private Camera cam;
	private Camera copyCam;

	private GameObject copyCamObj;

	public RenderTexture rTex;
	/// <summary>
	/// These are only defaults; DrawFog overwrites all four from the attached camera every frame
	/// before it builds the corner rays.
	/// </summary>
	private float CAMERA_NEAR = 0.5f;
	private float CAMERA_FAR = 50.0f;
	private float CAMERA_FOV = 60.0f;
	private float CAMERA_ASPECT_RATIO = 1.333333f;
	public float startDistance = 28;
	
	public float globalDensity = 0.06F;
	public float heightScale = 2.42f;
	public float height = 1.64F;
	public Color globalFogColor = Color.grey;

	/// <summary>
	/// Each value is cast to int and used as the fog material's pass index, so the order here must
	/// match the pass order of the fog shader.
	/// </summary>
	public enum FogMode
	{
		AbsoluteYAndDistance	= 0,
		AbsoluteY				= 1,
		Distance				= 2,
		RelativeYAndDistance	= 3,
		DisplayCameraDepthTexture = 4,
		DisplayCustomDepthTexture = 5,
		AbsoluteYAndDistanceCustom = 6,
	}
	
	public bool bEnableFog = true;
	
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// The copy camera is synced and rTex is redrawn before the fog blit, because the fog pass
		// samples rTex as _CustomDepthTexture in the same frame.
		updateCopyCamPosition();
		DrawCustomDepthBuffer();
		DrawFog(source, destination);
	}

	void Start() {
		Init();
	}

	void Init()
	{
		//set variables
		if (fogShader == null) {
			fogShader = Shader.Find("Hidden/GlobalFogCustom");
		}
		if( fogShader != null && fogMaterial == null) {
			fogMaterial = new Material(fogShader);
		}
		if (drawDepthShader == null) {
			drawDepthShader = Shader.Find("CustomDepthWriting");
		}
		if( drawDepthShader != null && depthMaterial == null) {
			depthMaterial = new Material(drawDepthShader);
		}
		rTex = LoadFreezeChecker.ResourcesLoad ("testTextBlur", typeof(RenderTexture)) as RenderTexture;
		
		cam = Camera.main;
		copyMainCam ();
	}

	void DrawFog(RenderTexture source, RenderTexture destination)
	{
		//if the fog is not enabled just draw the source texture into the render target
		if (!bEnableFog)
		{
			Graphics.Blit(source, destination);
			return;
		}
		
		//if the material hasn't been created yet; then create the material with the fogShader available (check for NPE)
		if(fogMaterial == null)
		{
			fogMaterial = new Material(fogShader);
		}
		
		//camera frustum corners for ray calculations
		CAMERA_NEAR = GetComponent<Camera>().nearClipPlane;
		CAMERA_FAR = GetComponent<Camera>().farClipPlane;
		CAMERA_FOV = GetComponent<Camera>().fieldOfView;
		CAMERA_ASPECT_RATIO = GetComponent<Camera>().aspect;
		
		Matrix4x4 frustumCorners = Matrix4x4.identity;
		
		float fovWHalf = CAMERA_FOV * 0.5f;
		// The rays are built from the camera this component is attached to, while the depth copy
		// follows Camera.main instead.
		Vector3 toRight = GetComponent<Camera>().transform.right * CAMERA_NEAR * Mathf.Tan (fovWHalf * Mathf.Deg2Rad) * CAMERA_ASPECT_RATIO;
		Vector3 toTop = GetComponent<Camera>().transform.up * CAMERA_NEAR * Mathf.Tan (fovWHalf * Mathf.Deg2Rad);
		
		Vector3 topLeft = (GetComponent<Camera>().transform.forward * CAMERA_NEAR - toRight + toTop);
		// This is the length of the top-left corner ray stretched from the near plane out to the
		// far plane. With near 0.5, far 50, FOV 60 and aspect 1.333, the near-plane corner is
		// about 0.694 long, which gives a scale near 69.4. Every corner is normalized and then
		// scaled to this length.
		float CAMERA_SCALE = topLeft.magnitude * CAMERA_FAR/CAMERA_NEAR;
		topLeft.Normalize();
		topLeft *= CAMERA_SCALE;
		
		Vector3 topRight = (GetComponent<Camera>().transform.forward * CAMERA_NEAR + toRight + toTop);
		topRight.Normalize();
		topRight *= CAMERA_SCALE;
		
		Vector3 bottomRight = (GetComponent<Camera>().transform.forward * CAMERA_NEAR + toRight - toTop);
		bottomRight.Normalize();
		bottomRight *= CAMERA_SCALE;
		
		Vector3 bottomLeft = (GetComponent<Camera>().transform.forward * CAMERA_NEAR - toRight - toTop);
		bottomLeft.Normalize();
		bottomLeft *= CAMERA_SCALE;
		
		frustumCorners.SetRow (0, topLeft);
		frustumCorners.SetRow (1, topRight);
		frustumCorners.SetRow (2, bottomLeft);
		frustumCorners.SetRow (3, bottomRight);
		
		//apply all the inputted values; all these are available in the inspector and can be tweaked in realtime
		fogMaterial.SetMatrix ("_FrustumCornersWS", frustumCorners);
		fogMaterial.SetVector ("_CameraWS", GetComponent<Camera>().transform.position);
		
		// Packs the reciprocal of the start distance and the distance left beyond it up to the far
		// corner; startDistance 28 with a scale of 69.4 gives (0.0357, 41.4).
		fogMaterial.SetVector ("_StartDistance", new Vector4 (1.0f / startDistance, CAMERA_SCALE - startDistance));
		fogMaterial.SetVector ("_Y", new Vector4 (height, 1.0f / heightScale));
		// The density is scaled down a hundredfold, so the inspector value 0.06 reaches the shader
		// as 0.0006.
		fogMaterial.SetFloat ("_GlobalDensity", globalDensity * 0.01f);
		fogMaterial.SetColor ("_FogColor", globalFogColor);
		fogMaterial.SetTexture ("_CustomDepthTexture", rTex);
		
		//depending on the mode selected; use the fogMaterial to blit the source texture onto the destination render
		//texture; taking into account the different attribute needed by each pass
		CustomGraphicsBlit(source, destination, fogMaterial, (int)fogMode);
	}

	void DrawCustomDepthBuffer()
	{
		rTex.DiscardContents ();
		copyCam.targetTexture = rTex;
		// Each object is drawn with the replacement shader's subshader that matches its RenderType
		// tag; the copy camera is disabled in copyMainCam, so it renders only on this explicit
		// call.
		copyCam.RenderWithShader (drawDepthShader, "RenderType");
	}

	//Custom version of graphics blit

	private static void CustomGraphicsBlit( RenderTexture source, RenderTexture dest, Material fxMaterial, int passNr ) {
		Graphics.Blit( source, dest, fxMaterial, passNr );
	}

	public void copyMainCam() {

		// Reuses a scene object with this name if one exists, so repeated Init calls don't stack
		// up extra cameras.
		copyCamObj = GameObject.Find("Main Camera Copy");
		if( copyCamObj == null)
		{
			copyCamObj = new GameObject("Main Camera Copy", typeof(Camera));
		}
		copyCam = copyCamObj.GetComponent<Camera>();
		copyCam.CopyFrom(cam);
		Transform transform_cam = cam.transform;
		copyCam.transform.position = transform_cam.position;
		copyCam.transform.rotation = transform_cam.rotation;
		// Clearing to transparent black leaves screen areas with no geometry at zero in rTex.
		copyCam.backgroundColor = new Color ( 0 ,0 ,0 ,0 );
		copyCam.depthTextureMode = DepthTextureMode.Depth;
		copyCam.clearFlags = CameraClearFlags.SolidColor;
		copyCam.enabled = false;
	}

	public void updateCopyCamPosition() {
		Transform trans_cam = cam.transform;
		copyCam.transform.position = trans_cam.position;
		copyCam.transform.rotation = trans_cam.rotation;
	}

}
