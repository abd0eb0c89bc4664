/*
 * Blurs the rendered frame everywhere except around up to five points of interest (the Synthe
 * objects), and steers the camera toward the unfound point nearest the cursor until that point
 * counts as found. setNbSynthe and setSyntheRef store each point's world position and blur radii,
 * and Init builds the materials and render textures and projects the points to the screen. Start
 * reads material, so Init has to have run first. Each Update then reprojects the points, reads the
 * cursor and measures distances, and runs a timer that zooms, shows the synthe, marks it found and
 * dezooms. OnRenderImage blurs the frame at quarter size and composites it through materialB, or
 * through materialC for the main menu.
 */
using UnityEngine;
using AC;

public class syntheBlur : MonoBehaviour {
	/// <summary>
	/// Also sizes every per-point array and the shader slot names _BlurParam0 to _BlurParam4.
	/// setSyntheRef refuses any index at or above it.
	/// </summary>
	private const int MAX_SYNTHES = 5; // Number of syntheses in the slot we can make fade into blur

    /// <summary>
    /// Bounds every per-point loop, so it must not exceed MAX_SYNTHES. Zero makes Update and
    /// OnRenderImage skip all work.
    /// </summary>
    private int nbSynthe; // Total number of synthes to find in the slot we display
    /// <summary>
    /// Once it equals nbSynthe, Update only dezooms and unrotates the camera.
    /// </summary>
    private int nbSyntheFound; // how many of the synthes we already found in this slot
	private Camera mainCamera; // Main camera's component
	/// <summary>
	/// Camera aspect captured in Init. computeDistFactors uses it to weight vertical cursor
	/// distance, and the shaders use it too.
	/// </summary>
	private float aspectRatio;

	// In progress: variables and params related to the effects when the player zooms
	private RenderTexture alphaTexture;
	/// <summary>
	/// Holds a copy of alphaTexture so the shaders can sample the previous alpha while alphaTexture
	/// itself is being rewritten.
	/// </summary>
	private RenderTexture alphaTextureTmp;
	private bool zooming; // is the player zooming here ?
	private bool dezooming; // is the player de-zooming here ?
	public bool rotating; // is the player rotating here ?
	public bool unrotating; // is the player de-rotating here ?
    public Shader blurShader; // First blur shader
	[HideInInspector]public Shader maskShader; // Mask shader
	/// <summary>
	/// Half the FOV span between originalFOV and zoomFOV. With 40 and 35 it is 2.5, so 2 * deltaFOV
	/// normalises the current FOV into 0..1.
	/// </summary>
	private float deltaFOV;
	/// <summary>
	/// Mixes zoom progress with cursor closeness. (1 - dynVignet) then scales the vignette and blur
	/// strength sent to the shaders.
	/// </summary>
	private float dynVignet;
	/// <summary>
	/// Sum of (1 - distFactor) over all points. cameraMove raises it to camPow to scale how far the
	/// camera turns.
	/// </summary>
	private float testCam;
	/// <summary>
	/// The first feedback tick binds a black texture as the previous alpha, because alphaTexture
	/// has nothing rendered in it yet.
	/// </summary>
	private bool initAlphaTexSet;
	/// <summary>
	/// True while a synthe is being shown. It freezes camera moves, hides every point from the
	/// shaders and keeps the timer branch active.
	/// </summary>
	private bool readingClue;

	// Usual variable for attributing shaders and material
	private Material material; // Blur shader
	private Material material2; // Mask shader
    public Shader blurShaderB; // Second blur shader
	private Material materialB; // Mask+blur shader
	public Shader blurShaderC; // Third blur shader
	private Material materialC; // Mask+strong blur shader

	// Blur shader properties, which are in an array for easier set up with the shaders
    private float[] blurParam = new float[MAX_SYNTHES];
    /// <summary>
    /// Per point, x is the inner radius that starts the zoom timer and y is the outer radius over
    /// which the blur fades. Both are in normalised screen units.
    /// </summary>
    private Vector4[] blurParams = new Vector4[MAX_SYNTHES];
    /// <summary>
    /// ShowSynthe is called on the entry whose timer reaches the reading stage.
    /// </summary>
    private Synthe[] synthes = new Synthe[MAX_SYNTHES];
	public bool displayParamCircles;

	[HideInInspector]public bool aideAutoEnabled;
	[HideInInspector]public bool mainMenuBlur;

	// cursor
	private float distFactorClosestPOI;

	// timer
	private float gTimer;

	public bool inflate;
	public bool mobileCursorFeedback;
	private SyntheUI syntheUI;
	private syntheFeedbackParams sfp;
	public Texture2D initTexture;

	// vibration
	public float vibrationTimer;
	public float vibrationMinIntensity;
	public float cursorMinMoveDist;
	private bool cursorIsMoving;

