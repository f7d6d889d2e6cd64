/*
 * Holds font measurements in thousandths and turns them into sized values for a string format.
 * Each getter multiplies by 0.001 and by GetScriptScale, which divides FontSize by the superscript
 * or subscript factor when the format asks for one. Clone copies fields memberwise and replaces
 * Font with the result of its ᜂ call.
 */
using System;

internal class FontMetrics2 : ICloneable
{
	public FontMetrics2()
	{
	}
	// глифы TrueType фонтов хранятся в тысячных
	public float Ascent;
	public float Descent;
	internal string FontFamily;
	public int WordCount;
	public int GlyphCount;
	public float SubScriptFactor;
	public float SuperScriptFactor;
	private FontDescriptor font;
	public System.String FontName;
	public bool IsUnderlined;
	public short FirstChar;
	public short LastChar;
	public string Text;
	public float FontSize;
	public float CharacterSpacing;
	public int Leading;
	public float GetAscent(LanvoDex.Graphics.PdfStringFormat format)
	{
		return Ascent * 0.001f * GetScriptScale(format);
	}

	public float GetDescent(LanvoDex.Graphics.PdfStringFormat format)
	{
		return Descent * 0.001f * GetScriptScale(format);
	}

	public float GetLeading(LanvoDex.Graphics.PdfStringFormat format)
	{
		return Leading * 0.001f * GetScriptScale(format);
	}

	public float GetLineHeight(LanvoDex.Graphics.PdfStringFormat format)
	{
		// Descent is taken as absolute, so a negative descent still adds height: Ascent 800,
		// Descent -200, Leading 0, FontSize 10 gives 8 + 2 = 10.
		return GetAscent(format) + Math.Abs(GetDescent(format)) + GetLeading(format);
	}

	public float GetScriptScale(LanvoDex.Graphics.PdfStringFormat format)
	{
		float size = FontSize;
		if (format != null)
		{
			switch (format.SubSuperScript)
			{
				case LanvoDex.Graphics.PdfSubSuperScript.SuperScript:
					// Example: FontSize 12 with SuperScriptFactor 1.5 gives 8; other script values
					// keep FontSize.
					size /= SuperScriptFactor;
					break;
				case LanvoDex.Graphics.PdfSubSuperScript.SubScript:
					size /= SubScriptFactor;
					break;
			}
		}
		return size;
	}

	public object Clone()
	{
		FontMetrics2 copy = (FontMetrics2)MemberwiseClone();
		// Font must be set, or this throws NullReferenceException.
		copy.Font = Font.ᜂ();
		return copy;
	}

	public FontDescriptor Font
	{
		get { return font; }
		set { font = value; }
	}
}
