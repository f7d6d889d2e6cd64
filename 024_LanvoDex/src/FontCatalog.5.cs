/*
 * Builds an embedded subset font by resolving each new character of a text run to a glyph in the
 * source font program and registering that glyph in the embedded font's lookup. It also derives a
 * bold/italic style from the font name and prepares glyphs for Type 3 fonts. MapChars relies on
 * CurrentFont, PendingEntry and CharMap, and keeps MappedChars and CharMapping across calls, so
 * each character is normally handled once per catalog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class FontCatalog
{
	/// <summary>
	/// text and rawText are read at the same index, so rawText must be at least as long as text.
	/// Each lookup strategy below runs only while the code is still unmapped, so their order sets
	/// the priority.
	/// </summary>
	public void MapChars(string text, string rawText, FontCache fontCache)
	{
		if (MappedChars == null)
		{
			MappedChars = new List<char>();
		}
		if (CharMapping == null)
		{
			CharMapping = new Dictionary<char, char>();
		}
		// The embedded font comes from the given cache, or from the FontFactory3 instance when
		// none is passed, keyed by PendingEntry.Value; without a current font or an embedded font
		// nothing is mapped.
		EmbeddedFont embeddedFont = null;
		if (CurrentFont != null)
		{
			if (fontCache != null)
			{
				embeddedFont = (EmbeddedFont)fontCache.GetFont(PendingEntry.Value);
			}
			else
			{
				embeddedFont = (EmbeddedFont)FontFactory3.GetInstance().GetFont(PendingEntry.Value);
			}
		}
		if (embeddedFont == null)
		{
			return;
		}
		// decoded is filled only for the subtype tested here when an encoding exists, and it is
		// indexed like text further down.
		string decoded = string.Empty;
		if (CurrentFont.Subtype == PdfNamedAction.b("", 6) && CurrentFont.Encoding != null)
		{
			decoded = CurrentFont.Encoding.GetDecodeString(CurrentFont, CollapseDuplicates(rawText));
		}
		for (int index = 0; index < text.Length; index++)
		{
			// The character is recorded before it is resolved; the failure paths below remove it
			// again so a later call can retry.
			if (MappedChars.IndexOf(text[index]) >= 0)
			{
				continue;
			}
			MappedChars.Add(text[index]);
			if (CurrentFont != null && CurrentFont.Encoding != null && CurrentFont.Encoding.Type == PdfEncodingType.Custom)
			{
				// With a custom encoding, a raw code that is already paired keeps its first text
				// character, and the new character is left in MappedChars.
				if (CharMapping.ContainsKey(rawText[index]))
				{
					continue;
				}
				CharMapping.Add(rawText[index], text[index]);
			}
			ComparableElement code = new ElementIdentity(0);
			if (CurrentFont is TTFFont)
			{
				int glyphCode = (CurrentFont as TTFFont).GetGlyphCode(rawText[index]);
				code = new ElementIdentity(glyphCode);
			}
			// Composite fonts resolve through a CIDFontType2 descendant; a glyph index of -1 skips
			// the character but leaves it in MappedChars, so it is not retried.
			if (CurrentFont.Subtype == PdfNamedAction.b("", 6) && IsUnmapped(code))
			{
				CIDFontType2 cidFont = (CurrentFont as Type0Font).GetDescendantFont(0) as CIDFontType2;
				if (cidFont != null)
				{
					char glyphChar = decoded[index];
					if (CurrentFont.Encoding != null)
					{
						glyphChar = CurrentFont.Encoding.GetCode(decoded[index]);
					}
					int glyphIndex = cidFont.GetGlyphIndex(glyphChar);
					if (glyphIndex == -1)
					{
						continue;
					}
					code = new ElementIdentity(glyphIndex);
				}
				if (IsUnmapped(code))
				{
					code = new ElementIdentity(decoded[index]);
				}
			}
			if (IsUnmapped(code) && CurrentFont is Type1CFont)
			{
				int glyphCode = (CurrentFont as Type1CFont).GetGlyphCode(rawText[index]);
				code = new ElementIdentity(glyphCode);
			}
			// For these font programs the code is a glyph name built from the raw code, falling
			// back to the text character when that name has no glyph.
			if ((CharMap is DataProvider || CharMap is Type1Font || CharMap is TrueTypeFont) && IsUnmapped(code))
			{
				code = new CharWrapper(CharEncoder.GetInstance().Encode((int)rawText[index]));
				if (CharMap.GetGlyph(code) == null)
				{
					code = new CharWrapper(CharEncoder.GetInstance().Encode((int)text[index]));
				}
			}
			if (IsUnmapped(code))
			{
				code = CharMap.CmapTable().Map(text[index]);
			}
			// The text character was already tried just above; when both strings have equal length
			// the raw code is tried instead, e.g. text "ab" with rawText "ab" maps rawText[index].
			if (IsUnmapped(code))
			{
				if (text.Length != rawText.Length)
				{
					code = CharMap.CmapTable().Map(text[index]);
				}
				else
				{
					code = CharMap.CmapTable().Map(rawText[index]);
				}
			}
			if (IsUnmapped(code))
			{
				code = CharMap.CmapTable().MapUnicode(text[index]);
			}
			// A CharWrapper without a name counts as a failure, like the unmapped sentinels.
			if (code == null || (code is CharWrapper && (code as CharWrapper).GetName() == null) || code == ElementIdentity.Zero || code == CharWrapper.Empty)
			{
				MappedChars.Remove(text[index]);
				CharMapping.Remove(rawText[index]);
				continue;
			}
			// When the code has no glyph, a Unicode lookup is tried, and used only if it yields a
			// named CharWrapper.
			DocumentModel glyph = CharMap.GetGlyph(code);
			if (glyph == null)
			{
				code = CharMap.CmapTable().MapUnicode(text[index]);
				if (code is CharWrapper && (code as CharWrapper).GetName() != null)
				{
					glyph = CharMap.GetGlyph(code);
				}
			}
			if (glyph == null)
			{
				MappedChars.Remove(text[index]);
				CharMapping.Remove(rawText[index]);
				continue;
			}
			// The glyph is added only when the embedded lookup has no entry for the character, and
			// the returned glyph id is mapped back to it, so repeats do not add duplicates.
			ComparableElement existing = embeddedFont.GetGlyphLookup().Map(text[index]);
			if (IsUnmapped(existing))
			{
				ushort glyphId = embeddedFont.AddGlyph(glyph);
				embeddedFont.GetGlyphLookup().Map(glyphId, text[index]);
			}
		}
	}

	/// <summary>
	/// Treats null and the ElementIdentity.Zero and CharWrapper.Empty sentinels as no result.
	/// </summary>
	private static bool IsUnmapped(ComparableElement code)
	{
		return code == null || code == ElementIdentity.Zero || code == CharWrapper.Empty;
	}

	public FontStyle Style
	{
		get
		{
			if (fontStyle == FontStyle.Regular)
			{
				fontStyle = ParseStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// Without the name entry the style is Regular. If the name holds one of three markers, only
	/// the part after it is searched; splitting keeps element 1, so "A-B-C" searches "B" only.
	/// Otherwise the whole name, after one replacement, is searched.
	/// </summary>
	private FontStyle ParseStyle()
	{
		int num11 = 19;
		FontStyle style = FontStyle.Regular;
		if (!documentContext.ContainsKey2(PdfNamedAction.b("", num11)))
		{
			return style;
		}
		PdfName fontName = PdfStringHelpers.ConvertToPdfName(documentContext.GetItem(PdfNamedAction.b("", num11)));
		string name = fontName.GetValue();
		name = PdfStringHelpers.UnescapeHexNames(name);
		if (name.Contains(PdfNamedAction.b("", num11)) || name.Contains(PdfNamedAction.b("", num11)) || name.Contains(PdfNamedAction.b("", num11)))
		{
			string suffix = string.Empty;
			if (name.Contains(PdfNamedAction.b("", num11)))
			{
				suffix = name.Split('-')[1];
			}
			else if (name.Contains(PdfNamedAction.b("", num11)))
			{
				suffix = name.Split(',')[1];
			}
			else if (name.Contains(PdfNamedAction.b("", num11)))
			{
				int position = name.IndexOf(PdfNamedAction.b("", num11));
				suffix = name.Substring(position + 3);
			}
			if (suffix.Contains(PdfNamedAction.b("", num11)) || suffix.Contains(PdfNamedAction.b("", num11)))
			{
				style |= FontStyle.Italic;
			}
			if (suffix.Contains(PdfNamedAction.b("", num11)) || suffix.Contains(PdfNamedAction.b("", num11)) || suffix.Contains(PdfNamedAction.b("", num11)) || suffix.Contains(PdfNamedAction.b("", num11)))
			{
				style |= FontStyle.Bold;
			}
			return style;
		}
		string styleName = name;
		styleName = styleName.Replace(PdfNamedAction.b("", num11), PdfNamedAction.b("", num11));
		if (styleName.Contains(PdfNamedAction.b("", num11)) || styleName.Contains(PdfNamedAction.b("", num11)))
		{
			style |= FontStyle.Italic;
		}
		if (styleName.Contains(PdfNamedAction.b("", num11)) || styleName.Contains(PdfNamedAction.b("", num11)))
		{
			style |= FontStyle.Bold;
		}
		return style;
	}

	/// <summary>
	/// Applies only to Type 3 fonts: it passes the glyph source and the renderer's spacing, then
	/// loads the run's glyphs, ignoring ArgumentOutOfRangeException so the call still returns
	/// normally.
	/// </summary>
	internal void ApplyGlyphSettings(ContentStreamRenderer renderer, TextRun4 run, Graphics graphics)
	{
		if (CurrentFont is Type3Font)
		{
			Type3Font type3Font = CurrentFont as Type3Font;
			type3Font.GraphicsFactory = GlyphSource;
			type3Font.CharacterSpacing = renderer.TextLeading2();
			try
			{
				CurrentFont.GetGlyphs(CollapseDuplicates(run.Text()));
			}
			catch (ArgumentOutOfRangeException)
			{
			}
		}
	}

	/// <summary>
	/// Callers must ensure CurrentFont is a Type3Font before calling.
	/// </summary>
	internal void LoadGlyphs(string text)
	{
		(CurrentFont as Type3Font).GraphicsFactory = GlyphSource;
		try
		{
			CurrentFont.GetGlyphs(CollapseDuplicates(text));
		}
		catch (ArgumentOutOfRangeException)
		{
		}
	}
}
