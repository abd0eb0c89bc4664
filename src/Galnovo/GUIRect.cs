/*
 * Keeps a screen rectangle both in pixels and as fractions of the screen, and holds the two in
 * step. The mode decides which of the two is kept when the resolution changes. Every pixel getter
 * first checks whether the screen size differs from the last recorded one. If it does, both rects
 * are rebuilt from the kept form. Setters write one side and derive the other from the current
 * screen size.
 */
namespace Galnovo
{
public class GUIRect {
	// MAGIC NUMBERS
	public enum MODE {
		/// <summary>
		/// Pixel values are kept across a resolution change and the fractions are recomputed.
		/// </summary>
		FIXED_SIZE = 0,
		/// <summary>
		/// Fractions of the screen are kept and the pixel values are recomputed.
		/// </summary>
		SCR_RELATIVE = 1
	}

	// MEMBER VARIABLES
	//----------------------------
	private MODE m_mode = MODE.SCR_RELATIVE;
	/// <summary>
	/// x and width are fractions of Screen.width, and y and height are fractions of Screen.height,
	/// so a width of 0.5 is half the screen.
	/// </summary>
	private UnityEngine.Rect m_rectRel = new UnityEngine.Rect ();
	private UnityEngine.Rect m_rectPix = new UnityEngine.Rect ();

	/// <summary>
	/// This is the screen size the two rects were last synced to, and MonitorScrSize compares
	/// against it. The constructor overwrites these starting values.
	/// </summary>
	private int m_scrW = UnityEngine.Screen.width;
	private int m_scrH = UnityEngine.Screen.height;

	//----------------------------
	public GUIRect (float x, float y, float w, float h, MODE userMode) {
		// The arguments are read as pixels or as fractions depending on the mode, and the other
		// form is worked out at the current resolution. For example, relative (0.25, 0.5, 0.5,
		// 0.1) at 1920x1080 gives pixels (480, 540, 960, 108).
		if (userMode == MODE.FIXED_SIZE) {
			m_rectPix = new UnityEngine.Rect(x, y, w, h);
			m_rectRel = PixToRel (m_rectPix);
		} else {
			m_rectRel = new UnityEngine.Rect(x, y, w, h);
			m_rectPix = RelToPix (m_rectRel);
		}

		m_mode = userMode;
		m_scrW = UnityEngine.Screen.width;
		m_scrH = UnityEngine.Screen.height;
	}

	//----------------------------
	static UnityEngine.Rect PixToRel (UnityEngine.Rect rect) {
		// This divides by the current screen size, so a fixed x and y of (192, 108) at 1920x1080
		// become (0.1, 0.1).
		return new UnityEngine.Rect (
			rect.x / UnityEngine.Screen.width, 
			rect.y / UnityEngine.Screen.height,
			rect.width / UnityEngine.Screen.width,
			rect.height / UnityEngine.Screen.height
			);
	}

	//----------------------------
	static UnityEngine.Rect RelToPix (UnityEngine.Rect rect) {
		return new UnityEngine.Rect (
			rect.x * UnityEngine.Screen.width, 
			rect.y * UnityEngine.Screen.height,
			rect.width * UnityEngine.Screen.width,
			rect.height * UnityEngine.Screen.height
			);
	}

	//----------------------------
	private void MonitorScrSize () {
		// when the resolution changes, the rect is rebuilt from the values of its current mode
		if (m_scrW != UnityEngine.Screen.width || m_scrH != UnityEngine.Screen.height) {
			// Building a temporary GUIRect reuses the constructor's conversion at the new
			// resolution. Going to 1280x720, relative (0.25, 0.5, 0.5, 0.1) gives pixels (320,
			// 360, 640, 72). A fixed rect at x 192 keeps 192, and its relative x becomes 0.15.
			GUIRect scaled;

			if (mode == MODE.FIXED_SIZE) {
				scaled = new GUIRect(m_rectPix.x, m_rectPix.y, m_rectPix.width, m_rectPix.height, MODE.FIXED_SIZE);
			}
			else {
				scaled = new GUIRect(m_rectRel.x, m_rectRel.y, m_rectRel.width, m_rectRel.height, MODE.SCR_RELATIVE);
			}

			// now that it's been re-scaled, I pick up my new re-scaled x,y,w,h
			m_rectPix = scaled.m_rectPix;
			m_rectRel = scaled.m_rectRel;

			// and I take note of my new screenwidth
			m_scrW = UnityEngine.Screen.width;
			m_scrH = UnityEngine.Screen.height;
		}
	}
	

