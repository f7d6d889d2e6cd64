/*
 * Resolves System.Drawing fonts for character formats and text ranges during layout. GetFont and
 * the range methods pass a format or range down to character-level resolution, which picks a face
 * name by character category, computes a size, adjusts the underline bit and builds the font.
 * ResolveFont checks a shared cache keyed by lowercased name, size and style suffix. When the
 * created font's name does not match the request, it falls back first to an alternate name and
 * then to registered private font collections. New fonts are cached under the key of the name they
 * actually received.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver
	: DocumentLayouter, IDisposable
{
	#region Methods
	/// <summary>
	/// Merges the format's style flags into style. Each of bold, italic, strikeout and underline is
	/// cleared when the format lacks it and set when the format has it, so those four bits end up
	/// equal to the format's and any other bits are kept. Example: style Bold|Underline with format
	/// Italic gives Italic.
	/// </summary>
	private void ApplyFontStyle(CharacterFormat format, ref FontStyle style)
	{
		FontStyle formatStyle = format.FontStyleEx;
		if ((style & FontStyle.Bold) == FontStyle.Bold && (formatStyle & FontStyle.Bold) != FontStyle.Bold)
		{
			style &= ~FontStyle.Bold;
		}
		if ((style & FontStyle.Italic) == FontStyle.Italic && (formatStyle & FontStyle.Italic) != FontStyle.Italic)
		{
			style &= ~FontStyle.Italic;
		}
		if ((style & FontStyle.Strikeout) == FontStyle.Strikeout && (formatStyle & FontStyle.Strikeout) != FontStyle.Strikeout)
		{
			style &= ~FontStyle.Strikeout;
		}
		if ((style & FontStyle.Underline) == FontStyle.Underline && (formatStyle & FontStyle.Underline) != FontStyle.Underline)
		{
			style &= ~FontStyle.Underline;
		}
		if ((formatStyle & FontStyle.Bold) == FontStyle.Bold)
		{
			style |= FontStyle.Bold;
		}
		if ((formatStyle & FontStyle.Italic) == FontStyle.Italic)
		{
			style |= FontStyle.Italic;
		}
		if ((formatStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
		{
			style |= FontStyle.Strikeout;
		}
		if ((formatStyle & FontStyle.Underline) == FontStyle.Underline)
		{
			style |= FontStyle.Underline;
		}
	}
	private string GetStyleSuffix(FontStyle style)
	{
		// Underline and strikeout are masked off so the switch sees only the bold/italic
		// combination; Regular or any other value leaves result empty before the decorations are
		// appended.
		FontStyle fontStyle = style & ~FontStyle.Underline;
		fontStyle &= ~FontStyle.Strikeout;
		string result = string.Empty;
		switch (fontStyle)
		{
		case FontStyle.Bold:
			result = BookmarkStart.GetString(string.Empty, 18);
			break;
		case FontStyle.Italic:
			result = BookmarkStart.GetString(string.Empty, 18);
			break;
		case FontStyle.Bold | FontStyle.Italic:
			result = BookmarkStart.GetString(string.Empty, 18);
			break;
		}
		// Decorations are appended after the bold/italic part, with a different piece depending on
		// whether anything precedes them.
		if ((style & FontStyle.Underline) == FontStyle.Underline)
		{
			if (string.IsNullOrEmpty(result))
			{
				result += BookmarkStart.GetString(string.Empty, 18);
			}
			else
			{
				result += BookmarkStart.GetString(string.Empty, 18);
			}
		}
		if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
		{
			if (string.IsNullOrEmpty(result))
			{
				result += BookmarkStart.GetString(string.Empty, 18);
			}
			else
			{
				result += BookmarkStart.GetString(string.Empty, 18);
			}
		}
		return result;
	}
	private string GetStyleName(FontStyle style)
	{
		bool isBold = (style & FontStyle.Bold) == FontStyle.Bold;
		bool isItalic = (style & FontStyle.Italic) == FontStyle.Italic;
		// Bold-and-italic is tested first so the combined case is not taken by the bold-only
		// branch; underline and strikeout are ignored, and a style with neither bold nor italic
		// yields an empty string.
		if (isBold && isItalic)
		{
			return BookmarkStart.GetString(string.Empty, 17);
		}
		if (isBold)
		{
			return BookmarkStart.GetString(string.Empty, 17);
		}
		if (isItalic)
		{
			return BookmarkStart.GetString(string.Empty, 17);
		}
		return string.Empty;
	}
	private string BuildFontKey(string fontName, float fontSize, FontStyle fontStyle)
	{
		if (fontName == null)
		{
			throw new ArgumentNullException(BookmarkStart.GetString(string.Empty, 11));
		}
		// Lowercasing makes the key case-insensitive on the family name; the size is appended with
		// current-culture float formatting.
		return fontName.ToLower() + BookmarkStart.GetString(string.Empty, 11) + fontSize + GetStyleSuffix(fontStyle);
	}
	private Font CreateFont(string fontName, float fontSize, FontStyle fontStyle, CharacterFormat format)
	{
		return ResolveFont(fontName, fontName, fontSize, fontStyle);
	}
	private Font ResolveFont(string fontName, string altFontName, float fontSize, FontStyle fontStyle)
	{
		// A cache hit on the requested name returns without creating a font.
		string key = BuildFontKey(fontName, fontSize, fontStyle);
		if (GetFontCache().ContainsKey(key))
		{
			return GetFontCache()[key];
		}
		Font newFont = FontFactory.CreateFont(fontName, fontSize, fontStyle);
		string text = fontName.ToLower();
		// The created font counts as a miss when its lowercased name equals a fixed string or
		// differs from the request, meaning another face was substituted. altFontName is tried
		// only when it is non-empty and differs case-sensitively from fontName.
		if (newFont.Name.ToLower() == BookmarkStart.GetString(string.Empty, 13) || !newFont.Name.ToLower().Equals(text))
		{
			if (!string.IsNullOrEmpty(altFontName) && !fontName.Equals(altFontName))
			{
				newFont = FontFactory.CreateFont(altFontName, fontSize, fontStyle);
				text = altFontName.ToLower();
			}
		}
		// If it still mismatches and private fonts are registered, the family plus style name is
		// looked up first, then the bare family; the first family of the matching collection is
		// used.
		if ((newFont.Name.ToLower() == BookmarkStart.GetString(string.Empty, 13) || !newFont.Name.ToLower().Equals(text))
			&& GetPrivateFonts().Count > 0)
		{
			string familyName = !string.IsNullOrEmpty(altFontName) ? altFontName : fontName;
			string styledKey = familyName.ToLower() + GetStyleName(fontStyle);
			if (GetPrivateFonts().ContainsKey(styledKey))
			{
				CachedFont value = GetPrivateFonts()[styledKey];
				newFont = FontFactory.CreateFont(value.GetFontCollection().Families[0], fontSize, fontStyle);
			}
			else if (GetPrivateFonts().ContainsKey(familyName.ToLower()))
			{
				CachedFont value = GetPrivateFonts()[familyName.ToLower()];
				newFont = FontFactory.CreateFont(value.GetFontCollection().Families[0], fontSize, fontStyle);
			}
		}
		// The key is rebuilt from the font's actual name, so a substituted font is stored under
		// its own name rather than the requested one.
		key = BuildFontKey(newFont.Name, fontSize, fontStyle);
		// The guard avoids a duplicate-key exception when this key is already present.
		if (!GetFontCache().ContainsKey(key))
		{
			GetFontCache().Add(key, newFont);
		}
		return newFont;
	}
	internal Font GetFont(CharacterFormat format)
	{
		return ResolveCharacterFont(format, default(CharCategory));
	}
	internal Font ResolveCharacterFont(CharacterFormat format, CharCategory category)
	{
		CharacterMetrics metrics = ((FormatAdapter)format).GetMetrics() as CharacterMetrics;
		RectangleF empty = default(RectangleF);
		// The base font supplies the starting style and the input for size computation.
		Font result = metrics.GetBaseFont();
		FontStyle fontStyle = result.Style;
		FontTypeHint hint = metrics.GetFontTypeHint();
		string text = GetFontNameFromProvider(metrics, hint);
		// The provider's name is the default; Ascii and ComplexScript replace it, and EastAsian
		// replaces it unless IdctHint is set.
		switch (category)
		{
		case CharCategory.Ascii:
			text = metrics.GetAsciiFontName();
			break;
		case CharCategory.ComplexScript:
			text = metrics.GetComplexScriptFontName();
			break;
		case CharCategory.EastAsian:
			if (!format.IdctHint)
			{
				text = metrics.GetEastAsianFontName();
			}
			break;
		}
		// The rectangle passed by ref is not used afterwards.
		float fontSize = ComputeFontSize(metrics.GetSource(), result, ref empty);
		// Underline is forced for single-underlined runs whose character style is "symbol" in any
		// case, unless the current range is special or the format has key 140.
		if (format.CharStyleName != null
			&& format.CharStyleName.ToLower().Equals("symbol")
			&& format.UnderlineStyle == UnderlineStyle.Single
			&& (CurrentRange == null || !IsSpecialRange(CurrentRange))
			&& !format.HasKey(140))
		{
			fontStyle |= FontStyle.Underline;
		}
		// While rendering a numbered-list paragraph, underline is set or cleared to match the
		// current list level's character format.
		if (isRendering
			&& CurrentParagraph != null
			&& CurrentParagraph.ListFormat.ListType == ListType.Numbered
			&& CurrentParagraph.ListFormat.CurrentListLevel != null)
		{
			if (CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
			{
				if ((fontStyle & FontStyle.Underline) == 0)
				{
					fontStyle |= FontStyle.Underline;
				}
			}
			else if ((fontStyle & FontStyle.Underline) != 0)
			{
				fontStyle &= ~FontStyle.Underline;
			}
		}
		// Running after the category switch, this lets the complex script name win even for Ascii
		// whenever the resolved bidi name differs from FontNameBidi.
		if (format.Bidi
			&& !string.IsNullOrEmpty(metrics.GetComplexScriptFontName())
			&& metrics.GetResolvedBidiFontName() != format.FontNameBidi)
		{
			text = metrics.GetComplexScriptFontName();
		}
		result = CreateFontFromMarkup(text, fontSize, fontStyle, format);
		// Only the Ascii category goes on to format-based resolution, and its result replaces the
		// font only when non-null.
		if (category != CharCategory.Ascii)
		{
			return result;
		}
		if (!IsFontUnset(result))
		{
			Font resolved = ResolveFontForFormat(format, result);
			if (resolved != null)
			{
				result = resolved;
			}
		}
		return result;
	}
	internal Font GetRangeFont(TextRange range)
	{
		if (range == null)
		{
			throw new NullReferenceException(BookmarkStart.GetString(string.Empty, 19));
		}
		RectangleF bounds = default(RectangleF);
		return ResolveRangeFont(range, ref bounds);
	}
	internal Font ResolveRangeFont(TextRange range, ref RectangleF bounds)
	{
		if (range == null)
		{
			throw new NullReferenceException(BookmarkStart.GetString(string.Empty, 16));
		}
		return ResolveFormatFont(range, range.CharacterFormat, ref bounds);
	}
	internal Font ResolveFormatFont(TextRange range, CharacterFormat format, ref RectangleF bounds)
	{
		// Delegates with false as the final argument.
		return ResolveRunFont(range, format, ref bounds, false);
	}
	#endregion
}
