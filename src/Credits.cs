/*
 * Parses a credits text resource into two lists: style definitions and display lines. Load reads
 * the resource line by line. Each line starting with "Style" becomes a Style built from its
 * bracketed fontSize and color fields, and every other line becomes a TextLine, optionally
 * prefixed by a style index and '>'. Styles are numbered in the order they are read, so a text
 * line can only use a style defined on an earlier line; an index that is too high leaves its style
 * null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Galnovo;

public class Credits
{
    private const string STR_STYLE = "Style";
    private const string STR_FONT_SIZE = "fontSize";
    private const string STR_COLOR = "color";

    /// <summary>
    /// Only Load fills these lists, and it clears them first; the properties below hand out these
    /// same list objects.
    /// </summary>
    private List<Style>     m_styles;
    private List<TextLine>  m_texts;

    public Credits()
    {
        m_styles = new List<Style>();
        m_texts = new List<TextLine>();
    }

    public List<Style> styles
    {
        get { return m_styles; }
    }

    public List<TextLine> texts
    {
        get { return m_texts; }
    }

    /// <summary>
    /// Splits text on one separator, trimming each piece and dropping empty ones, so "a==b" and
    /// "a=b" both give ["a","b"] and a trailing separator adds nothing. Null or empty text gives an
    /// empty list.
    /// </summary>
    private List<string> GetDelimitedFields(string text, char separator)
    {
        List<string> fields = new List<string>();
        if (string.IsNullOrEmpty(text))
        {
            return fields;
        }

        int length = text.Length;
        int index_start = -1;
        int index_end = -1;
        int index_last = (length - 1);
        for (int i = 0; i < text.Length; ++i)
        {
            // The last character closes the current field even when it is not a separator, so the
            // final piece is kept.
            if (text[i] == separator || i >= index_last)
            {
                if (index_start == -1 && text[i] != separator)
                {
                    index_start = i;
                }
                if (index_start != -1)
                {
                    index_end =  ((text[i] == separator) ? i-1 : i);
                    fields.Add(text.Substring(index_start, (index_end - index_start + 1)).Trim());
                }
                index_start = -1;
            }
            else
            {
                if (index_start == -1)
                {
                    index_start = i;
                }
            }
        }
        
        return fields;
    }

    /// <summary>
    /// Returns the trimmed text between the first opening delimiter (delimiters[0]) at or after pos
    /// and the next closing delimiter (delimiters[1]), and moves pos onto that closer so the next
    /// call continues from there. For "Style [fontSize=32] [color=...]" from pos 0 it returns
    /// "fontSize=32". Returns null for empty text, fewer than two delimiters, or no complete pair
    /// left.
    /// </summary>
    private string GetDelimitedField(string text, ref int pos, params char[] delimiters)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        if (delimiters == null)
        {
            return null;
        }
        
        if (delimiters.Length < 2)
        {
            return null;
        }

        int index_start = -1;
        int index_end = -1;
        int length = text.Length;
        int max_index = (length - 1);

        for (int i = pos; i < text.Length; ++i)
        {
            if (text[i] == delimiters[0] || text[i] == delimiters[1])
            {
                if (text[i] == delimiters[0])
                {
                    // Only the first opener counts; later openers before the closer stay inside
                    // the field, so "[a[b]" yields "a[b".
                    if (index_start == -1)
                    {
                        index_start = (i + 1);
                    }
                }
                else
                {
                    if (text[i] == delimiters[1])
                    {
                        // A closer seen before any opener is ignored, which lets the next search
                        // start on the previous closer.
                        if (index_start != -1)
                        {
                            index_end = (i - 1);
                        }
                    }
                }

                if ((index_start != -1) && (index_end != -1))
                {
                    // An opener on the last character never forms a field.
                    if (index_start < max_index && index_end <= max_index)
                    {
                        string field = text.Substring(index_start, (index_end-index_start + 1));
                        field = field.Trim();
                        pos = index_end + 1;
                        return field;
                    }
                }
            }
        }

        pos = (pos + text.Length);
        return null;
    }

    private string GetDelimitedField(string text, params char[] delimiters)
    {
        int pos = 0;
        return GetDelimitedField(text, ref pos, delimiters);
    }

    /// <summary>
    /// Reads the number after '=' in invariant culture, so "fontSize = 32" gives 32; with no value
    /// after '=' the size is 0.
    /// </summary>
    private float ParseFontSize(string field)
    {
        List<string> fields = GetDelimitedFields(field, '=');
        if (fields.Count > 1)
        {
            float fontSize = float.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
            return fontSize;
        }
       
        return 0.0f;
    }

    /// <summary>
    /// Expects "color = {r, g, b, a}": "{1, 0.5, 0, 1}" splits into "{1", "0.5", "0", "1}", and the
    /// braces are trimmed from the first and last parts. Fewer than four components, or no '='
    /// value, give white.
    /// </summary>
    private Color ParseColor(string field)
    {
        List<string> fields = GetDelimitedFields(field, '=');
        if (fields.Count > 1)
        {
            fields = GetDelimitedFields(fields[1], ',');
        }
        else
        {
            fields = null;
        }

        if ((fields != null) && (fields.Count > 3))
        {
            float r = float.Parse(fields[0].TrimStart(new char[] { '{', ' ' }), System.Globalization.CultureInfo.InvariantCulture);
            float g = float.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
            float b = float.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture);
            float a = float.Parse(fields[3].TrimEnd(new char[] { '}', ' ' }), System.Globalization.CultureInfo.InvariantCulture);
            return new Color(r, g, b, a);
        }

        return Color.white;
    }

    private void ParseStyle(string style)
    {
        if (string.IsNullOrEmpty(style))
        {
            return;
        }
        
        int pos = 0;
        string field = null;
        float fontSize = 0.0f;
        Color color = Color.white;
        // Fields are read left to right, so a repeated key keeps its last value; unknown keys are
        // skipped.
        while ((field = GetDelimitedField(style, ref pos, '[', ']')) != null)
        {
            if (field.StartsWith(STR_FONT_SIZE))
            {
                fontSize = ParseFontSize(field);
            }
            else
            if (field.StartsWith(STR_COLOR))
            {
                color = ParseColor(field);
            }
        }
        // A style is added even with no recognised fields, which keeps later indices matching the
        // order of Style lines.
        m_styles.Add(new Style(fontSize, color));
    }
    
    /// <summary>
    /// "2 &gt; Thanks" uses style 2 with the text "Thanks". A line with no '&gt;' keeps its whole
    /// text and gets MaxValue as its index, so it has no style. Any text after a second '&gt;' is
    /// dropped.
    /// </summary>
    private void ParseText(string text)
    {
        List<string> fields = GetDelimitedFields(text, '>');
        if (fields.Count < 1)
        {
            // Blank lines still add an empty entry, so they show as gaps in the scroll.
            m_texts.Add(new TextLine(null, string.Empty));
            return;
        }

        int styleIndex = (fields.Count > 1) ? Convert.ToInt32(fields[0]) : Int32.MaxValue;
        string line = ((fields.Count > 1) ? fields[1] : fields[0]);
        Style style = (styleIndex < m_styles.Count) ? m_styles[styleIndex] : null;
        m_texts.Add(new TextLine(style, line));
    }

    private void ParseLine(string line)
    {
        // The prefix test is case-sensitive, and any credit text starting with "Style" is read as
        // a style definition.
        if (line.StartsWith(STR_STYLE))
        {
            ParseStyle(line);
        }
        else
        {
            ParseText(line);
        }
    }

    /// <summary>
    /// Clears the previous data first, so a null or empty name, or an asset that does not load,
    /// leaves both lists empty.
    /// </summary>
    public void Load(string filename)
    {
        m_styles.Clear();
        m_texts.Clear();
        if (string.IsNullOrEmpty(filename))
        {
            return;
        }
        
        TextAsset ta = LoadFreezeChecker.ResourcesLoad<TextAsset>(filename);
        MemoryStream stream = (ta != null) ? new MemoryStream(ta.bytes) : null;
        StreamReader reader = (stream != null) ? new StreamReader(stream) : null;
        if (reader != null)
        {
            string line = null;
            while ((line = reader.ReadLine()) != null)
            {
                // Only spaces are trimmed; tabs stay in the text.
                ParseLine(line.Trim(new char[] { ' ' }));
            }
        }
        if (reader != null)
        {
            reader.Close();
        }
        if (stream != null)
        {
            stream.Close();
        }
    }
}