	/// <summary>
	/// Each property read runs the resize check, so the Rect matches the current resolution. A null
	/// GUIRect converts to an all-zero Rect instead of throwing.
	/// </summary>
	static public implicit operator UnityEngine.Rect (GUIRect coords) 
	{
		if (coords != null)
			return new UnityEngine.Rect (coords.x, coords.y, coords.w, coords.h);
		else
			return new UnityEngine.Rect();
	}

	//----------------------------
	// read - write - properties: 

	public MODE mode {
		get { return m_mode; }
		// Nothing is converted here; since both rects are kept in step, switching the mode only
		// changes which one survives the next resize.
		set { m_mode = value; }
	}
	public bool pixMode {
		get { return m_mode == MODE.FIXED_SIZE; }
	}
	public bool relMode {
		get { return m_mode == MODE.SCR_RELATIVE; }
	}
	public float x { 
		get {
			MonitorScrSize();
			// In relative mode the pixel value is recomputed from the fraction, not read from
			// m_rectPix; after the resize check the two agree.
			return (pixMode) ? 
				m_rectPix.x :
				m_rectRel.x * UnityEngine.Screen.width;
		}
	}
	public float y { 
		get {
			MonitorScrSize();
			return (pixMode) ? 
				m_rectPix.y :
				m_rectRel.y * UnityEngine.Screen.height;
		}
	}
	public float w { 
		get {
			MonitorScrSize();
			return (pixMode) ? 
				m_rectPix.width :
				m_rectRel.width * UnityEngine.Screen.width;
		}
	}
	public float h { 
		get {
			MonitorScrSize();
			return (pixMode) ? 
				m_rectPix.height :
				m_rectRel.height * UnityEngine.Screen.height;
		}
	}
	public UnityEngine.Vector2 center {
		get {
			MonitorScrSize();
			// Each of x, y, w and h runs the resize check again. The Vector3 is narrowed to the
			// Vector2 return type, which drops z.
			return new UnityEngine.Vector3 (x + w * 0.5f, y + h * 0.5f);
		}
	}

	//----------------------------
	public float xpix {
		// This returns the stored pixel value after the resize check, whatever the mode.
		get {
			MonitorScrSize ();
			return m_rectPix.x;
		}
		set {
			// Writing a pixel value also updates the fraction at the current screen size, so a
			// later resize in either mode starts from matching values.
			m_rectPix.x = value;
			m_rectRel.x = value / UnityEngine.Screen.width;
		}
	}
	//----------------------------
	public float ypix {
		get {
			MonitorScrSize ();
			return m_rectPix.y;
		}
		set {
			m_rectPix.y = value;
			m_rectRel.y = value / UnityEngine.Screen.height;
		}
	}
	//----------------------------
	public float wpix {
		get {
			MonitorScrSize ();
			return m_rectPix.width;
		}
		set {
			m_rectPix.width = value;
			m_rectRel.width = value / UnityEngine.Screen.width;
		}
	}
	//----------------------------
	public float hpix {
		get {
			MonitorScrSize ();
			return m_rectPix.height;
		}
		set {
			m_rectPix.height = value;
			m_rectRel.height = value / UnityEngine.Screen.height;
		}
	}
	//----------------------------
	//----------------------------
	public float xrel {
		set {
			// The relative side has setters only; reads go through x, y, w and h, which return
			// pixels.
			m_rectRel.x = value;
			m_rectPix.x = value * UnityEngine.Screen.width;
		}
	}
	//----------------------------
	public float yrel {
		set {
			m_rectRel.y = value;
			m_rectPix.y = value * UnityEngine.Screen.height;
		}
	}
	//----------------------------
	public float wrel {
		set {
			m_rectRel.width = value;
			m_rectPix.width = value * UnityEngine.Screen.width;
		}
	}
	//----------------------------
	public float hrel {
		set {
			m_rectRel.height = value;
			m_rectPix.height = value * UnityEngine.Screen.height;
		}
	}
	//----------------------------
}
}
