/*
 * Measures text for the current font, either as per-glyph bounds and a total size
 * (ComputeGlyphLayout), a single width (MeasureTextWidth, MeasureStringWidth) or a list of
 * per-glyph widths (GetGlyphWidths, GetScaledGlyphWidths). When CurrentFont is set, widths come
 * from its glyph advances after CollapseDuplicates; otherwise they come from GetCharAdvance per
 * character, with fallback fonts or GDI measurement where that yields nothing. An
 * ArgumentOutOfRangeException from glyph lookup ends measuring with whatever was gathered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Render.Font;
using LanvoDex.Actions;
internal partial class FontCatalog
{
	public void ComputeGlyphLayout(PageRenderer2 renderer, string text, double fontSize, out double width, out double height, out Bounds2[] bounds, out bool isSubstituted)
	{
		Font font = null;
		int index = 0;
		char code = '\0';
		float advance = 0;
		float glyphAdvance = 0;
		bool twoByte = false;
		string chars = text;
		float total = 0;
		// Horizontal scaling is a percentage, so 150 becomes 1.5; the sign is dropped.
		float scale = (float)Math.Abs(renderer.Canvas().GetTextState().GetHorizontalScaling() / 100d);
		string encoding = "";
		if (documentContext.ContainsKey2(PdfNamedAction.DecodeString("", 8)))
		{
			encoding = (documentContext.GetItem(PdfNamedAction.DecodeString("", 8)) as PdfName).GetValue();
		}
		// Two-byte mode applies only without CurrentFont, with the matching encoding name and an
		// even length; each character pair is one code, so six characters give three bounds.
		if (CurrentFont == null && encoding == PdfNamedAction.DecodeString("", 8) && text.Length % 2 == 0)
		{
			bounds = new Bounds2[text.Length / 2];
			twoByte = true;
		}
		else
		{
			bounds = new Bounds2[text.Length];
		}
		// These defaults stay in place if measuring stops early on a negative advance.
		height = fontSize;
		width = fontSize;
		isSubstituted = !IsEmbedded();
		if (CurrentFont != null)
		{
			try
			{
				int position = 0;
				IList<LanvoDex.General.Render.Font.PDFGlyph> list = CurrentFont.GetGlyphs(CollapseDuplicates(chars));
				foreach (LanvoDex.General.Render.Font.PDFGlyph item in list)
				{
					glyphAdvance = (float)item.Advance.X;
					// Inside a Type3 glyph, advances above one em are replaced by 0.6 em before
					// scaling.
					if (glyphAdvance > 1f && renderer.inType3Glyph)
					{
						glyphAdvance = 0.6f;
					}
					glyphAdvance *= (float)fontSize;
					bounds[position++] = new Bounds2(glyphAdvance, fontSize, item.Advance.X, item.Advance.Y);
					total += glyphAdvance;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			// After an exception, width is the sum of the glyphs handled before it.
			width = total;
			return;
		}
		font = null;
		index = 0;
		while (index < chars.Length)
		{
			code = chars[index];
			// The first character becomes the high byte and the second the low byte, e.g. 0x01 and
			// 0x41 give 0x0141; index then points at the second character.
			if (index < chars.Length - 1 && twoByte)
			{
				code <<= 8;
				code = (char)(code | (chars[++index] & 0xFF));
			}
			advance = GetCharAdvance(code);
			// A negative advance returns at once, leaving width and height at fontSize and later
			// bounds unset.
			if (advance < 0f)
			{
				return;
			}
			if (advance != 0f)
			{
				if (twoByte)
				{
					// Index sits on the second character of the pair, so index / 2 is the pair
					// number: the pair ending at index 1 is slot 0.
					bounds[index / 2] = new Bounds2(advance * fontSize * scale, fontSize);
				}
				else
				{
					bounds[index] = new Bounds2(advance * fontSize * scale, fontSize);
				}
			}
			else
			{
				// A zero advance is measured with a fallback font instead, created once per call
				// and reused for later characters.
				if (font == null)
				{
					font = GetFallbackFont(Math.Abs((float)fontSize));
				}
				advance = MeasureTextWidth(font, code.ToString());
				if (advance == 0f)
				{
					// If the fallback also reports zero, the character is given one font size of
					// width.
					advance = (float)fontSize;
				}
				if (twoByte)
				{
					bounds[index / 2] = new Bounds2((double)(advance * scale), fontSize);
				}
				else
				{
					bounds[index] = new Bounds2((double)(advance * scale), fontSize);
				}
			}
			total += advance;
			index++;
		}
		// Size and horizontal scaling are applied to the running total once, after the loop.
		total *= (float)fontSize;
		total *= scale;
		width = total;
	}

	public double MeasureTextWidth(ContentStreamRenderer contentRenderer, TextRun4 run, string text, int start)
	{
		float width = 0;
		float scale = Math.Abs(run.HorizontalScale() / 100f);
		int index = 0;
		float charWidth = 0;
		if (CurrentFont != null)
		{
			IList<LanvoDex.General.Render.Font.PDFGlyph> list = null;
			try
			{
				list = CurrentFont.GetGlyphs(CollapseDuplicates(text));
			}
			catch (ArgumentOutOfRangeException)
			{
				return width;
			}
			foreach (LanvoDex.General.Render.Font.PDFGlyph item in list)
			{
				float num = (float)item.Advance.X;
				num *= run.Size();
				num *= scale;
				width += num;
			}
			return width;
		}
		while (index < text.Length)
		{
			charWidth = GetCharAdvance(text[index]);
			if (charWidth < 0f)
			{
				// A negative advance is returned unchanged rather than a width.
				return charWidth;
			}
			width += charWidth;
			index++;
		}
		width *= run.Size();
		width *= scale;
		return width;
	}

	public double MeasureStringWidth(string text, float fontSize, float scale)
	{
		float width = 0;
		float absScale = Math.Abs(scale);
		int index = 0;
		float charWidth = 0;
		// Sources are tried in order: the width table, then symbolic glyphs, then GDI measurement;
		// a zero or negative advance stops summing, and a total that is not positive falls through
		// to the next source.
		if (GlyphWidths != null)
		{
			index = 0;
			while (index < text.Length)
			{
				charWidth = GetCharAdvance(text[index]);
				if (charWidth <= 0f)
				{
					break;
				}
				width += charWidth;
				index++;
			}
			width *= fontSize;
			width *= absScale;
			if (width > 0f)
			{
				return width;
			}
			width = 0f;
		}
		if (IsSymbolic)
		{
			IList<LanvoDex.General.Render.Font.PDFGlyph> list = null;
			try
			{
				list = CurrentFont.GetGlyphs(CollapseDuplicates(text));
			}
			catch (ArgumentOutOfRangeException)
			{
				return width;
			}
			foreach (LanvoDex.General.Render.Font.PDFGlyph item in list)
			{
				float num2 = (float)item.Advance.X;
				num2 *= fontSize;
				num2 *= absScale;
				width += num2;
			}
			return width;
		}
		Font font = CreateMeasuringFont(fontSize);
		// The 1×1 bitmap only supplies a Graphics context for MeasureString; here scale is not
		// applied.
		using (Image image = new Bitmap(1, 1))
		using (Graphics graphics = Graphics.FromImage(image))
		{
			SizeF sizeF = graphics.MeasureString(text, font, PointF.Empty, new StringFormat());
			width = sizeF.Width;
		}
		return width;
	}

	/// <summary>
	/// Returns one scaled width per glyph, or an empty list when glyph lookup throws.
	/// </summary>
	public System.Collections.Generic.List<float> GetGlyphWidths(ContentStreamRenderer contentRenderer, TextRun4 run, string text, int start)
	{
		float scale = Math.Abs(run.HorizontalScale() / 100f);
		List<float> list = new List<float>();
		IList<LanvoDex.General.Render.Font.PDFGlyph> list2 = null;
		try
		{
			list2 = CurrentFont.GetGlyphs(CollapseDuplicates(text));
		}
		catch (ArgumentOutOfRangeException)
		{
			return list;
		}
		foreach (LanvoDex.General.Render.Font.PDFGlyph item in list2)
		{
			float num2 = (float)item.Advance.X;
			num2 *= run.Size();
			num2 *= scale;
			list.Add(num2);
		}
		return list;
	}

	/// <summary>
	/// Same as GetGlyphWidths, but scaling and size are passed in rather than read from a text run.
	/// </summary>
	public System.Collections.Generic.List<float> GetScaledGlyphWidths(float horizontalScale, int fontSize, string text)
	{
		float scale = Math.Abs(horizontalScale / 100f);
		List<float> list = new List<float>();
		IList<LanvoDex.General.Render.Font.PDFGlyph> list2 = null;
		try
		{
			list2 = CurrentFont.GetGlyphs(CollapseDuplicates(text));
		}
		catch (ArgumentOutOfRangeException)
		{
			return list;
		}
		foreach (LanvoDex.General.Render.Font.PDFGlyph item in list2)
		{
			float num3 = (float)item.Advance.X;
			num3 *= fontSize;
			num3 *= scale;
			list.Add(num3);
		}
		return list;
	}
}