	private int iterations = 2; // Blur iterations - larger number means more blur.
	private float blurSpread = 0.6f; // Blur spread for each iteration. Lower values give better looking blur, but less stable at extreme angles.
	public float maxBlurRatio = 1f;
	public float maxVignettageRatio = 0.25f;
	/// <summary>
	/// Per point, the world position, the screen position in pixels and the screen position
	/// normalised to 0..1.
	/// </summary>
	private Vector3[] centresPoiWorldSpace = new Vector3[MAX_SYNTHES];
	private Vector3[] centresPoi = new Vector3[MAX_SYNTHES];
	private Vector2[] centresPoiXY = new Vector2[MAX_SYNTHES];
	private bool[] poiFound = new bool[MAX_SYNTHES];
	/// <summary>
	/// Target camera rotation in degrees for each point. ReprojectPOI fills an entry while its x is
	/// 0.
	/// </summary>
	public Vector2[] anglesPoiXY = new Vector2[MAX_SYNTHES];
	private Vector3 initForward = new Vector3(0, 0, 0);
	public Vector3 initEulerAngles = new Vector3(0, 0, 0);
	private float originalFOV = 40;
	/// <summary>
	/// Counts down in OnRenderImage. Starting below zero makes the very first rendered frame
	/// refresh the alpha feedback.
	/// </summary>
	private float timer = -1; // 'Clock' of the puzzle
	private float loopTime = 0.05f; // It will loop every loopTime seconds
	private float variationMax = 0.05f; // Every loopTime, alpha can vary between variationMax to get BLUR-MASK-MASK+BLUR transition
	private float timeBeforeZoom = 0.05f; // Amount of time the player must keep his mouse directed to this syntheBlur object before it begins to zoom on it
	private float zoomFOV = 35;
	private float zoomAmount = 5; // how much the player zooms when he's directing its cursor over a puzzle bit
	private float transitionTimeZoom = 1.3f; // Amount of time the camera will take to zoom/dezoom on the puzzle bit
	private float timeBeforeRotation = 0.5f; // Amount of time the player must keep his mouse directed to this syntheBlur object before it begins to rotate the camera on it
	public float maxDegreesRotation = 5f;
	/// <summary>
	/// -1 means no point has been chosen. A distance of 100 is larger than any on-screen normalised
	/// distance, so the first point checked replaces it.
	/// </summary>
	private int closestPOI = -1;
	private int previousClosestPOI = -1;
	private float closestPOIDist = 100;
	public float mousePosBlurPowerRatio = 0.2f; // to increase / decrease the influence of the mouse's position (closest to POI) relative to the distance from this syntheBlur object in the blurring computation
	private Vector2 mousePosZoom = new Vector2(0, 0); // this variable stores the mouse position when the camera zoom is activated
	private bool mouseMove = true; // this variable tells whether there is a clear mouse move or not - a clear mouse move impedes the camera rotation on its own and vice versa; this variable uses the next one
	private float minMouseMoveDist = 0.05f; // transformations will happen when the mouse's new position relative to mousePosZoom is at least equal to this number
	private bool rotationOn = true;
	private Vector3 newForward = new Vector3(0, 0, 0);
	private Vector3 prevNewForward = new Vector3(0, 0, 0);
	private float camPow = 2f;
	public float rotationSpeed = 3f;
	public float AutoFindDelayTime = 0.1f;
	private float clueReadingTime = 0.2f;
	private int readingPOIId = -1;
	private bool zoomIsPossible = true;

	// Border past which no synthe should be visible, so that the player doesn't completely blur the background to find things
	private float areaMouseYMin = 10f;
	private bool reprojectPoints = true;
	public bool bicolorFeedback = true;
	public bool cursorTimerFeedback = true;
	/// <summary>
	/// Index into the three colour arrays below, so only 0, 1 or 2 are valid.
	/// </summary>
	[Range(0, 2)] public int feedbackColorPreset = 1;
	public Color[] feedbackColor = new Color[3] { new Color(1f, 1f, 1f, 1f), new Color(153f / 255, 1f, 51f / 255, 1f), new Color(120f / 255, 190f / 255, 1f, 1f) };
	public Color[] intermediateColor = new Color[3] { new Color(1f, 180f / 255, 20f / 255, 1f), new Color(1f, 1f, 100f / 255, 1f), new Color(50f / 255, 150f / 255, 1f, 1f) };
	public Color[] originalCursorColor = new Color[3] { new Color(1f, 17f / 255, 17f / 255, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f) };
	public int cursorfeedbackExpansion = 50;
	public int originalCursorInflation = 50;
	private bool firstRotation = true;
	private bool blurParamAdjust = true;

	private Vector2 mousePos = new Vector2(0, 0);

	public float vibrationMaxTime = 1.5f;
	public float vibrationMidIntensity = 0.6f;
	public float vibrationMaxIntensity = 1f;
	public float vibrationScale = 100f;
	/// <summary>
	/// (-1, -1) marks that no cursor position has been recorded yet for the vibration movement
	/// test.
	/// </summary>
	public Vector2 vibrationCursorPosition = new Vector2(-1, -1);
	public float maxDistVibration = 1f;

	public float getOriginalFOV() {
		return originalFOV;
	}

	public Vector3 getInitForward() {
		return initForward;
	}

	/// <summary>
	/// Stops controller vibration whenever the component is disabled.
	/// </summary>
	protected void OnDisable() {
		PadVibrate(0);
	}

	/// <summary>
	/// Copies cursor-feedback settings from the current game state. The source object is cached in
	/// sfp after the first lookup. When none is found, the inspector values are kept.
	/// </summary>
	public void GetFeedbackParameters() {
		if (sfp == null) {
			sfp = (Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.CurrentState as SyntheState).syntheParams;
		}

		if (sfp == null) {
			return;
		}

		bicolorFeedback = sfp.bicolorFeedback;
		feedbackColorPreset = sfp.feedbackColorPreset;
		feedbackColor = sfp.feedbackColor;
		intermediateColor = sfp.intermediateColor;
		originalCursorColor = sfp.originalCursorColor;
		cursorfeedbackExpansion = sfp.cursorfeedbackExpansion;
		originalCursorInflation = sfp.originalCursorInflation;
		inflate = sfp.inflate;
	}

