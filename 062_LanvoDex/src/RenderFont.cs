/*
 * Computes per-character advance widths for text in a font and records which character codes a
 * font subset must contain. Widths come from the glyphs returned by fontViewer, multiplied by font
 * size and an absolute scale. The code-based overload first tries the Widths table, then glyph
 * advances, then GDI+ measurement of text. BuildEncoding fills UsedCharacters and CharMap, and for
 * each new code it tries a chain of key lookups until one yields a glyph. It then adds that glyph
 * to the subset and maps it to the code. GetStyle caches the resolved style in fontStyle.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class RenderFont
{
	public List<float> GetGlyphWidths(PageContentRenderer renderer, StyledText styledText, string text, int length)
	{
		// The sign of the scale is dropped, so a mirrored scale of -100 gives a factor of 1; a
		// glyph with advance 0.5 at size 12 then measures 6.
		float scale = Math.Abs(styledText.ScalePercent() / 100f);
		List<float> list = new List<float>();
		IList<PDFGlyph> glyphs;
		try
		{
			glyphs = this.fontViewer.GetGlyphs(NormalizeWhitespace(text));
		}
		catch (ArgumentOutOfRangeException)
		{
			// A lookup that throws ArgumentOutOfRangeException yields an empty list instead of
			// propagating the exception.
			return list;
		}
		foreach (PDFGlyph item in glyphs)
		{
			float width = item.Advance.X;
			width *= styledText.FontSize;
			width *= scale;
			list.Add(width);
		}
		return list;
	}

	/// <summary>
	/// Same computation as the overload above, but the scale percent and size are passed directly
	/// instead of read from a StyledText.
	/// </summary>
	public List<float> GetGlyphWidths(float scalePercent, int fontSize, string text)
	{
		float scale = Math.Abs(scalePercent / 100f);
		List<float> list = new List<float>();
		IList<PDFGlyph> glyphs;
		try
		{
			glyphs = this.fontViewer.GetGlyphs(NormalizeWhitespace(text));
		}
		catch (ArgumentOutOfRangeException)
		{
			return list;
		}
		foreach (PDFGlyph item in glyphs)
		{
			float width = item.Advance.X;
			width *= (float)fontSize;
			width *= scale;
			list.Add(width);
		}
		return list;
	}

	public List<float> GetGlyphWidths(string codes, string text, float fontSize, float scaleFactor)
	{
		List<float> list = new List<float>();
		// Here scaleFactor is a plain multiplier, not a percentage.
		float scale = Math.Abs(scaleFactor);
		bool useGlyphs = false;
		if (Widths != null)
		{
			for (int i = 0; i < codes.Length; i++)
			{
				float width = this.GetCharWidth(codes[i]);
				// A non-positive table width discards every width gathered so far and switches to
				// glyph advances, but only when IsResolved reports true; otherwise the zero width
				// is kept.
				if (width <= 0f && IsResolved())
				{
					useGlyphs = true;
					break;
				}
				// For example, a table width of 0.6 at size 10 with scale 0.8 gives 4.8.
				width = width * fontSize * scale;
				list.Add(width);
			}
			if (!useGlyphs)
			{
				return list;
			}
			list.Clear();
		}
		if (IsResolved())
		{
			IList<PDFGlyph> glyphs;
			try
			{
				glyphs = fontViewer.GetGlyphs(NormalizeWhitespace(codes));
			}
			catch (ArgumentOutOfRangeException)
			{
				return list;
			}
			foreach (PDFGlyph item in glyphs)
			{
				float width = item.Advance.X;
				width *= fontSize;
				width *= scale;
				list.Add(width);
			}
			return list;
		}
		// As a last resort, each char of text, not of codes, is measured with GDI+ on a 1x1
		// bitmap; these widths are not multiplied by the scale.
		System.Drawing.Font font = ResolveFontWithFallback(fontSize);
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				foreach (char c in text)
				{
					float width = graphics.MeasureString(c.ToString(), font, PointF.Empty, new StringFormat()).Width;
					list.Add(width);
				}
			}
		}
		return list;
	}

	public void BuildEncoding(string codes, string text, FontRegistry registry)
	{
		if (UsedCharacters == null)
		{
			UsedCharacters = new List<char>();
		}
		if (CharMap == null)
		{
			CharMap = new Dictionary<char, char>();
		}
		FontSubset subset = null;
		if (fontViewer != null)
		{
			if (registry != null)
			{
				KeyValuePair<string, string> entry = FallbackEntry();
				subset = (FontSubset)registry.GetEntryValue(entry.Value);
			}
			else
			{
				KeyValuePair<string, string> entry2 = FallbackEntry();
				subset = (FontSubset)FontProvider.GetInstance().GetEntryValue(entry2.Value);
			}
		}
		// Without a subset, the method returns having only created the collections.
		if (subset == null)
		{
			return;
		}
		string decodeString = string.Empty;
		// decodeString is filled only for the subtype from PdfNamedAction.DecryptString when an
		// encoding exists; it is indexed by the same position i as codes.
		if (fontViewer.Subtype == PdfNamedAction.DecryptString("", 0) && fontViewer.Encoding != null)
		{
			decodeString = fontViewer.Encoding.GetDecodeString(fontViewer, text);
		}
		EquatableKey key = null;
		for (int i = 0; i < codes.Length; i++)
		{
			// Each code is handled once per instance, so codes already seen, including in earlier
			// calls, are skipped.
			if (UsedCharacters.IndexOf(codes[i]) >= 0)
			{
				continue;
			}
			UsedCharacters.Add(codes[i]);
			// For encoding type 0, the text-to-code pairing is recorded; a text char that is
			// already mapped skips the code while leaving it in UsedCharacters.
			if (fontViewer != null && fontViewer.Encoding != null && fontViewer.Encoding.Type == 0)
			{
				if (CharMap.ContainsKey(text[i]))
				{
					continue;
				}
				CharMap.Add(text[i], codes[i]);
			}
			// A key counts as empty when it is null, IntBox.Zero or NameKey.Default; each later
			// step runs only while the key is still empty, so earlier sources take precedence.
			key = new IntBox(0);
			if (fontViewer is TTFFont)
			{
				int glyphId = (fontViewer as TTFFont).MapCharToGlyphId(text[i]);
				key = new IntBox(glyphId);
			}
			if (fontViewer.Subtype == PdfNamedAction.DecryptString("", 0) && (key == null || key == IntBox.Zero || key == NameKey.Default))
			{
				CIDFontType2 cidFont = (fontViewer as Type0Font).GetDescendantFont(0) as CIDFontType2;
				if (cidFont != null)
				{
					int glyphId2 = cidFont.MapCharToGlyphId(decodeString[i]);
					// A result of -1 from the CID font skips the code, and its UsedCharacters
					// entry stays in place.
					if (glyphId2 == -1)
					{
						continue;
					}
					key = new IntBox(glyphId2);
				}
				if (key == null || key == IntBox.Zero || key == NameKey.Default)
				{
					key = new IntBox(decodeString[i]);
				}
			}
			if ((key == null || key == IntBox.Zero || key == NameKey.Default) && fontViewer is Type1CFont)
			{
				int glyphId3 = (fontViewer as Type1CFont).MapCharToGlyphId(text[i]);
				key = new IntBox(glyphId3);
			}
			if ((Encoding is Type1Font || Encoding is FontBase2) && (key == null || key == IntBox.Zero || key == NameKey.Default))
			{
				key = new NameKey(SingletonHost.GetInstance().GetGlyphName((int)text[i]));
			}
			if (key == null || key == IntBox.Zero || key == NameKey.Default)
			{
				key = Encoding.Glyphs().FindKey(codes[i]);
			}
			if (key == null || key == IntBox.Zero || key == NameKey.Default)
			{
				if (codes.Length != text.Length)
				{
					key = Encoding.Glyphs().FindKey(codes[i]);
				}
				else
				{
					key = Encoding.Glyphs().FindKey(text[i]);
				}
			}
			if (key == null || key == IntBox.Zero || key == NameKey.Default)
			{
				key = Encoding.Glyphs().FindAlternateKey(codes[i]);
			}
			// When every lookup fails, the code and text char are removed again, so a later call
			// can try them anew.
			if (key == null || (key is NameKey && (key as NameKey).Value() == null) || key == IntBox.Zero || key == NameKey.Default)
			{
				UsedCharacters.Remove(codes[i]);
				CharMap.Remove(text[i]);
				continue;
			}
			GlyphData glyph = Encoding.GetGlyph(key);
			if (glyph == null)
			{
				UsedCharacters.Remove(codes[i]);
				CharMap.Remove(text[i]);
				continue;
			}
			EquatableKey mapped = subset.GetCMap().GetKey(codes[i]);
			// A glyph is added only for codes the subset's CMap does not already map, which gives
			// each code one glyph index.
			if (mapped == null || mapped == IntBox.Zero || mapped == NameKey.Default)
			{
				ushort glyphIndex = subset.AddGlyph(glyph);
				subset.GetCMap().Map(glyphIndex, codes[i]);
			}
		}
	}

	public FontStyle GetStyle()
	{
		// Regular serves as the unresolved marker, so a font whose resolved style is Regular is
		// resolved again on every call.
		if (fontStyle == FontStyle.Regular)
		{
			fontStyle = ResolveFontStyle();
		}
		return fontStyle;
	}
}
