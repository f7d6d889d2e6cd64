/*
 * Resolves the RenderFont used to draw a text run inside ParagraphLayouter. ResolveRunFormat
 * starts from the format's CharacterFormatInfo and then overrides the font name and size from the
 * run's character style, the run's own set values, its CharacterCategory and any sub/superscript
 * measurement. It then adjusts underline and strikeout and builds the font with CreateStyledRun.
 * For far-east runs it next asks ResolveParagraphFontName, which walks the character style, the
 * paragraph style chain, the paragraph break format and the document default. ResolveStyleFontName
 * does the same kind of search over a CharacterFormat and its BaseFormat chain.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	/// <summary>
	/// AdjustScriptPosition receives bounds and skipMeasure and may change bounds. When skipMeasure
	/// is true, the MeasureFontSize step is also skipped.
	/// </summary>
	internal RenderFont ResolveRunFormat(TextRange textRange, CharacterFormat format, ref RectangleF bounds, bool skipMeasure)
	{
		int stringKey = 15;
		// This throws only when both arguments are null. format is dereferenced on the next line
		// whatever textRange is, so callers must always pass a format.
		if (format == null && textRange == null)
		{
			throw new NullReferenceException(BookmarkStart.DecryptString(string.Empty, stringKey));
		}
		CharacterFormatInfo info = ((FormatHolder)format).GetFormatInfo() as CharacterFormatInfo;
		if (textRange == null)
		{
			return GetAsciiFormat(format);
		}
		Paragraph paragraph = textRange.OwnerParagraph;
		// A run with no owner paragraph, held by an empty paragraph and with a font name set, also
		// gets the format-only font.
		if (paragraph == null && !string.IsNullOrEmpty(info.GetFontName()) && textRange.OwnerEmptyParagraph != null)
		{
			return GetAsciiFormat(format);
		}
		RenderFont font = null;
		// A run without its own CharacterFormat gets the plain font from info and skips every
		// override below except the far-east step.
		if (textRange.CharacterFormat == null)
		{
			font = CreateFontRun(info.GetFontName(), info.GetFontSize(), info.GetFontStyle());
		}
		else
		{
			CharacterFormat runFormat = textRange.CharacterFormat;
			// This font only supplies the starting style. The name and size are recomputed below
			// and the font is rebuilt by CreateStyledRun.
			font = CreateFontRun(info.GetFontName(), info.GetFontSize(), info.GetFontStyle());
			FontStyle style = font.GetStyle();
			FontTypeHint hint = info.GetFontTypeHint();
			string fontName = GetFontNameFromStyle(info, hint);
			float fontSize = AdjustScriptPosition(info.GetSubSuperScript(), font, ref bounds, skipMeasure);
			string styleName = textRange.CharacterFormat.CharStyleName;

			// The style overrides are skipped when the run's style name equals the string from
			// BookmarkStart.DecryptString and the run sits inside a hyperlink field.
			if (!(styleName == BookmarkStart.DecryptString(string.Empty, stringKey) && IsInHyperlinkField(textRange)))
			{
				if (textRange.CharacterFormat.CharStyle != null)
				{
					CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
					// On the character style, the name is chosen by its FontTypeHint:
					// FontNameFarEast if key 235 is set, FontNameBidi if key 270 is set, otherwise
					// FontName if key 2 is set.
					if (styleFormat.FontTypeHint == FontTypeHint.EastAsia && styleFormat.HasValue(235))
					{
						fontName = styleFormat.FontNameFarEast;
					}
					else if (styleFormat.FontTypeHint == FontTypeHint.ComplexScript && styleFormat.HasValue(270))
					{
						fontName = styleFormat.FontNameBidi;
					}
					else if (styleFormat.HasValue(2))
					{
						fontName = styleFormat.FontName;
					}
					if (styleFormat.HasValue(190))
					{
						fontSize = styleFormat.FontSize;
					}
				}
				// Run-level values win over the style: if the run has key 190, or the run is a
				// Field, the size goes back to info's font size.
				if (runFormat.HasValue(190))
				{
					fontSize = info.GetFontSize();
				}
				if (textRange is Field)
				{
					fontSize = info.GetFontSize();
				}
				// In the same way, a run name set under key 235 (east-asian hint) or key 2
				// replaces the name taken from the style.
				if (hint == FontTypeHint.EastAsia)
				{
					if (runFormat.HasValue(235))
					{
						fontName = info.GetFarEastFontName();
					}
				}
				else if (runFormat.HasValue(2))
				{
					fontName = info.GetFontName();
				}
			}

			// The character category overrides every earlier name choice. For Other, the
			// non-far-east name applies only when IdctHint is false.
			switch (textRange.CharacterCategory)
			{
				case CharacterCategory.Ascii:
					fontName = info.GetAsciiFontName();
					break;
				case CharacterCategory.FarEast:
					fontName = info.GetFarEastFontName();
					break;
				case CharacterCategory.ComplexScript:
					fontName = info.GetBidiFontName();
					break;
				case CharacterCategory.Other:
					if (!runFormat.IdctHint)
					{
						fontName = info.GetNonFarEastFontName();
					}
					break;
			}

			// Inside a hyperlink field, the style comes from the paragraph style's font, or from
			// the run's font when there is no paragraph style.
			if (IsInHyperlinkField(textRange))
			{
				if (textRange.OwnerParagraph.ParaStyle != null)
				{
					style = textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
				}
				else
				{
					style = runFormat.Font.Style;
				}
			}

			bool hyperlinkStyle = runFormat.CharStyleName == BookmarkStart.DecryptString(string.Empty, stringKey) && IsInHyperlinkField(textRange);
			// For sub- or superscript outside the hyperlink case, MeasureFontSize decides the
			// size; it is given a copy, so the caller's bounds stay unchanged.
			if (!hyperlinkStyle && info.GetSubSuperScript() != SubSuperScript.None && !skipMeasure)
			{
				RectangleF measureBounds = bounds;
				fontSize = MeasureFontSize(textRange, format, ref measureBounds);
			}

			// A lowercased style name matching the DecryptString result adds underline, but only
			// outside hyperlinks and only when format lacks key 140.
			if (runFormat.CharStyleName != null
				&& runFormat.CharStyleName.ToLower().Equals(BookmarkStart.DecryptString(string.Empty, stringKey))
				&& !IsInHyperlinkField(textRange)
				&& !format.HasKey(140))
			{
				style |= FontStyle.Underline;
			}

			if (info.GetUnderlineStyle() != UnderlineStyle.None || info.IsStrikeout())
			{
				// A blank, non-tab run loses underline and strikeout unless a later non-blank
				// TextRange follows. For example, "  " then "B" keeps them, while "  " followed by
				// more blank runs and then a non-TextRange, or nothing at all, drops them.
				if (textRange.Text.Trim(' ') == string.Empty && !(((LayoutElement2)textRange).GetLayoutInfo() is TabLayoutInfo))
				{
					if (textRange.NextSibling == null)
					{
						style &= ~FontStyle.Strikeout;
						style &= ~FontStyle.Underline;
					}
					else
					{
						DocumentObject sibling = textRange.NextSibling as DocumentObject;
						while (sibling is TextRange && (sibling as TextRange).Text.Trim(' ') == string.Empty)
						{
							sibling = sibling.NextSibling as DocumentObject;
						}
						if (!(sibling is TextRange) || (sibling as TextRange).Text.Trim(' ') == string.Empty)
						{
							style &= ~FontStyle.Strikeout;
							style &= ~FontStyle.Underline;
						}
					}
				}
			}

			// A zero size becomes 0.5, so the font is never built with size 0.
			if (fontSize == 0f)
			{
				fontSize = 0.5f;
			}
			font = CreateStyledRun(fontName, fontSize, style, format);
			// When a bidi run has a bidi font name that differs from the main name, a font built
			// from the run's FontNameBidi and FontStyle is returned, bypassing the far-east step.
			if (info.IsBidi() && !string.IsNullOrEmpty(info.GetBidiFontName()) && info.GetFontName() != info.GetBidiFontName())
			{
				return CreateFontRun(runFormat.FontNameBidi, fontSize, runFormat.FontStyle);
			}
		}

		// A null result from the search keeps the current font.
		if (textRange.CharacterCategory == CharacterCategory.FarEast && !IsEmptyFormat(font))
		{
			RenderFont farEastFont = ResolveParagraphFontName(textRange, font);
			if (farEastFont != null)
			{
				font = farEastFont;
			}
		}
		return font;
	}

	/// <summary>
	/// Null counts as not empty; otherwise the result is the emptiness of the base font's
	/// descriptor.
	/// </summary>
	private bool IsEmptyFormat(RenderFont font)
	{
		if (font == null)
		{
			return false;
		}
		return font.GetBaseFont().GetDescriptor().IsEmpty();
	}

	/// <summary>
	/// Checks key 235 on the run's character style, then each paragraph style up its BaseStyle
	/// chain, then the break format, then the document default. A candidate ends the search only
	/// when IsEmptyFormat is true; otherwise the last candidate built, or null, is returned.
	/// </summary>
	private RenderFont ResolveParagraphFontName(TextRange textRange, RenderFont font)
	{
		if (textRange == null || font == null)
		{
			return null;
		}
		RenderFont result = null;
		if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
		{
			string styleFontName = textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
			result = CreateFontRun(styleFontName, font.GetSize(), font.GetStyle());
			if (IsEmptyFormat(result))
			{
				return result;
			}
		}

		// The owner paragraph is used first and the owner empty paragraph second.
		Paragraph paragraph;
		if (textRange.OwnerParagraph != null)
		{
			paragraph = textRange.OwnerParagraph;
		}
		else if (textRange.OwnerEmptyParagraph != null)
		{
			paragraph = textRange.OwnerEmptyParagraph;
		}
		else
		{
			paragraph = null;
		}

		if (paragraph != null)
		{
			ParagraphStyle style = paragraph.ParaStyle;
			while (style != null)
			{
				if (style.CharacterFormat.HasKey(235))
				{
					string paraFontName = style.CharacterFormat.FontNameFarEast;
					result = CreateFontRun(paraFontName, font.GetSize(), font.GetStyle());
					if (IsEmptyFormat(result))
					{
						return result;
					}
				}
				style = style.BaseStyle;
			}

			if (paragraph.BreakCharacterFormat.HasKey(235))
			{
				string breakFontName = paragraph.BreakCharacterFormat.FontNameFarEast;
				result = CreateFontRun(breakFontName, font.GetSize(), font.GetStyle());
				if (IsEmptyFormat(result))
				{
					return result;
				}
			}
		}

		if (textRange.Document != null && textRange.Document.DefCharFormat != null && textRange.Document.DefCharFormat.HasKey(235))
		{
			string defaultFontName = textRange.Document.DefCharFormat.FontNameFarEast;
			result = CreateFontRun(defaultFontName, font.GetSize(), font.GetStyle());
		}
		return result;
	}

	/// <summary>
	/// Follows the same search as ResolveParagraphFontName, but over the format's character style,
	/// then its BaseFormat chain, then the document default.
	/// </summary>
	private RenderFont ResolveStyleFontName(CharacterFormat format, RenderFont font)
	{
		if (format == null || font == null)
		{
			return null;
		}
		RenderFont result = null;
		if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey(235))
		{
			string styleFontName = format.CharStyle.CharacterFormat.FontNameFarEast;
			result = CreateFontRun(styleFontName, font.GetSize(), font.GetStyle());
			if (IsEmptyFormat(result))
			{
				return result;
			}
		}

		CharacterFormat baseFormat = format.BaseFormat as CharacterFormat;
		while (baseFormat != null)
		{
			if (baseFormat.HasKey(235))
			{
				string baseFontName = baseFormat.FontNameFarEast;
				result = CreateFontRun(baseFontName, font.GetSize(), font.GetStyle());
				if (IsEmptyFormat(result))
				{
					return result;
				}
			}
			baseFormat = baseFormat.BaseFormat as CharacterFormat;
		}

		if (format.Document != null && format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasKey(235))
		{
			string defaultFontName = format.Document.DefCharFormat.FontNameFarEast;
			result = CreateFontRun(defaultFontName, font.GetSize(), font.GetStyle());
		}
		return result;
	}
}