    /// <summary>
    /// Creates each material only once, but recreates both alpha textures at the current camera
    /// pixel size on every call. It also captures the camera's starting direction and FOV and
    /// pushes the starting shader values.
    /// </summary>
    public void Init() {
		if (material == null) {
			material = new Material(blurShader);
		}

		if (materialB == null) {
			materialB = new Material(blurShaderB);
		}

		if (materialC == null) {
			materialC = new Material(blurShaderC);
		}

		if (material2 == null) {
			material2 = new Material(maskShader);
		}

		if (alphaTexture != null)
			Destroy(alphaTexture);
		if (alphaTextureTmp != null)
			Destroy(alphaTextureTmp);
		alphaTexture = new RenderTexture(Camera.main.pixelWidth, Camera.main.pixelHeight, 0);
		alphaTexture.DiscardContents();
		alphaTextureTmp = new RenderTexture(Camera.main.pixelWidth, Camera.main.pixelHeight, 0);
		alphaTextureTmp.DiscardContents();
		mainCamera = KickStarter.mainCamera.attachedCamera._camera;
		initForward = mainCamera.transform.forward;
		initEulerAngles = GetLocalEulerAnglesSafely();
		originalFOV = mainCamera.fieldOfView;
		// With the default zoomAmount of 5 and a 40° camera, zoomFOV is 35° and deltaFOV is 2.5.
		zoomFOV = originalFOV - zoomAmount;
		aspectRatio = Camera.main.aspect;
		material2.SetFloat("_AspectRatio", aspectRatio);
		materialB.SetFloat("_AspectRatio", aspectRatio);
		materialC.SetFloat("_AspectRatio", aspectRatio);
		deltaFOV = (originalFOV - zoomFOV) / 2;

		for (int i = 0; i < nbSynthe; i++) {
			if (blurParam[i] * mainCamera.pixelHeight < areaMouseYMin) {
				blurParam[i] = areaMouseYMin / mainCamera.pixelHeight;
			}
			// Builds (b/4, b, b/4, 4b) from blurParam. For b = 0.1 that gives (0.025, 0.1, 0.025,
			// 0.4). This replaces any radii that setSyntheRef stored before Init ran.
			blurParams[i] = new Vector4(blurParam[i] / 4f, blurParam[i], blurParam[i] / 4f, blurParam[i] * 4);
			poiFound[i] = false;
		}
		for (int i = 0; i < nbSynthe; i++) {
			centresPoi[i] = (mainCamera != null) ? mainCamera.WorldToScreenPoint(centresPoiWorldSpace[i]) : Vector3.zero;
			centresPoiXY[i] = new Vector2(centresPoi[i].x / Camera.main.pixelWidth, centresPoi[i].y / Camera.main.pixelHeight);
		}
		// Parks all five shader slots at (-10, -10) with distance and factor 1, the same values
		// computeDistFactors sends for found or hidden points. Slots beyond nbSynthe therefore
		// stay at those values.
		for (int i = 0; i < MAX_SYNTHES; i++) {
			material2.SetVector("_BlurParam" + i, new Vector4(0, 0, 0, 0));
			material2.SetVector("_PointOfInterest" + i, new Vector4(-10, -10, 1, 1));
			materialB.SetVector("_BlurParam" + i, new Vector4(0, 0, 0, 0));
			materialB.SetVector("_PointOfInterest" + i, new Vector4(-10, -10, 1, 1));
			materialC.SetVector("_BlurParam" + i, new Vector4(0, 0, 0, 0));
			materialC.SetVector("_PointOfInterest" + i, new Vector4(-10, -10, 1, 1));
		}
		material2.SetFloat("_DisplayParamCircles", displayParamCircles ? 1 : 0);
		materialB.SetFloat("_DisplayParamCircles", displayParamCircles ? 1 : 0);
		materialC.SetFloat("_DisplayParamCircles", displayParamCircles ? 1 : 0);
		// Lengthens how long a synthe stays shown before it is marked found. The first call raises
		// it from 0.2 s to 0.4 s.
		if (aideAutoEnabled) {
			clueReadingTime *= 2;
		}
    }

    /// <summary>
    /// Turns the effect off when image effects or the blur shader are unsupported, so OnRenderImage
    /// never runs with them.
    /// </summary>
    protected void Start() {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		if (!blurShader || !material.shader.isSupported) {
			enabled = false;
			return;
		}

		mainCamera = KickStarter.mainCamera.attachedCamera._camera;

		initForward = mainCamera.transform.forward;
		vibrationTimer = vibrationMaxTime;
	}

	/// <summary>
	/// Resets the previous-alpha input to black each time the component is enabled. The null checks
	/// cover enabling before Init has created the materials.
	/// </summary>
	public void OnEnable() {
		GetFeedbackParameters();
		if (material2 != null) {
			material2.SetTexture("_PreviousAlpha0", Texture2D.blackTexture);
		}
		if (materialB != null) {
			materialB.SetTexture("_PreviousAlpha0", Texture2D.blackTexture);
		}
		if (materialC != null) {
			materialC.SetTexture("_PreviousAlpha0", Texture2D.blackTexture);
		}
	}

	/// <summary>
	/// Update calls this only while blurParam[0] is 0. It grows both radii with zoom progress, then
	/// mirrors x and y into z and w before sending them to all three composite materials.
	/// </summary>
	private void computeBlurParams() {
		for (int i = 0; i < nbSynthe; i++) {
			if (blurParam[i] * mainCamera.pixelHeight < areaMouseYMin) {
				blurParam[i] = areaMouseYMin / mainCamera.pixelHeight;
			}
			if (reprojectPoints && blurParamAdjust) {
				// This is 0 at originalFOV and 1 at zoomFOV. At full zoom, each call therefore
				// widens both radii by 0.02.
				float transitionRatio = 1f - Mathf.Clamp01((mainCamera.fieldOfView - zoomFOV) / (2 * deltaFOV));
				blurParams[i][0] += transitionRatio * 0.02f;
				blurParams[i][1] += transitionRatio * 0.02f;
			}
			blurParams[i] = new Vector4(blurParams[i][0], blurParams[i][1], blurParams[i][0], blurParams[i][1]);
		}
		for (int i = 0; i < nbSynthe; i++) {
			material2.SetVector("_BlurParam" + i, blurParams[i]);
			materialB.SetVector("_BlurParam" + i, blurParams[i]);
			materialC.SetVector("_BlurParam" + i, blurParams[i]);
		}
	}

	/// <summary>
	/// Keeps the screen positions in step with the camera as it zooms and turns. Update calls it
	/// before the distance step.
	/// </summary>
	private void ReprojectPOI() {
		for (int i = 0; i < nbSynthe; i++) {
			if (reprojectPoints) {
				centresPoi[i] = (mainCamera != null) ? mainCamera.WorldToScreenPoint(centresPoiWorldSpace[i]) : Vector3.zero;
			}
			centresPoiXY[i] = new Vector2(centresPoi[i].x / Camera.main.pixelWidth, centresPoi[i].y / Camera.main.pixelHeight);
			if (anglesPoiXY[i].x == 0) {
				// A point above the centre gives a negative pitch. For (0.75, 0.8) with 5°
				// maximum, the angles are (-1.5, 1.25).
				anglesPoiXY[i] = new Vector2((centresPoiXY[i].y - 0.5f) * -1, (centresPoiXY[i].x - 0.5f)) * maxDegreesRotation;
			}
		}
	}

