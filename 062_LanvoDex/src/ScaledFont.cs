using System;
using System.Drawing;

/// <summary>
/// Describes different font styles.
/// </summary>
internal partial class ScaledFont
{
    /// <summary>
    /// Oblique angle.
    /// </summary>
	public const float ItalicAngle = 0.34906587f;

	/// <summary>
	/// Whether the font has been scaled.
	/// </summary>
	private bool modified;

	/// <summary>
	/// The font program this font object contains.
	/// </summary>
	private readonly FontMetrics fontProgram;

	/// <summary>
	/// The size of the text rendered by this font.
	/// </summary>
	private float fontSize;

	/// <summary>
	/// Current style applied to this font.
	/// </summary>
	private readonly FontStyle fontStyle;

	/// <summary>
	/// Ascent of this font.
	/// </summary>
	private float ascent;

	/// <summary>
	/// Descent of this font.
	/// </summary>
	private float descent;

	/// <summary>
	/// Line gap of this font.
	/// </summary>
	private float lineGap;

	/// <summary>
	/// Initializes a new instance of ScaledFont
	/// </summary>
	/// <param name="size">font size</param>
	/// <param name="style">font style</param>
	/// <param name="font">underlying font</param>
	public ScaledFont(float size, FontStyle style, FontMetrics font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("Ⴌ᜛ၞ䰠ᤡᵢ᜕ࢤᡧ", 12));
		}

		fontProgram = font;

		fontSize = size;
		fontStyle = style;

		ascent = fontProgram.ScaleWidth(fontProgram.Ascent, fontSize);
		descent = fontProgram.ScaleWidth(fontProgram.Descent, fontSize);
		lineGap = fontProgram.ScaleWidth(fontProgram.MinX, fontSize);
	}

	/// <summary>
	/// Scales current font according given portion.
	/// </summary>
	/// <param name="factor">a percentage of current size</param>
	public void Scale(float factor)
	{
		fontSize *= factor;
		ascent *= factor;
		descent *= factor;
		lineGap *= factor;

		// font does be changed
		modified = true;
	}

	/// <summary>
	/// Gets corresponding font resource.
	/// </summary>
	public FontMetrics FontProgram
	{
		get { return fontProgram; }
	}

	/// <summary>
	/// Gets whether the font has been scaled.
	/// </summary>
	public bool Modified
	{
		get { return modified; }
	}

	/// <summary>
	/// Gets font style of current font.
	/// </summary>
	public FontStyle Style
	{
		get { return fontStyle; }
	}

	/// <summary>
	/// Gets whether this specified font style is bold mode.
	/// </summary>
	public bool IsBold
	{
		get { return (fontStyle & FontStyle.Bold) != 0; }
	}

	/// <summary>
	/// Gets whether this specified font style includes italic mode.
	/// </summary>
	public bool IsItalic
	{
		get { return (fontStyle & FontStyle.Italic) != 0; }
	}

	/// <summary>
	/// Gets whether bold must be simulated.
	/// </summary>
	public bool SyntheticBold
	{
		get { return IsBold && !fontProgram.Bold; }
	}

	/// <summary>
	/// Gets whether italic must be simulated.
	/// </summary>
	public bool SyntheticItalic
	{
		get { return IsItalic && !fontProgram.Italic; }
	}

	/// <summary>
	/// Gets the name of this font assigned by creator.
	/// </summary>
	public string FamilyName
	{
		get { return fontProgram.FamilyName; }
	}


	/// <summary>
	/// Gets or sets size of this font.
	/// </summary>
	public float Size
	{
		get { return fontSize; }
		set { fontSize = value; }
	}

	/// <summary>
	/// Gets Character height above baseline of this font.
	/// </summary>
	public float Ascent
	{
		get { return ascent; }
	}

	/// <summary>
	/// Gets Character descent below baseline of this font.
	/// </summary>
	public float Descent
	{
		get { return descent; }
	}

	/// <summary>
	/// Gets the sum of ascent and descent of this font.
	/// </summary>
	public float Height
	{
		get { return ascent + descent; }
	}

	/// <summary>
	/// Gets the ascent of this font in integer.
	/// </summary>
	public int RoundedAscent
	{
		get { return Units.MilliUnitsRounded(ascent); }
	}

	
	/// <summary>
	/// Gets the descent of this font in integer. 
	/// </summary>
	public int RoundedDescent
	{
		get { return Units.MilliUnitsRounded(descent); }
	}

	/// <summary>
	/// Gets the height of this font in integer.
	/// </summary>
	public int RoundedHeight
	{
		get { return RoundedAscent + RoundedDescent; }
	}

	/// <summary>
	/// Gets the leading of this font in integer.
	/// </summary>
	public int Leading
	{
		get { return RoundedLineGap - RoundedHeight; }
	}

	/// <summary>
	/// Gets the line gap in integer.
	/// </summary>
	public int RoundedLineGap
	{
		get { return Units.MilliUnitsRounded(lineGap); }
	}

	/// <summary>
	/// Gets the line gap in floating point.
	/// </summary>
	public float LineGap
	{
		get { return lineGap; }
	}

	/// <summary>
	/// Gets a char's width in floating point.
	/// </summary>
	/// <param name="code">the character</param>
	/// <returns>char's width</returns>
	public float CharWidth(int code)
	{
		return fontProgram.MeasureGlyph(code, fontSize);
	}

	/// <summary>
	/// Gets a string's width in floating point.
	/// </summary>
	/// <param name="text">the string</param>
	/// <returns>string's width</returns>
	public float TextWidth(string text)
	{
		return fontProgram.MeasureText(text, fontSize);
	}

	/// <summary>
	/// Gets the size of specified string.
	/// </summary>
	/// <param name="text">the string to be measured</param>
	/// <returns>size of the measured string</returns>
	public SizeF MeasureText(string text)
	{
		return new SizeF(TextWidth(text), Height);
	}

	/// <summary>
	/// Gets a char's width in integer.
	/// </summary>
	/// <param name="code">the character</param>
	/// <returns>char's width</returns>
	public int RoundedCharWidth(int code)
	{
		return Units.MilliUnitsRounded(CharWidth(code));
	}

	/// <summary>
	/// Gets a string's width in integer.
	/// </summary>
	/// <param name="text">the string</param>
	/// <returns>string's width</returns>
	public int RoundedTextWidth(string text)
	{
		return Units.MilliUnitsRounded(TextWidth(text));
	}

	/// <summary>
	/// Compares the given name with the reference family name.
	/// </summary>
	/// <param name="name">The name to test.</param>
	/// <returns>true if the names match; otherwise, false.</returns>
	public static bool IsValidFamily(string name)
	{
		return Utilities.IsSameText(name, LanvoDex.Actions.PdfNamedAction.DecryptString("ᜧ", 19));
	}

	/// <summary>
	/// Gets the scaled kerning of a character pair.
	/// </summary>
	/// <param name="first">the first character</param>
	/// <param name="second">the second character</param>
	/// <returns>scaled kerning</returns>
	public float PairWidth(int first, int second)
	{
		return fontProgram.GetKerningScaled(first, second, fontSize);
	}
}
