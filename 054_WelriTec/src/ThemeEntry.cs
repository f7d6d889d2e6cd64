/*
 * Holds one theme color entry and keeps its Color and hex text in step. Setting BaseColor rewrites
 * the hex text, and setting HexCode parses it back into BaseColor. Parsing normalises long, short
 * and three-digit forms to six hex digits, and falls back to HTML color names when hex parsing
 * fails.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;

internal class ThemeEntry
{
	private string caption;

	private ThemeEntryKind style;

	private Color baseColor;

	private string colorName;

	private string hexCode;

	public Color BaseColor
	{
		get
		{
			return baseColor;
		}
		set
		{
			baseColor = value;
			// Writes the hexCode field, not the HexCode property, so the two setters never call
			// each other back.
			UpdateHexCode(value);
		}
	}

	public string ColorName
	{
		get
		{
			return colorName;
		}
		internal set
		{
			colorName = value;
		}
	}

	public string HexCode
	{
		get
		{
			return hexCode;
		}
		internal set
		{
			hexCode = value;
			// Blank or whitespace-only text keeps the previous BaseColor, while hexCode still
			// stores the new text.
			UpdateBaseColor(hexCode);
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	public ThemeEntryKind Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public ThemeEntry()
	{
	}

	/// <summary>
	/// A shallow copy of all five fields.
	/// </summary>
	internal ThemeEntry Clone()
	{
		return (ThemeEntry)MemberwiseClone();
	}

	private void UpdateHexCode(Color c)
	{
		int num = 0;
		byte b = c.R;
		string text = b.ToString(BookmarkStart.b("", num));
		byte b2 = c.G;
		string text2 = b2.ToString(BookmarkStart.b("", num));
		byte b3 = c.B;
		hexCode = text + text2 + b3.ToString(BookmarkStart.b("", num));
	}

	private void UpdateBaseColor(string value)
	{
		if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(value.Trim()))
		{
			baseColor = ParseHexColor(value);
		}
	}

	private Color ParseHexColor(string color)
	{
		int num = 14;
		color = color.Replace(BookmarkStart.b("", num), string.Empty);
		if (color.Length > 6)
		{
			color = color.Substring(0, 6);
		}
		else if (color.Length == 3)
		{
			// Doubles each digit of a three-digit form: "abc" becomes "aabc", then "aabbc", then
			// "aabbcc".
			color = color.Insert(0, color[0].ToString());
			color = color.Insert(2, color[2].ToString());
			color = color.Insert(4, color[4].ToString());
		}
		else if (color.Length < 6)
		{
			// Other short forms are left-padded to six characters, inserting the padding string
			// once per missing character.
			int count = 6 - color.Length;
			for (int i = 0; i < count; i++)
			{
				color = color.Insert(0, BookmarkStart.b("", num));
			}
		}
		try
		{
			string redHex = color.Substring(0, 2);
			string greenHex = color.Substring(2, 2);
			string blueHex = color.Substring(4, 2);
			int red = int.Parse(redHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int green = int.Parse(greenHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int blue = int.Parse(blueHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return Color.FromArgb(red, green, blue);
		}
		catch
		{
			// Any failure while parsing the hex digits is retried as a named or HTML color.
			return ParseNamedColor(color);
		}
	}

	private Color ParseNamedColor(string color)
	{
		int num = 3;
		// Cuts the text at the first marker and trims it before FromHtml; an unrecognised name
		// returns Color.Empty instead of throwing.
		int index = color.IndexOf(BookmarkStart.b("", num));
		if (index != -1)
		{
			color = color.Remove(index, color.Length - index);
			color = color.Trim();
		}
		try
		{
			return ColorTranslator.FromHtml(color);
		}
		catch
		{
			return Color.Empty;
		}
	}
}