	/// <summary>
	/// Normalises the cursor to 0..1 screen space and sends it to the shaders. With the auto-aid
	/// on, the cursor is replaced by the first unfound point's centre.
	/// </summary>
	private void getMousePos() {
		if (nbSyntheFound == nbSynthe) {
			material2.SetVector("_MousePosition", new Vector4(mousePos.x, mousePos.y, -10, -10));
			materialB.SetVector("_MousePosition", new Vector4(mousePos.x, mousePos.y, -10, -10));
			materialC.SetVector("_MousePosition", new Vector4(mousePos.x, mousePos.y, -10, -10));
		}

		Vector2 tmpMousePos = PlayerInput.instance.GetMousePosition();
		mousePos = new Vector2(tmpMousePos.x / Camera.main.pixelWidth, tmpMousePos.y / Camera.main.pixelHeight);

		if (!aideAutoEnabled) {
			material2.SetVector("_MousePosition", new Vector4(mousePos.x, mousePos.y, 0, 0));
			materialB.SetVector("_MousePosition", new Vector4(mousePos.x, mousePos.y, 0, 0));
			materialC.SetVector("_MousePosition", new Vector4(mousePos.x, mousePos.y, 0, 0));
		} else {
			Vector2 tmpCentrePois = Vector2.zero;
			for (int i = 0; i < nbSynthe; i++) {
				if (!poiFound[i]) {
					tmpCentrePois = centresPoiXY[i];
					mousePos = tmpCentrePois;
					break;
				}
			}
			// A zero vector here means no unfound point was picked, and the shaders get (-1, -1).
			if (tmpCentrePois == Vector2.zero) {
				material2.SetVector("_MousePosition", new Vector4(-1, -1, 0, 0));
				materialB.SetVector("_MousePosition", new Vector4(-1, -1, 0, 0));
				materialC.SetVector("_MousePosition", new Vector4(-1, -1, 0, 0));
			} else {
				material2.SetVector("_MousePosition", new Vector4(tmpCentrePois.x, tmpCentrePois.y, 0, 0));
				materialB.SetVector("_MousePosition", new Vector4(tmpCentrePois.x, tmpCentrePois.y, 0, 0));
				materialC.SetVector("_MousePosition", new Vector4(tmpCentrePois.x, tmpCentrePois.y, 0, 0));
			}
		}
	}

	/// <summary>
	/// For each point, measures cursor distance and derives distFactor (0 at the centre, 1 at or
	/// beyond the outer radius). It also tracks the closest point and sums direction weights. The
	/// shaders get each point's position, distance and factor.
	/// </summary>
	private void computeDistFactors() {
		previousClosestPOI = closestPOI;
		closestPOI = -1;
		closestPOIDist = 100;
		float dist = 0.0f;
		float distFactor = 0.0f;
		distFactorClosestPOI = 0f;
		testCam = 0;
		newForward = new Vector3(0, 0, 0);
		for (int i = 0; i < nbSynthe; i++) {
			// Equals sqrt(dx² + dy² / aspect). With aspect 16/9 and dx = dy = 0.1, this gives
			// sqrt(0.01 + 0.005625) = 0.125.
			dist = Mathf.Sqrt(Mathf.Pow(centresPoiXY[i].x - mousePos.x, 2) + aspectRatio * Mathf.Pow((centresPoiXY[i].y - mousePos.y) / aspectRatio, 2));
			if (dist < closestPOIDist) {
				closestPOIDist = dist;
				closestPOI = i;
			}

			distFactor = (dist > blurParams[i][1]) ? 1f : (dist / blurParams[i][1]);
			// closestPOI has just been updated, so after the loop distFactorClosestPOI belongs to
			// the overall closest point.
			if (closestPOI == i) {
				distFactorClosestPOI = distFactor;
			}

			Vector3 pointOfView = centresPoiWorldSpace[i] - mainCamera.transform.position;
			if (!poiFound[i]) {
				// Weights the direction to each unfound point by its closeness. Found points no
				// longer pull the view.
				newForward += (1f - distFactor) * pointOfView;
			}
			testCam += (1f - distFactor);
			if (!readingClue && !poiFound[i]) {
				material2.SetVector("_PointOfInterest" + i, new Vector4(centresPoiXY[i].x, centresPoiXY[i].y, dist, distFactor));
				materialB.SetVector("_PointOfInterest" + i, new Vector4(centresPoiXY[i].x, centresPoiXY[i].y, dist, distFactor));
				materialC.SetVector("_PointOfInterest" + i, new Vector4(centresPoiXY[i].x, centresPoiXY[i].y, dist, distFactor));
			} else {
				material2.SetVector("_PointOfInterest" + i, new Vector4(-10, -10, 1, 1));
				materialB.SetVector("_PointOfInterest" + i, new Vector4(-10, -10, 1, 1));
				materialC.SetVector("_PointOfInterest" + i, new Vector4(-10, -10, 1, 1));
			}
		}
	}

