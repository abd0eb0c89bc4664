/*
 * Style holds a font size and colour. TextLine pairs a Style with a Loc whose key is the given
 * string, and its text returns that Loc's txt.
 */
using UnityEngine;

public class Style {
	private float m_fontSize = 1.0f;
	private Color m_color = Color.yellow;

	public Style(float styleFontSize, Color styleColor) {
		m_fontSize = styleFontSize;
		m_color = styleColor;
	}

	public float fontSize {
		// The setter clamps to the range 0.01–1, but the constructor does not. A size of 2 stays 2
		// when passed to the constructor, while the setter turns it into 1.
		get { return m_fontSize; } set { m_fontSize = Mathf.Clamp(value, 0.01f, 1.0f); }
	}
	public Color color {
		get { return m_color; } set { m_color = value; }
	}
}

public class TextLine {
	private Style m_style;
	private Loc m_loc = new Loc();

	public TextLine(Style textStyle, string textStr) {
		m_style = textStyle;
		m_loc.key = textStr;
	}

	public Style style { get { return m_style; } }
	public string text { get { return m_loc.txt; } }
}
