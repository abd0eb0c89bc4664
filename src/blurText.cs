using UnityEngine;

[AddComponentMenu("Image Effects/GUI/BlurText")]
public class blurText : MonoBehaviour {

	public int iterations = 3;
	[Range(0.5f, 1f)] 
	public float blurSpread = 0.6f;//entre 0.5 et 1
	[Range(0f, 1f)]
	public float blurAmount = 1f;//ça fonctionne entre 0 et 1, permet de blender entre la texture originale et la texture de base
	
	Shader blurShader;
	Material m_Material;
	
	Shader replacementShader;
	
	bool combine = true;
	Shader combineShader;
	Material m_combineMaterial;
	
	
	RenderTexture rTex;
	RenderTexture rTexToCombine;
	RenderTexture rTex2;
	RenderTexture rTex2ToCombine;
	
	bool useOriginalTextures = true;
	
	Camera cam;
	Transform camTransform;
	
	Camera copyCam;
	GameObject copyCamObj;
	
	bool doBlur;
	
	Vector2 screenSize = new Vector2(0,0);
	
	public bool saveButton;
	
	protected void Start ()
	{
		if (!SystemInfo.supportsImageEffects) 
		{
			enabled = false;
			return;
		}
		
		cam = AC.KickStarter.mainCamera.GetComponent<Camera>();
		if (cam != null) {
			camTransform = cam.transform;
		}
		
		//Set the correct screenSize
		screenSize = new Vector2(cam.pixelWidth, cam.pixelHeight);
		
		rTex = new RenderTexture((int)screenSize.x, (int)screenSize.y, 24, RenderTextureFormat.ARGB32);
		rTex.Create();
		rTex2 = new RenderTexture((int)screenSize.x, (int)screenSize.y, 24, RenderTextureFormat.ARGB32);
		rTex2.Create();
		rTexToCombine = new RenderTexture((int)screenSize.x, (int)screenSize.y, 24, RenderTextureFormat.ARGB32);
		rTexToCombine.Create();
		rTex2ToCombine = new RenderTexture((int)screenSize.x, (int)screenSize.y, 24, RenderTextureFormat.ARGB32);
		rTex2ToCombine.Create();
			
		
		InitShaders();
		
		copyMainCam();		
	}
	
	
	void OnDestroy()
	{
		if (rTex != null) Destroy(rTex);
		if (rTex2 != null) Destroy(rTex2);
		if (rTexToCombine != null) Destroy(rTexToCombine);
		if (rTex2ToCombine != null) Destroy(rTex2ToCombine);
		if (m_Material != null) Destroy(m_Material);
		if (m_combineMaterial != null) Destroy(m_combineMaterial);
	}
	
	
	void InitShaders()
	{	
		blurShader = Shader.Find("Blur");
		
		//material storing the blur shader
		m_Material = new Material (blurShader);
		
		replacementShader = Shader.Find("replacementShaderTextBlur");
		
		//blending shader
		combineShader = Shader.Find("textBlur");
		m_combineMaterial = new Material(combineShader);
	}
	
	
	public void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
	{
		float off = 0.5f + iteration * blurSpread;
		
		if (m_Material == null) {
			Debug.LogError ("FourTapCone (m_Material == null)");
			return;
		}
		
		Graphics.BlitMultiTap (source, dest, m_Material, 
				new Vector2(-off, -off),
				new Vector2(-off,  off),
				new Vector2( off,  off),
				new Vector2( off, -off));
	}
	
	private void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		float off = 1.0f;
		
		if (m_Material == null) {
			Debug.LogError ("DownSample4x (m_Material == null)");
			return;
		}
		