	/// <summary>
	/// Zooms in along a cosine ease, or steps back out toward originalFOV. It then turns the camera
	/// toward the closest unfound point's target angles, or back to its starting angles.
	/// </summary>
	private void cameraMove() {
		float mouvRot = Mathf.Cos(3.14f * (gTimer - timeBeforeZoom) / transitionTimeZoom - 1.57f);
		mouvRot = Mathf.Clamp01(mouvRot);
		mouvRot *= (deltaFOV * 3.14f) / transitionTimeZoom * 0.0536f; // Environ 3FOV entres les deux limites
		// FOV step per frame for dezooming. At 60 fps with deltaFOV 2.5 and 1.3 s, 2.5 * mouvZoom
		// ≈ 0.16°, so 5° takes about 31 frames.
		float mouvZoom = 2f * deltaFOV * Time.deltaTime / transitionTimeZoom;
		float transitionRatio = (gTimer - timeBeforeZoom) / transitionTimeZoom;
		transitionRatio = Mathf.Clamp01(transitionRatio);
		// Cosine ease from 0 to 1 over transitionTimeZoom. Halfway through (gTimer 0.7 s), it is
		// 0.5 and the FOV is 37.5 between 40 and 35.
		float actualTransitionRatio = (1f - Mathf.Cos(3.14f * transitionRatio)) / 2f;
		if (zooming && zoomIsPossible) {
			mainCamera.fieldOfView = (zoomFOV * actualTransitionRatio) + (originalFOV * (1 - actualTransitionRatio));
		} else if (dezooming && !readingClue) {
			if (mainCamera.fieldOfView < originalFOV) {
				mainCamera.fieldOfView += 2.5f * mouvZoom;
			}
			// Snapping to originalFOV ends the dezoom and allows zooming again.
			if (mainCamera.fieldOfView >= originalFOV) {
				mainCamera.fieldOfView = originalFOV;
				zoomIsPossible = true;
			}
		}

		if (rotationOn) {
			Vector3 currentRotation = GetLocalEulerAnglesSafely();
			// Target is the point's angles scaled by clamp01(testCam^camPow). Each frame turns by
			// the remaining error times rotationSpeed * deltaTime, so the turn slows as it nears
			// the target. No turn happens once either axis is more than maxDegreesRotation from
			// the start, or when the error is below 0.05.
			if (rotating && closestPOI != -1 && !poiFound[closestPOI]) {
				testCam = Mathf.Pow(testCam, camPow);
				Vector3 actualRotation = currentRotation - initEulerAngles;
				Vector3 neededRotation = anglesPoiXY[closestPOI] * Mathf.Clamp01(testCam);
				Vector3 actualRotationNeeded = (neededRotation - actualRotation);
				actualRotationNeeded.z = 0;

				if (Mathf.Abs(actualRotation.x) > maxDegreesRotation || Mathf.Abs(actualRotation.y) > maxDegreesRotation) {
				} else if (actualRotationNeeded.magnitude > 0.05f) {
					mainCamera.transform.Rotate(new Vector3(actualRotationNeeded.x * rotationSpeed * Time.deltaTime, actualRotationNeeded.y * rotationSpeed * Time.deltaTime, 0));
				}
			} else if (unrotating && mouseMove) {
				Vector3 actualRotationNeeded = (initEulerAngles - currentRotation);
				Vector3 actualRotation = actualRotationNeeded;
				actualRotation.z = 0;
				if (actualRotationNeeded.magnitude > 0.05f) {
					mainCamera.transform.Rotate(new Vector3(actualRotation.x * rotationSpeed * Time.deltaTime, actualRotation.y * rotationSpeed * Time.deltaTime, 0));
				}
			}
		}
	}

	// Returns the euler angles of the first set of rotations of Unity's Inspector tab - such as X=Y=Z=0 when it's straightforward (default "rotation")
	// Per https://answers.unity.com/questions/357033/unity-euler-angles-policy.html?childToView=507304#answer-507304
	public Vector3 GetLocalEulerAnglesSafely() {
		// localEulerAngles come back in 0..360. Mapping them to -180..180 turns 350° into -10° so
		// offsets from initEulerAngles subtract correctly.
		Vector3 tmpRot = mainCamera.transform.localEulerAngles;
		if (tmpRot.x > 180) {
			tmpRot.x -= 360;
		} else if (tmpRot.x < -180) {
			tmpRot.x += 360;
		}
		if (tmpRot.y > 180) {
			tmpRot.y -= 360;
		} else if (tmpRot.y < -180) {
			tmpRot.y += 360;
		}
		return tmpRot;
	}

