/*
 * Picks the font handle for drawing a text range by layering, in order, the format's own metrics,
 * the range's character style, the run's character category and its sub/superscript sizing, then
 * building the font through ResolveFontVariant. ResolveRangeFont is the entry point: with no range
 * it defers to ResolveFormat, and for far-east ranges whose font is not the default family it asks
 * ResolveParagraphFont for a replacement found in styles, the paragraph break format or the
 * document's DefCharFormat. ResolveCharacterFont runs a similar search over a character format's
 * style and base-format chain. Each later step overwrites the name, size or style chosen by
 * earlier ones, so reordering them changes the result.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Resolves the font used to render a text range.
	/// </summary>
	internal FontHandle ResolveRangeFont(TextRange field, CharacterFormat font, ref RectangleF layoutRect, bool measureTrailingSpaces)
	{
		// The exception is raised only when both arguments are null.
		if (font == null && field == null)
			throw new NullReferenceException("font");

		// These metrics come from the passed format and drive the underline, strikeout and
		// sub/superscript checks later, separately from the range's own format.
		CharacterMetrics formatMetrics = ((FormatAdapter)font).GetMetrics() as CharacterMetrics;
		if (field == null)
			return ResolveFormat(font);

		Paragraph owParagraph = field.OwnerParagraph;
		// A range outside any paragraph but attached to an empty paragraph, whose format names a
		// font, is resolved from the format alone.
		if (owParagraph == null && !string.IsNullOrEmpty(formatMetrics.GetFontName()) &&
			field.OwnerEmptyParagraph != null)
			return ResolveFormat(font);

		FontHandle result = null;
		// Without its own character format the range gets a font straight from the format metrics
		// and skips all style layering, but it still reaches the far-east check at the end.
		if (field.CharacterFormat == null)
		{
			result = CreateFont(formatMetrics.GetFontName(), formatMetrics.GetFontSize(), formatMetrics.GetFontStyle());
		}
		else
		{
			CharacterFormat chfrmt = field.CharacterFormat;
			CharacterMetrics metrics = ((FormatAdapter)font).GetMetrics() as CharacterMetrics;
			result = CreateFont(metrics.GetFontName(), metrics.GetFontSize(), metrics.GetFontStyle());
			// fontStyle starts from the created font; later steps may replace it or set and clear
			// its underline and strikeout bits.
			FontStyle fontStyle = result.GetStyle();
			FontTypeHint typeHint = metrics.GetFontTypeHint();
			string fontName = GetFontNameFromProvider(metrics, typeHint);
			float fontSize = AdjustFontSize(metrics.GetSubSuperScript(), result, ref layoutRect, measureTrailingSpaces);
			string charStyleName = chfrmt.CharStyleName;

			// The style-based overrides are skipped only when the run is special and its char
			// style name equals the name returned by BookmarkStart.b.
			if (!(charStyleName == BookmarkStart.b("", 6) && IsSpecialRun(field)))
			{
				if (chfrmt.CharStyle != null)
				{
					CharacterFormat condChrStyleFrmt = chfrmt.CharStyle.CharacterFormat;
					// The character style's font name is chosen by its type hint: far-east name,
					// then bidi name, else its plain FontName, each used only if the matching
					// value is set.
					if (condChrStyleFrmt.FontTypeHint == FontTypeHint.EastAsia && condChrStyleFrmt.HasValue(235))
						fontName = condChrStyleFrmt.FontNameFarEast;
					else if (condChrStyleFrmt.FontTypeHint == FontTypeHint.ComplexScript && condChrStyleFrmt.HasValue(270))
						fontName = condChrStyleFrmt.FontNameBidi;
					else if (condChrStyleFrmt.HasValue(2))
						fontName = condChrStyleFrmt.FontName;

					if (condChrStyleFrmt.HasValue(190))
						fontSize = condChrStyleFrmt.FontSize;
				}

				// An explicitly set size on the range format, or any Field range, replaces the
				// character style's size with the metrics size.
				if (chfrmt.HasValue(190))
					fontSize = metrics.GetFontSize();
				if (field is Field)
					fontSize = metrics.GetFontSize();

				// Names set directly on the range format likewise win over those taken from the
				// character style.
				if (typeHint == FontTypeHint.EastAsia)
				{
					if (chfrmt.HasValue(235))
						fontName = metrics.GetFarEastFontName();
				}
				else if (chfrmt.HasValue(2))
				{
					fontName = metrics.GetFontName();
				}
			}

			// The character category has the last word on the font name; for Other, the high-ANSI
			// name is used unless IdctHint is set, which keeps the earlier choice.
			switch (field.CharacterCategory)
			{
				case CharCategory.Ascii:
					fontName = metrics.GetAsciiFontName();
					break;
				case CharCategory.FarEast:
					fontName = metrics.GetFarEastFontName();
					break;
				case CharCategory.Bidi:
					fontName = metrics.GetBidiFontName();
					break;
				case CharCategory.Other:
					if (!chfrmt.IdctHint)
						fontName = metrics.GetHighAnsiFontName();
					break;
			}

			// Special runs take their style bits from the paragraph style's font when there is
			// one, otherwise from the range's own format.
			if (IsSpecialRun(field))
			{
				if (field.OwnerParagraph.ParaStyle != null)
					fontStyle = field.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
				else
					fontStyle = chfrmt.Font.Style;
			}

			bool keepFontSize = chfrmt.CharStyleName != null &&
				chfrmt.CharStyleName == BookmarkStart.b("", 6) && IsSpecialRun(field);
			// For sub/superscript text, when trailing spaces are not being measured, the size is
			// recomputed; a copy of layoutRect is passed so the caller's rectangle stays
			// unchanged.
			if (!keepFontSize && formatMetrics.GetSubSuperScript() != SubSuperScript.None && !measureTrailingSpaces)
			{
				RectangleF rangeRect = layoutRect;
				fontSize = GetRangeFontSize(field, font, ref rangeRect);
			}

			// Here the same name is matched after lower-casing, and underline is added only for
			// non-special runs whose format lacks key 140.
			if (chfrmt.CharStyleName != null &&
				chfrmt.CharStyleName.ToLower().Equals(BookmarkStart.b("", 6)) &&
				!IsSpecialRun(field) && !font.HasKey(140))
				fontStyle |= FontStyle.Underline;

			// Whitespace-only underlined or struck-out text loses those decorations when only
			// whitespace text ranges follow before a non-TextRange sibling or the end; e.g. "  "
			// followed by " " and then nothing draws no line.
			if ((formatMetrics.GetUnderlineStyle() != UnderlineStyle.None || formatMetrics.HasStrikeout()) &&
				field.Text.Trim(' ') == string.Empty &&
				!(((DocumentElement2)field).GetLayout() is TabLayout))
			{
				DocumentObject sibling = field.NextSibling as DocumentObject;
				while (sibling is TextRange && (sibling as TextRange).Text.Trim(' ') == string.Empty)
				{
					sibling = sibling.NextSibling as DocumentObject;
				}
				if (!(sibling is TextRange))
				{
					fontStyle &= ~FontStyle.Strikeout;
					fontStyle &= ~FontStyle.Underline;
				}
			}

			// A zero size is raised to half a point so font creation gets a positive size.
			if (fontSize == 0f)
				fontSize = 0.5f;

			result = ResolveFontVariant(fontName, fontSize, fontStyle, font);
			// A bidi format whose bidi font differs from its main font returns that bidi font at
			// once, bypassing the far-east lookup below.
			if (metrics.IsBidi() && !string.IsNullOrEmpty(metrics.GetBidiFontName()) &&
				metrics.GetFontName() != metrics.GetBidiFontName())
				return CreateFont(chfrmt.FontNameBidi, fontSize, chfrmt.FontStyle);
		}

		// Only far-east ranges whose font is not the default family look for a paragraph-level
		// replacement; a null answer keeps the current font.
		if (field.CharacterCategory != CharCategory.FarEast || IsDefaultFont(result))
			return result;

		FontHandle paragraphFont = ResolveParagraphFont(field, result);
		if (paragraphFont != null)
			result = paragraphFont;
		return result;
	}

	private bool IsDefaultFont(FontHandle font)
	{
		// A null font counts as not default.
		if (font == null)
			return false;
		return font.GetFontData().GetFamily().IsDefault();
	}

	private FontHandle ResolveParagraphFont(TextRange field, FontHandle font)
	{
		if (field == null || font == null)
			return null;

		FontHandle result = null;
		// Candidates are tried in order: the range's character style, the paragraph's style and
		// its base styles, the paragraph break format, then the document's DefCharFormat; each
		// reuses the given font's size and style, and the most recent candidate created is
		// returned, or null if none had the value.
		if (field.CharacterFormat.CharStyle != null &&
			field.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
		{
			string name = field.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
			result = CreateFont(name, font.GetSize(), font.GetStyle());
			if (IsDefaultFont(result))
				return result;
		}

		// Ranges outside a paragraph fall back to their empty owner paragraph.
		Paragraph owParagraph = field.OwnerParagraph != null ? field.OwnerParagraph : field.OwnerEmptyParagraph;
		if (owParagraph != null)
		{
			if (owParagraph.ParaStyle != null)
			{
				ParagraphStyle style = owParagraph.ParaStyle;
				if (style.BaseStyle == null)
				{
					if (style.CharacterFormat.HasKey(235))
					{
						result = CreateFont(style.CharacterFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
						if (IsDefaultFont(result))
							return result;
					}
				}
				else
				{
					while (style.BaseStyle != null)
					{
						if (style.CharacterFormat.HasKey(235))
						{
							result = CreateFont(style.CharacterFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
							if (IsDefaultFont(result))
								return result;
						}
						style = style.BaseStyle;
					}
				}
			}

			if (owParagraph.BreakCharacterFormat.HasKey(235))
			{
				result = CreateFont(owParagraph.BreakCharacterFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
				if (IsDefaultFont(result))
					return result;
			}
		}

		if (field.Document != null && field.Document.DefCharFormat != null &&
			field.Document.DefCharFormat.HasKey(235))
		{
			result = CreateFont(field.Document.DefCharFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
		}
		return result;
	}

	private FontHandle ResolveCharacterFont(CharacterFormat charFormat, FontHandle font)
	{
		if (charFormat == null || font == null)
			return null;

		FontHandle result = null;
		// Same order as ResolveParagraphFont, but over the format's character style, then its base
		// formats, then the document's DefCharFormat.
		if (charFormat.CharStyle != null && charFormat.CharStyle.CharacterFormat.HasKey(235))
		{
			result = CreateFont(charFormat.CharStyle.CharacterFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
			if (IsDefaultFont(result))
				return result;
		}

		if (charFormat.BaseFormat != null)
		{
			CharacterFormat baseFormat = charFormat.BaseFormat as CharacterFormat;
			// The chain is followed until BaseFormat is null or is not a CharacterFormat.
			while (baseFormat != null)
			{
				if (baseFormat.HasKey(235))
				{
					result = CreateFont(baseFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
					if (IsDefaultFont(result))
						return result;
				}
				baseFormat = baseFormat.BaseFormat as CharacterFormat;
			}
		}

		if (charFormat.Document != null && charFormat.Document.DefCharFormat != null &&
			charFormat.Document.DefCharFormat.HasKey(235))
		{
			result = CreateFont(charFormat.Document.DefCharFormat.FontNameFarEast, font.GetSize(), font.GetStyle());
		}
		return result;
	}
}