		Graphics.BlitMultiTap (source, dest, m_Material, 
				new Vector2(-off, -off),
				new Vector2(-off,  off),
				new Vector2( off,  off),
				new Vector2( off, -off));
	}
	
	
	public void copyMainCam() {
		//debug
		copyCamObj = GameObject.Find("Main Camera Copy");
		if(copyCamObj == null)
			copyCamObj = new GameObject("Main Camera Copy", new System.Type[] { typeof(Camera) });
		copyCam = copyCamObj.GetComponent<Camera>();
		//GameObject serves as a container for the camera you can actually move 
		
		//Set the camera settings to the main cam
		copyCam.CopyFrom(cam);
		
		Transform t = camTransform;
		copyCam.transform.position = t.position;
		copyCam.transform.rotation = t.rotation;
		copyCam.backgroundColor = new Color(0f,0f,0f,0f);
		copyCam.enabled = false;
	}
	
	
	public void updateCopyCamPosition()
	{
		copyCam.transform.position = camTransform.position;
		copyCam.transform.rotation = camTransform.rotation;
	}
	
	
	void Update ()
	{
		createMaskTexturesCopyCam();
		updateCopyCamPosition();
	}
	
	
	void createMaskTextures() {
		//VERSION ORIGINALE FONCTIONNELLE
		
		rTex.DiscardContents();
		rTex2.DiscardContents();
		rTexToCombine.DiscardContents();
		rTex2ToCombine.DiscardContents();
		
		//disable effect for text mask
		disableImageEffects(true);

		//select the render target for the camera (= renderTexture "rTex")
		cam.targetTexture = rTex;
		//call the replacement shader for the camera
		cam.RenderWithShader(replacementShader,"MaskText");
		
		cam.targetTexture = null;
		Graphics.Blit(rTex, rTexToCombine);
		
		//stop rendering near rTex
		cam.targetTexture = null;
		
		disableImageEffects(false);
		
		
		if (doBlur) 
		{
			cam.targetTexture = null;
				
		}
		else 
		{
			blurRenderTexture(rTexToCombine, rTex2);
			//stop rendering near rTex2
			cam.targetTexture = null;
		}
		Graphics.Blit(rTex2,rTex2ToCombine);
		cam.targetTexture = null;
	}
	
	void createMaskTexturesCopyCam(){
		
		//VERSION AVEC UNE COPIE DE LA MAIN CAM DEDIEE AUX RENDUS DE TEXTES
		
		rTex.DiscardContents();
		rTex2.DiscardContents();
		rTexToCombine.DiscardContents();
		rTex2ToCombine.DiscardContents();
		
		//disable effect for text mask
		disableImageEffects(true);

		//select the render target for the camera (= renderTexture "rTex")
		copyCam.targetTexture = rTex;
		//call the replacement shader for the camera
		copyCam.RenderWithShader(replacementShader,"IsText");
		
		//this line is somehow needed but I don't know why #MYSTERY 
		//without it the rendering of textes may crash sometimes
		cam.targetTexture = null;
		
		Graphics.Blit(rTex, rTexToCombine);
		
		//stop rendering near rTex
		cam.targetTexture = null;
		
		disableImageEffects(false);
		
		
		if (doBlur) 
		{
				
		}
		else 
		{
			blurRenderTexture(rTexToCombine, rTex2);
			//stop rendering near rTex2
			cam.targetTexture = null;
		}
		Graphics.Blit(rTex2,rTex2ToCombine);
		cam.targetTexture = null;
	
	
		if (saveButton){
			saveButton = false;
			SaveRenderTexture(rTex,"testBlurText");
			SaveRenderTexture(rTexToCombine,"toCombine");
			SaveRenderTexture(rTex2,"rTex2");
		}
		
	}
	
	void disableImageEffects(bool disable)
	{
		SSAOEffect ssao = cam != null ? cam.GetComponent<SSAOEffect>() : null;
		GlobalFog fog = cam != null ? cam.GetComponent<GlobalFog>() : null;

		if (disable) 
		{
			if (ssao != null)
				{
					ssao.enabled = false;
				}
			if (fog != null)
			{
				fog.enabled = false;
			}
				
		}
		else 
		{
			if (ssao != null)
			{
				ssao.enabled = true;
			}
			if (fog != null)
			{
				fog.enabled = true;
			}
		}
			
		
	}
	
	
	RenderTexture blurRenderTexture (RenderTexture source, RenderTexture destination){
		int rtW = source.width/4;
		int rtH = source.height/4;
		
		//growing temporary texture
		RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);


		//this writes to targetRT.renderBuffer
		DownSample4x (source, buffer);
				
		for(int i = 0; i < iterations; i++)	
		{
			RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
			FourTapCone(buffer, buffer2, i);
			RenderTexture.ReleaseTemporary(buffer);
			buffer = buffer2;
		}
		//render the final blur texture
		Graphics.Blit(buffer, destination);
		RenderTexture.ReleaseTemporary(buffer);
		return buffer;
		
	}
	
	
	RenderTexture createGlowTexture (RenderTexture source, RenderTexture destination){
		int rtW = source.width/4;
		int rtH = source.height/4;
		
		//growing temporary texture
		RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);


		//this writes to targetRT.renderBuffer
		DownSample4x (source, buffer);
				
		for(int i = 0; i < iterations; i++)	
		{
			RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
			FourTapCone(buffer, buffer2, i);
			RenderTexture.ReleaseTemporary(buffer);
			buffer = buffer2;
		}
		//render the final blur texture
		Graphics.Blit(buffer, destination);
		RenderTexture.ReleaseTemporary(buffer);
		return buffer;
		
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		if(combine)
		{
			m_combineMaterial.SetTexture ("_MainTex", source); //"texture" of the image we are filtering
			if(useOriginalTextures)
			{
				m_combineMaterial.SetTexture ("_MaskTex", rTex); // the text render texture
				m_combineMaterial.SetTexture ("_BlurTex", rTex2); //the blurred text render texture
			}
			else
			{
				m_combineMaterial.SetTexture ("_MaskTex", rTexToCombine); // the text render texture
				m_combineMaterial.SetTexture ("_BlurTex", rTex2ToCombine); //the blurred text render texture	
			}
			m_combineMaterial.SetFloat ("_BlurParam", blurAmount);
			Graphics.Blit (source, destination, m_combineMaterial);
		}
	}
	
	void SaveRenderTexture(RenderTexture renderTexSave, string imgName) {
		//prepare the texture to save
		Texture2D texture = new Texture2D(renderTexSave.width, renderTexSave.height, TextureFormat.RGB24, false);
		RenderTexture.active = renderTexSave;
		texture.ReadPixels(new Rect(0, 0, renderTexSave.width, renderTexSave.height), 0, 0);
		RenderTexture.active = null;
		
		byte[] bytes;
		bytes = texture.EncodeToPNG();
		Destroy(texture);
		
		string path;
		//save the images to a testBlur folder next to the Assets folder
		path = Application.dataPath + "/../testBlur/" + imgName +".png";
		
		//save the image file
		System.IO.File.WriteAllBytes(path, bytes);
		Debug.Log("Render texture saved to png");
	}
}