    /// <summary>
    /// Per frame, it runs the point pipeline in a fixed order: reproject, read the cursor, compute
    /// distances. It then advances the find timer, moves the camera, updates the cursor look and
    /// pushes shader scalars.
    /// </summary>
    protected void Update() {
		// The cursor UI is looked up lazily and reused on later frames.
		if (syntheUI == null) {
			syntheUI = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<SyntheUI>(UIGameDesc.Menu.SYNTHE.Val());
		}

		// With every point found, only the camera's return to its start view runs.
		if (nbSyntheFound == nbSynthe) {
			dezooming = true;
			unrotating = true;
			zooming = false;
			rotating = false;
			cameraMove();
			return;
		}
		if (mainMenuBlur) {
			return;
		}
		if (nbSynthe == 0) {
			return;
		}
		if (blurParam[0] == 0) {
			computeBlurParams();
		}
		ReprojectPOI();
		getMousePos();
		computeDistFactors();
		if (newForward != Vector3.zero) {
			prevNewForward = newForward;
		} else {
			newForward = prevNewForward;
		}
		// Relies on computeDistFactors having picked an index for closestPOI.
		Vector3 pointOfViewClosestPOI = centresPoiWorldSpace[closestPOI] - mainCamera.transform.position;
		if (!poiFound[closestPOI] && rotating) {
			newForward = (1f - distFactorClosestPOI) * pointOfViewClosestPOI;
		}
		if (unrotating) {
			newForward = initForward;
		}
		// A zero mousePosZoom means no timer run has started, so mouseMove keeps its last value.
		if (mousePosZoom != new Vector2(0, 0)) {
			mouseMove = (Vector2.Distance(mousePosZoom, mousePos) > minMouseMoveDist);
		}
		// Entry needs the cursor inside the inner radius. Once the timer runs it may stay within
		// 1.3× that radius (0.05 becomes 0.065), or stay while the cursor has not moved clearly.
		// Reading a clue keeps this branch active regardless.
		if ((closestPOIDist < blurParams[closestPOI][0] || (gTimer != 0 && closestPOIDist < blurParams[closestPOI][0] * 1.3f || (readingClue || !mouseMove))) && !poiFound[closestPOI] || readingClue) {
			if (gTimer == 0) {
				mousePosZoom = mousePos;
			}
			// Switching to a different point restarts the timer and the anchor position.
			if (closestPOI != previousClosestPOI && !readingClue) {
				gTimer = 0;
				mousePosZoom = new Vector2(0, 0);
			}

			// With the defaults, the zoom starts at 0.05 s and ends at 1.35 s. The synthe shows at
			// 1.45 s and is marked found at 1.65 s (1.85 s with the auto-aid).
			if (gTimer >= timeBeforeZoom + transitionTimeZoom + AutoFindDelayTime + clueReadingTime) {
				gTimer = 0;
				dezooming = true;
				unrotating = true;
				zooming = false;
				rotating = false;
				// The found point is parked at fixed far-off coordinates, and the count only rises
				// the first time it is found.
				centresPoi[readingPOIId] = new Vector2(-10, -10);
				centresPoiWorldSpace[readingPOIId] = new Vector3(-10, -10, -10);
				if (!poiFound[readingPOIId]) {
					nbSyntheFound++;
				}
				poiFound[readingPOIId] = true;
				mousePosZoom = new Vector2(0, 0);
				closestPOI = -1;
				readingClue = false;
			} else if (gTimer >= timeBeforeZoom + transitionTimeZoom + AutoFindDelayTime) {
				if (!readingClue) {
					readingClue = true;
					readingPOIId = closestPOI;
					synthes[closestPOI].ShowSynthe();
				}
			} else if (gTimer >= timeBeforeZoom + transitionTimeZoom) {
				zooming = false;
			} else if (gTimer >= timeBeforeZoom) {
				zooming = true;
				dezooming = false;
			} else {
				dezooming = true;
				zooming = false;
			}
			if (gTimer >= timeBeforeRotation) {
				rotating = true;
				unrotating = false;
			} else {
				unrotating = true;
				rotating = false;
			}
			// The timer advances only while an anchor position is set. The frame that switches
			// points therefore does not advance it.
			if (mousePosZoom != new Vector2(0, 0)) {
				gTimer += Time.deltaTime;
			}
		} else if (closestPOIDist > blurParams[closestPOI][0] * 1.0f && !readingClue && mouseMove) {
			gTimer = 0;
			dezooming = true;
			unrotating = true;
			zooming = false;
			rotating = false;
			mousePosZoom = new Vector2(0, 0);
		}
		// While a clue is shown, the camera and cursor stay as they are.
		if (!readingClue) {
			cameraMove();
		}
		if (!readingClue) {
			// With a ratio of 0.2, being unzoomed and far gives dynVignet 1, which sends zero blur
			// and vignette. Being fully zoomed on a centre gives 0, which sends the full
			// maxBlurRatio and maxVignettageRatio.
			dynVignet = Mathf.Clamp01((mainCamera.fieldOfView - zoomFOV) / (2 * deltaFOV)) * mousePosBlurPowerRatio;
			dynVignet += distFactorClosestPOI * (1f - mousePosBlurPowerRatio);
			float transitionRatio = 1f - Mathf.Clamp01((mainCamera.fieldOfView - zoomFOV) / (2 * deltaFOV));
			float distFactorRatio = 0;
			if (closestPOI != -1 && (!poiFound[closestPOI])) {
				// For inner 0.025, outer 0.1 and distance 0.05, this gives 1 - 0.25 = 0.75. It is
				// not clamped, so it exceeds 1 inside the inner radius.
				distFactorRatio = 1f - (closestPOIDist - blurParams[closestPOI][0]) / blurParams[closestPOI][1];
			}
			Color curCursorColor;
			int sizeCursorX = 0;
			int sizeCursorY = 0;
			mobileCursorFeedback = true;//defined as a default false//this boolean permit to active the feedback cursor like mobile device (increase move)
			if (!mobileCursorFeedback) {
				// At full zoom with expansion 50 and inflation 50, this gives 200 when inflating
				// and 100 otherwise.
				int sizeIncrease = (int) (transitionRatio * cursorfeedbackExpansion);
				sizeCursorX = (inflate ? 100 + sizeIncrease + originalCursorInflation : 100 - sizeIncrease + originalCursorInflation);
				sizeCursorY = (inflate ? 100 + sizeIncrease + originalCursorInflation: 100 - sizeIncrease + originalCursorInflation);
			} else {
				// Grows the cursor from 130 to 200 with zoom progress. Halfway, it is 165.
				sizeCursorX = 130 + (int) (transitionRatio * (200 - 130));
				sizeCursorY = 130 + (int) (transitionRatio * (200 - 130));
			}
			// A single colour first blends from original to intermediate, over the wait before
			// zoom or by proximity. It then blends to the feedback colour as the zoom progresses.
			if (!bicolorFeedback) {//with one color
				if (cursorTimerFeedback) {
					if (transitionRatio < 0.01f) {
						float cursorColorRatio = gTimer / timeBeforeZoom;
						cursorColorRatio = Mathf.Clamp01(cursorColorRatio);
						curCursorColor = (1 - cursorColorRatio) * originalCursorColor[feedbackColorPreset] + cursorColorRatio * intermediateColor[feedbackColorPreset];
					} else {
						curCursorColor = (1f - transitionRatio) * intermediateColor[feedbackColorPreset] + transitionRatio * feedbackColor[feedbackColorPreset];
					}
				} else {
					if (transitionRatio < 0.01f) {
						curCursorColor = (1f - distFactorRatio) * originalCursorColor[feedbackColorPreset] + distFactorRatio * intermediateColor[feedbackColorPreset];
					} else {
						curCursorColor = (1f - transitionRatio) * intermediateColor[feedbackColorPreset] + transitionRatio * feedbackColor[feedbackColorPreset];
					}
				}
			} else {//with two color(bendDist)
				float blend = 0.5f;
				// Two colours weight zoom progress and proximity equally, blending straight from
				// the original colour to the feedback colour.
				float finalTransitionRatio = blend * transitionRatio + (1 - blend) * distFactorRatio;
				curCursorColor = (1f - finalTransitionRatio) * originalCursorColor[feedbackColorPreset] + finalTransitionRatio * feedbackColor[feedbackColorPreset];
			}

			if (syntheUI && syntheUI.GetCursor()) {
				syntheUI.GetCursor().UpdateCursor(sizeCursorY, sizeCursorX, curCursorColor);
			}
		}
		// All three composite materials get the same strength values, so either output path
		// matches.
		material2.SetFloat("_VignettageRatio", (1f - dynVignet) * maxVignettageRatio);
		material2.SetFloat("_MaxBlurRatio", (1f - dynVignet) * maxBlurRatio);
		materialB.SetFloat("_VignettageRatio", (1f - dynVignet) * maxVignettageRatio);
		materialB.SetFloat("_MaxBlurRatio", (1f - dynVignet) * maxBlurRatio);
		materialC.SetFloat("_VignettageRatio", (1f - dynVignet) * maxVignettageRatio);
		materialC.SetFloat("_MaxBlurRatio", (1f - dynVignet) * maxBlurRatio);

		if (nbSyntheFound == 0) {
			material2.SetFloat("_DebugParam", 0f);
			materialB.SetFloat("_DebugParam", 0f);
			materialC.SetFloat("_DebugParam", 0f);
		} else if (nbSyntheFound == 1) {
			material2.SetFloat("_DebugParam", 1f);
			materialB.SetFloat("_DebugParam", 1f);
			materialC.SetFloat("_DebugParam", 1f);
		} else {
			material2.SetFloat("_DebugParam", 2f);
			materialB.SetFloat("_DebugParam", 2f);
			materialC.SetFloat("_DebugParam", 2f);
		}
		material2.SetFloat("_DebugParam", 4f);
		// Sent every frame, so changing displayParamCircles takes effect without another Init.
		material2.SetFloat("_DisplayParamCircles", displayParamCircles ? 1 : 0);
		materialB.SetFloat("_DebugParam", 4f);
		materialB.SetFloat("_DisplayParamCircles", displayParamCircles ? 1 : 0);
		materialC.SetFloat("_DebugParam", 4f);
		materialC.SetFloat("_DisplayParamCircles", displayParamCircles ? 1 : 0);
	}

