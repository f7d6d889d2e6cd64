/*
 * Holds a font's vertical metrics in thousandths of the font size and turns them into point values
 * for a string format. Each Get method scales its value by GetScaledFontSize, which adjusts the
 * size for subscript or superscript. Clone gives the copy its own font.
 */
using System;

internal class TextMetrics : System.ICloneable
{
	public float Ascent;

	public float Descent;

	public bool Kerned;

	public short HorizontalScale;

	public short VerticalScale;

	public string FontName;

	internal string Text = null;

	public string Language;

	public float FontSize;

	public float CharSpacing;

	public int WordCount;

	public int LineCount;

	public int Leading;

	public float SubScriptScale;

	public float SuperScriptScale;

	private FontResource2 font;

	public float GetAscent(LanvoDex.Graphics.PdfStringFormat format)
	{
		// Ascent 800 at FontSize 12 with no format gives 800 * 0.001 * 12 = 9.6.
		return this.Ascent * 0.001f * this.GetScaledFontSize(format);
	}

	public float GetDescent(LanvoDex.Graphics.PdfStringFormat format)
	{
		return this.Descent * 0.001f * this.GetScaledFontSize(format);
	}

	public float GetLeading(LanvoDex.Graphics.PdfStringFormat format)
	{
		return this.Leading * 0.001f * this.GetScaledFontSize(format);
	}

	public float GetLineHeight(LanvoDex.Graphics.PdfStringFormat format)
	{
		// Abs counts the descent as a positive height whatever its stored sign.
		return this.GetAscent(format) + System.Math.Abs(this.GetDescent(format)) + this.GetLeading(format);
	}

	public float GetScaledFontSize(LanvoDex.Graphics.PdfStringFormat format)
	{
		float num = this.FontSize;
		if (format != null)
		{
			LanvoDex.Graphics.PdfSubSuperScript subSuperScript = format.SubSuperScript;
			if (subSuperScript == LanvoDex.Graphics.PdfSubSuperScript.SubScript)
			{
				// The size is divided by the scale, so a scale below one enlarges it.
				num /= this.SubScriptScale;
			}
			else if (subSuperScript == LanvoDex.Graphics.PdfSubSuperScript.SuperScript)
			{
				num /= this.SuperScriptScale;
			}
		}
		return num;
	}

	public object Clone()
	{
		// MemberwiseClone shares the font reference, so the copy is given its own font copy.
		TextMetrics obj = (TextMetrics)MemberwiseClone();
		obj.SetFont(this.GetFont().Copy());
		return obj;
	}

	public FontResource2 GetFont()
	{
		return this.font;
	}

	public void SetFont(FontResource2 value)
	{
		this.font = value;
	}
}
