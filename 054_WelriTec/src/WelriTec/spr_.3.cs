/*
 * Works out the font used to draw a text range or a bare character format. The name, size and
 * style start from the format and are then overridden in turn by the character style, the range's
 * direct formatting and its character category. Underline and strikeout are then adjusted for
 * whitespace-only runs. The font is built once at the end. If far-east text ends up with an
 * invalid font, the GetFarEastFont overloads walk the style, paragraph and document defaults for
 * another far-east name, keeping the size and style.
 */
using System;
using System.Drawing;
using System.Text;

using WelriTec;
using Documents = WelriTec.Documents;
using Fields = WelriTec.Fields;
using Formatting = WelriTec.Formatting;
	internal partial class spr᪼ : RendererBase, IDisposable
	{

		/// <summary>
		/// Returns early, from the format alone, when there is no text range. It also returns early
		/// when the range has no owner paragraph but belongs to an empty paragraph and the base
		/// font name is non-empty. Otherwise name, size and style are gathered in locals, and each
		/// later step may overwrite an earlier one.
		/// </summary>
		internal __ndf9c5f253ebabc29df565b46 GetTextRangeFont(Fields.TextRange textRange, Formatting.CharacterFormat format, ref RectangleF bounds, bool skipAdjust)
		{
			int key = 15;
			// Throws only when both arguments are null; a null format with a non-null range is not
			// caught here.
			if (format == null && textRange == null)
				throw new NullReferenceException(BookmarkStart.b("", key));
			lq baseFormat = ((sprឌ)format).Format as lq;
			if (textRange == null)
				return ᜂ(format);
			Documents.Paragraph paragraph = textRange.OwnerParagraph;
			if (paragraph == null && !string.IsNullOrEmpty(baseFormat.GetFontName()) && textRange.OwnerEmptyParagraph != null)
				return ᜂ(format);
			__ndf9c5f253ebabc29df565b46 font = null;
			// With no character format on the range, the font comes straight from the base
			// format's name, size and style, skipping every override below; the far-east fallback
			// still applies.
			if (textRange.CharacterFormat == null)
			{
				font = ᜀ(baseFormat.GetFontName(), baseFormat.GetFontSize(), baseFormat.GetFontStyle());
			}
			else
			{
				Formatting.CharacterFormat charFormat = textRange.CharacterFormat;
				lq rangeFormat = ((sprឌ)format).Format as lq;
				font = ᜀ(rangeFormat.GetFontName(), rangeFormat.GetFontSize(), rangeFormat.GetFontStyle());
				FontStyle style = font.ᜂ();
				Documents.FontTypeHint hint = rangeFormat.GetFontTypeHint();
				string fontName = ᜀ(rangeFormat, hint);
				// Starting size depends on the sub/superscript value, the font, bounds and
				// skipAdjust; later steps may replace it.
				float size = ᜀ(rangeFormat.GetSubSuperScript(), font, ref bounds, skipAdjust);
				string styleName = textRange.CharacterFormat.CharStyleName;
				// The style and direct overrides are skipped only when the style name matches the
				// string from BookmarkStart.b and ᜄ returns true for the range.
				if (!(styleName == BookmarkStart.b("", key) && ᜄ(textRange)))
				{
					if (textRange.CharacterFormat.CharStyle != null)
					{
						Formatting.CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
						// The style's font name follows its type hint: far-east for EastAsia, bidi
						// for ComplexScript, else the plain name, each only when that property is
						// set.
						if (styleFormat.FontTypeHint == Documents.FontTypeHint.EastAsia && styleFormat.HasValue(235))
							fontName = styleFormat.FontNameFarEast;
						else if (styleFormat.FontTypeHint == Documents.FontTypeHint.ComplexScript && styleFormat.HasValue(270))
							fontName = styleFormat.FontNameBidi;
						else if (styleFormat.HasValue(2))
							fontName = styleFormat.FontName;
						if (styleFormat.HasValue(190))
							size = styleFormat.FontSize;
					}
					// Direct formatting on the range runs after the style block, so it wins over
					// the character style; fields always take the range's size.
					if (charFormat.HasValue(190))
						size = rangeFormat.GetFontSize();
					if (textRange is Fields.Field)
						size = rangeFormat.GetFontSize();
					if (hint == Documents.FontTypeHint.EastAsia)
					{
						if (charFormat.HasValue(235))
							fontName = rangeFormat.GetFontNameFarEast();
					}
					else if (charFormat.HasValue(2))
					{
						fontName = rangeFormat.GetFontName();
					}
				}
				// Runs after the overrides, so Ascii, FarEast and ComplexScript replace any name
				// chosen above. Other replaces it only when IdctHint is false, and any other
				// category keeps it.
				CharacterCategory category = textRange.CharacterCategory;
				switch (category)
				{
					case CharacterCategory.Ascii:
						fontName = rangeFormat.GetFontNameAscii();
						break;
					case CharacterCategory.FarEast:
						fontName = rangeFormat.GetFontNameFarEast();
						break;
					case CharacterCategory.ComplexScript:
						fontName = rangeFormat.GetFontNameBidi();
						break;
					case CharacterCategory.Other:
						if (!charFormat.IdctHint)
							fontName = rangeFormat.GetFontNameNonFarEast();
						break;
				}
				// When ᜄ is true, this replaces the style read from the font, using the paragraph
				// style's font style if there is one.
				if (ᜄ(textRange))
				{
					if (textRange.OwnerParagraph.ParaStyle != null)
						style = textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
					else
						style = charFormat.Font.Style;
				}
				if (!(charFormat.CharStyleName != null && charFormat.CharStyleName == BookmarkStart.b("", key) && ᜄ(textRange)))
				{
					if (baseFormat.GetSubSuperScript() != 0 && !skipAdjust)
					{
						// Size is recomputed against a copy of the rectangle, so this step leaves
						// the caller's bounds unchanged.
						RectangleF area = bounds;
						size = ᜀ(textRange, format, ref area);
					}
				}
				// Compares lower-cased, so the style name matches in any case; underline is not
				// added when the format has key 140.
				if (charFormat.CharStyleName != null && charFormat.CharStyleName.ToLower().Equals(BookmarkStart.b("", key)) && !ᜄ(textRange) && !format.HasKey(140))
				{
					style |= FontStyle.Underline;
				}
				// A whitespace-only underlined or struck range loses both effects when nothing but
				// whitespace text ranges follow it. For example, "a", "  " at the end of a
				// paragraph drops them on "  ", but "  " followed by "  " then "b" keeps them,
				// because the loop stops at "b".
				if ((baseFormat.GetUnderlineStyle() != 0 || baseFormat.IsStrikeout()) && textRange.Text.Trim(' ') == string.Empty && !(((sprᯍ)textRange).ᜁ() is sprᾭ))
				{
					if (textRange.NextSibling == null)
					{
						style &= ~FontStyle.Strikeout;
						style &= ~FontStyle.Underline;
					}
					else
					{
						DocumentObject next = textRange.NextSibling as DocumentObject;
						while (next is Fields.TextRange && (next as Fields.TextRange).Text.Trim(' ') == string.Empty)
							next = next.NextSibling as DocumentObject;
						if (!(next is Fields.TextRange))
						{
							style &= ~FontStyle.Strikeout;
							style &= ~FontStyle.Underline;
						}
					}
				}
				// A zero size is replaced by 0.5 before the font is built.
				if (size == 0f)
					size = 0.5f;
				font = ᜁ(fontName, size, style, format);
				// For bidi text with a distinct bidi name, the font is built from the character
				// format's bidi name and its own style. This bypasses the style adjustments above
				// and the far-east fallback.
				if (rangeFormat.IsBidi() && !string.IsNullOrEmpty(rangeFormat.GetFontNameBidi()) && rangeFormat.GetFontName() != rangeFormat.GetFontNameBidi())
					return ᜀ(charFormat.FontNameBidi, size, charFormat.FontStyle);
			}
			// The fallback runs only for far-east text with an invalid font, and a null result
			// keeps the original font.
			if (textRange.CharacterCategory == CharacterCategory.FarEast && !IsFontValid(font))
			{
				__ndf9c5f253ebabc29df565b46 farEastFont = GetFarEastFont(textRange, font);
				if (farEastFont != null)
					font = farEastFont;
			}
			return font;
		}

		/// <summary>
		/// A null font counts as invalid; otherwise validity comes from the chained calls on the
		/// font.
		/// </summary>
		private bool IsFontValid(__ndf9c5f253ebabc29df565b46 font)
		{
			if (font == null)
				return false;
			return font.ᜊ().ᜄ().ᜃ();
		}

		/// <summary>
		/// Tries far-east names in this order: character style, paragraph style chain, paragraph
		/// break format, document default. Each candidate keeps the given font's size and style,
		/// and the first valid one is returned. The document default is returned even if invalid,
		/// and null is returned when none of the candidates is set.
		/// </summary>
		private __ndf9c5f253ebabc29df565b46 GetFarEastFont(Fields.TextRange textRange, __ndf9c5f253ebabc29df565b46 font)
		{
			if (textRange == null || font == null)
				return null;
			__ndf9c5f253ebabc29df565b46 result = null;
			if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
			{
				string styleFontName = textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
				result = ᜀ(styleFontName, font.ᜑ(), font.ᜂ());
				if (IsFontValid(result))
					return result;
			}
			Documents.Paragraph paragraph;
			// The owner paragraph is preferred; an empty-paragraph owner is used only when there
			// is no owner paragraph.
			if (textRange.OwnerParagraph != null)
				paragraph = textRange.OwnerParagraph;
			else if (textRange.OwnerEmptyParagraph != null)
				paragraph = textRange.OwnerEmptyParagraph;
			else
				paragraph = null;
			if (paragraph != null)
			{
				if (paragraph.ParaStyle != null)
				{
					Documents.ParagraphStyle paraStyle = paragraph.ParaStyle;
					if (paraStyle.BaseStyle == null)
					{
						if (paraStyle.CharacterFormat.HasKey(235))
						{
							string paraFontName = paraStyle.CharacterFormat.FontNameFarEast;
							result = ᜀ(paraFontName, font.ᜑ(), font.ᜂ());
							if (IsFontValid(result))
								return result;
						}
					}
					else
					{
						// Walks up the BaseStyle chain, trying each style that still has a base
						// style.
						while (paraStyle.BaseStyle != null)
						{
							if (paraStyle.CharacterFormat.HasKey(235))
							{
								string baseFontName = paraStyle.CharacterFormat.FontNameFarEast;
								result = ᜀ(baseFontName, font.ᜑ(), font.ᜂ());
								if (IsFontValid(result))
									return result;
							}
							paraStyle = paraStyle.BaseStyle;
						}
					}
				}
				if (paragraph.BreakCharacterFormat.HasKey(235))
				{
					string breakFontName = paragraph.BreakCharacterFormat.FontNameFarEast;
					result = ᜀ(breakFontName, font.ᜑ(), font.ᜂ());
					if (IsFontValid(result))
						return result;
				}
			}
			if (textRange.Document != null)
			{
				if (textRange.Document.DefCharFormat != null)
				{
					if (textRange.Document.DefCharFormat.HasKey(235))
					{
						string defaultFontName = textRange.Document.DefCharFormat.FontNameFarEast;
						result = ᜀ(defaultFontName, font.ᜑ(), font.ᜂ());
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The same search driven by a character format alone: character style, then the
		/// base-format chain, then the document default.
		/// </summary>
		private __ndf9c5f253ebabc29df565b46 GetFarEastFont(Formatting.CharacterFormat format, __ndf9c5f253ebabc29df565b46 font)
		{
			if (format == null || font == null)
				return null;
			__ndf9c5f253ebabc29df565b46 result = null;
			if (format.CharStyle != null)
			{
				if (format.CharStyle.CharacterFormat.HasKey(235))
				{
					string styleFontName = format.CharStyle.CharacterFormat.FontNameFarEast;
					result = ᜀ(styleFontName, font.ᜑ(), font.ᜂ());
					if (IsFontValid(result))
						return result;
				}
			}
			if (format.BaseFormat != null)
			{
				Formatting.CharacterFormat baseFormat = format.BaseFormat as Formatting.CharacterFormat;
				while (baseFormat != null)
				{
					if (baseFormat.HasKey(235))
					{
						string baseFontName = baseFormat.FontNameFarEast;
						result = ᜀ(baseFontName, font.ᜑ(), font.ᜂ());
						if (IsFontValid(result))
							return result;
					}
					// A base format that is not a CharacterFormat becomes null and ends the walk.
					baseFormat = baseFormat.BaseFormat as Formatting.CharacterFormat;
				}
			}
			if (format.Document != null)
			{
				if (format.Document.DefCharFormat != null)
				{
					if (format.Document.DefCharFormat.HasKey(235))
					{
						string defaultFontName = format.Document.DefCharFormat.FontNameFarEast;
						result = ᜀ(defaultFontName, font.ᜑ(), font.ᜂ());
					}
				}
			}
			return result;
		}
	}