	public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration) {
		// The four diagonal taps sit at ±(0.5 + iteration * blurSpread). Iteration 1 gives ±1.1.
		float off = 0.5f + iteration * blurSpread;
		Graphics.BlitMultiTap(source, dest, material, new Vector2(-off, -off), new Vector2(-off, off), new Vector2(off, off), new Vector2(off, -off));
	}

	// Applies the blur effect
	private void DownSample4x(RenderTexture source, RenderTexture dest) {
		float off = 1.0f;
		Graphics.BlitMultiTap(source, dest, material, new Vector2(-off, -off), new Vector2(-off, off), new Vector2(off, off), new Vector2(off, -off));
	}

    /// <summary>
    /// Shrinks the frame to a quarter of its size and blurs it in passes 1 and 2, iterations times.
    /// It then composites it with the sharp source through the chosen material. A point count of
    /// zero copies the frame unchanged.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (nbSynthe == 0) {
			Graphics.Blit(source, destination);
			return;
		}
		material2.SetTexture("_SharpRender", source);
		materialB.SetTexture("_SharpRender", source);
		materialC.SetTexture("_SharpRender", source);

		// A 1920×1080 source gives a 480×270 blur buffer.
		int rtW = source.width / 4;
		int rtH = source.height / 4;
		float ratioBlurParam = 0.25f;
		// blurSpread 0.6 times 0.25 gives 0.15. Each later iteration adds its index, so 0.15 then
		// 1.15.
		material.SetVector("_Parameter", new Vector4(blurSpread * ratioBlurParam, -blurSpread * ratioBlurParam, 0, 0));
		source.filterMode = FilterMode.Bilinear;
		RenderTexture renderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
		renderTexture.filterMode = FilterMode.Bilinear;
		Graphics.Blit(source, renderTexture, material, 0);

		// pass is 0, all effects here only use pass 0 
		int pass = 0;

		for (int it = 0; it < iterations; it++) {
			float iterationOffs = (it * 1.0f);
			material.SetVector("_Parameter", new Vector4(blurSpread * ratioBlurParam + iterationOffs, -blurSpread * ratioBlurParam - iterationOffs, 0, 0));
			// Each pass takes a fresh temporary, then releases the one it read. Only one temporary
			// is held after the loop, and it is released at the end.
			RenderTexture renderTexture2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
			renderTexture2.filterMode = FilterMode.Bilinear;
			Graphics.Blit(renderTexture, renderTexture2, material, (1 + pass));
			RenderTexture.ReleaseTemporary(renderTexture);
			renderTexture = renderTexture2;

			renderTexture2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
			renderTexture2.filterMode = FilterMode.Bilinear;
			Graphics.Blit(renderTexture, renderTexture2, material, (2 + pass));
			RenderTexture.ReleaseTemporary(renderTexture);
			renderTexture = renderTexture2;
		}
		if (material2 == null)
			Debug.LogError ("material2 == null");
		if (alphaTexture == null)
			Debug.LogError ("alphaTexture == null");

		material2.SetTexture("_MainTex", renderTexture);
		materialB.SetTexture("_MainTex", renderTexture);
		materialC.SetTexture("_MainTex", renderTexture);
		if (!mainMenuBlur) {
			material2.SetFloat("_AlphaDelta", variationMax);
			materialB.SetFloat("_AlphaDelta", variationMax);
			materialC.SetFloat("_AlphaDelta", variationMax);
			// The alpha feedback refreshes every loopTime seconds, about every third frame at 60
			// fps, not on every frame.
			timer -= Time.deltaTime;
			if (timer < 0) {
				timer = loopTime;
				if (!initAlphaTexSet) {
					material2.SetTexture("_PreviousAlpha0", Texture2D.blackTexture);
					materialB.SetTexture("_PreviousAlpha0", Texture2D.blackTexture);
					initAlphaTexSet = true;
				} else {
					// Copies the last alpha first, so material2 reads it from another texture
					// while it writes a new alphaTexture.
					Graphics.Blit(alphaTexture, alphaTextureTmp);
					material2.SetTexture("_PreviousAlpha0", alphaTextureTmp);
					materialB.SetTexture("_PreviousAlpha0", alphaTextureTmp);
				}
				if (nbSyntheFound == 0) {
					material2.SetVector("_BlurParam3", new Vector4(-1, 0, 0, 0));
					materialB.SetVector("_BlurParam3", new Vector4(-1, 0, 0, 0));
				} else if (nbSyntheFound == 1) {
					material2.SetVector("_BlurParam3", new Vector4(1, 0, 0, 0));
					materialB.SetVector("_BlurParam3", new Vector4(1, 0, 0, 0));
				} else if (nbSyntheFound == 2) {
					material2.SetVector("_BlurParam3", new Vector4(10, 0, 0, 0));
					materialB.SetVector("_BlurParam3", new Vector4(10, 0, 0, 0));
				}

				Graphics.Blit(renderTexture, alphaTexture, material2);
			}

			Graphics.Blit (renderTexture, destination, materialB);
		}
			else {//Main menu blur material
			material2.SetVector("_PointOfInterest0", new Vector4(0.5f, 0.5f, 0, 0));
			materialB.SetVector("_PointOfInterest0", new Vector4(0.5f, 0.5f, 0, 0));
			materialC.SetVector("_PointOfInterest0", new Vector4(0.5f, 0.5f, 0, 0));
			Graphics.Blit (renderTexture, destination, materialC);
		}
		RenderTexture.ReleaseTemporary (renderTexture);
    }

	/// <summary>
	/// Stores a synthe in a slot and returns false for an index at or above MAX_SYNTHES. Its screen
	/// position is projected only when the slot has none yet or projectPOI is set. The camera chain
	/// is null-checked, and a missing camera leaves the position at zero.
	/// </summary>
	public bool setSyntheRef(Synthe synthe, int posInArray, bool projectPOI) {
		if (posInArray >= MAX_SYNTHES) {
			return false;
		}

		AC.MainCamera mcam = KickStarter.mainCamera;
		_Camera acam = (mcam != null) ? mcam.attachedCamera : null;
		Camera cam = (acam != null) ? acam._camera : null;

		// We save the synthe in synthes	
		synthes[posInArray] = synthe;

		// To get the position on screen
		centresPoiWorldSpace[posInArray] = synthe.transform.position;
		// Careful: the first time this is called on a slot, the camera's position isn't the right one !
		// Call it in update that way
		if (centresPoi[posInArray] == Vector3.zero || projectPOI) {
			centresPoi[posInArray] = (cam != null) ? cam.WorldToScreenPoint(synthe.transform.position) : Vector3.zero;
		}

		// Set blurParams
		blurParams[posInArray][0] = synthe.blurParam0;
		// Only x and y are set. Init rebuilds all four from blurParam, so values stored before
		// Init are replaced.
		blurParams[posInArray][1] = synthe.blurParam1;

		return true;
	}

	/// <summary>
	/// Overwrites a slot's two radii without the range check done in setSyntheRef.
	/// </summary>
	public void setBlurParam(Synthe synthe, int posInArray) {
		blurParams[posInArray][0] = synthe.blurParam0;
		blurParams[posInArray][1] = synthe.blurParam1;
	}

    /// <summary>
    /// Not clamped here, yet every per-point loop indexes arrays of MAX_SYNTHES entries.
    /// </summary>
    public void setNbSynthe(int nbSyn)
    {
        nbSynthe = nbSyn;
    }

	public void resetMainCameraParams() {
		mainCamera.fieldOfView = originalFOV;
		mainCamera.transform.forward = initForward;
	}

	/// <summary>
	/// Goes true once every point is found and the FOV is back at or above its start. With zero
	/// points, only the FOV test matters.
	/// </summary>
	public bool IsFinishedAndDezoomed() {
		return nbSynthe == nbSyntheFound && mainCamera.fieldOfView >= originalFOV;
	}

	/// <summary>
	/// Maps zoom progress and cursor closeness to a vibration strength. While the cursor keeps
	/// moving the timer is reset, and proximity vibration only begins after it has been still for
	/// vibrationMaxTime.
	/// </summary>
	public void VibrationUpdate() {
		Vector2 tmpMousePos = PlayerInput.instance.GetMousePosition();
		tmpMousePos = new Vector2(tmpMousePos.x / Camera.main.pixelWidth, tmpMousePos.y / Camera.main.pixelHeight);
		cursorIsMoving = (Vector2.Distance(tmpMousePos, vibrationCursorPosition) > cursorMinMoveDist);
		if (cursorIsMoving) {
			vibrationTimer = vibrationMaxTime;
		}
		vibrationCursorPosition = tmpMousePos;

		// This is 0 at originalFOV and 1 at zoomFOV. At FOV 36.25 it is 0.75, which gives 0.6 +
		// 0.75 * 0.4 = 0.9 intensity while zooming.
		float blurRatioBasedOnCamZoom = (Camera.main.fieldOfView - zoomFOV) / (originalFOV - zoomFOV);
		blurRatioBasedOnCamZoom = 1f - blurRatioBasedOnCamZoom;

		// Vibrate not at all and leave if we don't have a closestPOI yet
		if (closestPOI == -1) {
			vibrationTimer = vibrationMaxTime;
			PadVibrate(0);
			vibrationCursorPosition = new Vector2(-1, -1);
		} else if (blurRatioBasedOnCamZoom > 0.05 && zooming) { // Vibrations & new timer time syncing when camera is in the process of zooming
			vibrationTimer = vibrationMaxTime;
			float intensityMid = vibrationMidIntensity + blurRatioBasedOnCamZoom * (vibrationMaxIntensity - vibrationMidIntensity);
			PadVibrate(intensityMid);
		} else {
			if (cursorIsMoving) { // No vibration during movement
				vibrationTimer = vibrationMaxTime;
			} else if (vibrationTimer > 0) {// Otherwise wait for the timer to reach zero before vibrating
				vibrationTimer -= Time.deltaTime;
			}

			// otherwise vibrate
			float distFactor = (closestPOIDist > blurParams[closestPOI][1]) ? 1f : (closestPOIDist / blurParams[closestPOI][1]);
			// no vibration if the distFactor is above maxDistVibration
			if (distFactor > maxDistVibration || poiFound[closestPOI] || vibrationTimer <= 0) {
				PadVibrate(0);
				distFactor = 1;
			} else {
				// vibrationMid = 0.6 , distFactor = 1, vibrationBase = 0 => 0;
				// vibrationMid = 0.6 , distFactor = 0, vibrationBase = 0 => 0.6 = MID
				float tmpFactor = 1 - distFactor;
				// A distFactor of 0.25 with mid intensity 0.6 gives 0.45.
				PadVibrate(tmpFactor * vibrationMidIntensity);
			}
		}
	}

	/// <summary>
	/// Raises any positive strength below vibrationMinIntensity to that minimum, and forces zero
	/// while the game is paused.
	/// </summary>
	public void PadVibrate(float vibrationIntensity) {
		if (vibrationIntensity > 0 && vibrationIntensity < vibrationMinIntensity) {
			vibrationIntensity = vibrationMinIntensity;
		}

		if (Time.timeScale == 0) {
			vibrationIntensity = 0;
		}
	}
}
