/*
 * Blurs the camera image as a screen effect, then redraws the result through a second material.
 * OnRenderImage downsamples the source to a quarter-size buffer and runs iterations passes of a
 * four-tap blur with widening offsets. It then blits that buffer with the mask material, which
 * also receives the sharp source, the camera aspect, blurRatio, distRatio and clearPoint.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Blur/Blur")]
[ExecuteInEditMode]
public class centeredBlur : MonoBehaviour {
	
	public Shader blurShader;
	public Shader maskShader;
	
	float aspectRatio;
	
	/// <summary>
	/// Static, so every instance shares these materials. The properties below create them lazily,
	/// and OnDisable on any instance destroys them until the next access.
	/// </summary>
	static Material m_Material;
	static Material m_Material2; 
	
	public int iterations = 3;
	public float blurSpread = 0.6f;
	public Vector2 clearPoint = new Vector2(0.5f, 0.5f);
	public float blurRatio = 1;
	public float distRatio = 3;
	
	protected Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material (blurShader);
				m_Material.hideFlags = HideFlags.DontSave;
			}
			return m_Material;
		}
	}

	
	protected Material material2 {
		get {
			if (m_Material2 == null) {
				m_Material2 = new Material (maskShader);
				m_Material2.hideFlags = HideFlags.DontSave;
			}
			return m_Material2;
		}
	}
		
	protected void Awake ()
	{
		blurShader = Shader.Find("Blur");
		maskShader = Shader.Find("SyntheBlur2");
	}
	
	protected void OnDisable() {
		if (m_Material) {
			DestroyImmediate (m_Material);
		}
		if (m_Material2) {
			DestroyImmediate (m_Material2);
		}
	}
	
	public void SetDistRatio(bool lightBlur)
	{
		// The chosen value reaches the mask shader as _VignettageRatio on the next rendered frame.
		distRatio = lightBlur? 2:11;
	}
	
	protected void Start ()
	{
		if (!SystemInfo.supportsImageEffects) {   
			enabled = false;
			return;
		}
		
		if (!blurShader || !material.shader.isSupported) {   
			enabled = false;
			return;
		}
		
	}
	
	public void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
	{
		// Offsets grow with each pass: with blurSpread 0.6, pass 0 uses 0.5 and pass 2 uses 1.7.
		float off = 0.5f + iteration*blurSpread;
		Graphics.BlitMultiTap (source, dest, material, new Vector2(-off, -off), new Vector2(-off,  off), new Vector2( off,  off), new Vector2( off, -off));
	}
	
	private void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		float off = 1.0f;
		Graphics.BlitMultiTap (source, dest, material, new Vector2(-off, -off), new Vector2(-off,  off), new Vector2( off,  off), new Vector2( off, -off));
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Integer division, so 1920×1080 gives a 480×270 buffer, and odd sizes round down.
		int rtW = source.width/4;
		int rtH = source.height/4;
		
		RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);
				
		DownSample4x (source, buffer);

		// Each pass reads the previous buffer into a fresh temporary and releases the old one, so
		// only the last buffer is held afterward.
		for(int i = 0; i < iterations; i++)
		{
			RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
			FourTapCone(buffer, buffer2, i);
			RenderTexture.ReleaseTemporary(buffer);
			buffer = buffer2;
		}
		
		Graphics.Blit(buffer, destination);
		
		aspectRatio = Camera.main.aspect;
		
		material2.SetFloat("_AspectRatio", aspectRatio);
		material2.SetFloat("_MaxBlurRatio", blurRatio);
		material2.SetFloat("_VignettageRatio", distRatio);

		material2.SetTexture("_SharpRender",source);

		// Only x and y carry the clear point; z and w are set to 0.
		material2.SetVector("_PointOfInterest0",new Vector4(clearPoint[0],clearPoint[1],0,0));

		Graphics.Blit(buffer, destination, material2);
		
		// Releases the final loop buffer only after both blits have read it.
		RenderTexture.ReleaseTemporary(buffer);
	}
}
