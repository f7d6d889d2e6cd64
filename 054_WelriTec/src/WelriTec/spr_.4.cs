/*
 * Picks the font used to draw or measure a text run. The first ᜀ starts from the format's data.
 * For a run with its own character format, it then layers choices in order: character style, run
 * overrides, character category, paragraph style font style, sub/superscript sizing, and dropping
 * lines on trailing blank runs. The font is then built through ᜁ. When a far-east run's font fails
 * the ᜀ(font) check, the run-based search looks for a far-east name in the character style,
 * paragraph style chain, break format and document default. The format-based search does the same
 * from a CharacterFormat and its BaseFormat chain.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;

using WelriTec;
	internal partial class spr᪺ : RendererBase, IDisposable
	{
		internal __ndf9c5f253ebabc29df565b46 ᜀ(TextRange textRange, CharacterFormat format, ref RectangleF bounds, bool isMeasuring)
		{
			int topBottomMargins = 10;
			// Only both arguments null is rejected; format is then cast to sprឋ, so callers pass a
			// format of that type.
			if (format == null && textRange == null)
			{
				throw new NullReferenceException(BookmarkStart.b("", topBottomMargins));
			}
			sprᲆ formatData = ((sprឋ)format).Format as sprᲆ;
			// With no run, or a run that has an owner empty paragraph but no owner paragraph while
			// the format names a font, the result comes from ᜂ(format).
			if (textRange == null)
			{
				return this.ᜂ(format);
			}
			Paragraph paragraph = textRange.OwnerParagraph;
			if (paragraph == null && !string.IsNullOrEmpty(formatData.GetFontName()) && textRange.OwnerEmptyParagraph != null)
			{
				return this.ᜂ(format);
			}
			__ndf9c5f253ebabc29df565b46 font = null;
			CharacterFormat runFormat = textRange.CharacterFormat;
			// Without a run-level character format the font is built from the format data alone,
			// and only the far-east fallback at the end applies.
			if (runFormat == null)
			{
				font = this.ᜀ(formatData.GetFontName(), formatData.GetFontSize(), formatData.GetFontStyle());
			}
			else
			{
				sprᲆ fontData = ((sprឋ)format).Format as sprᲆ;
				font = this.ᜀ(fontData.GetFontName(), fontData.GetFontSize(), fontData.GetFontStyle());
				FontStyle style = font.ᜂ();
				FontTypeHint hint = fontData.GetFontTypeHint();
				// fontName and fontSize are starting values; each later step can overwrite them,
				// so the last matching step wins.
				string fontName = this.ᜀ(fontData, hint);
				float fontSize = this.ᜀ(fontData.GetSubSuperScript(), font, ref bounds, isMeasuring);
				string charStyleName = textRange.CharacterFormat.CharStyleName;
				if (!(charStyleName == BookmarkStart.b("", topBottomMargins) && this.ᜄ(textRange)))
				{
					// Character style values are applied first, so the run's own keys checked next
					// take precedence over them.
					if (textRange.CharacterFormat.CharStyle != null)
					{
						CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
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
					// A size set on the run, or any Field run, replaces the style size with
					// fontData's size.
					if (runFormat.HasValue(190))
					{
						fontSize = fontData.GetFontSize();
					}
					if (textRange is Field)
					{
						fontSize = fontData.GetFontSize();
					}
					// With an EastAsia hint only the far-east name can override; otherwise only
					// the plain name.
					if (hint == FontTypeHint.EastAsia)
					{
						if (runFormat.HasValue(235))
						{
							fontName = fontData.GetFontNameFarEast();
						}
					}
					else if (runFormat.HasValue(2))
					{
						fontName = fontData.GetFontName();
					}
				}
				// The category overrides every name chosen above for Ascii, FarEast and
				// ComplexScript runs; Other runs without IdctHint get the non-far-east name, and
				// any remaining category keeps the earlier choice.
				CharacterCategory category = textRange.CharacterCategory;
				switch (category)
				{
					case CharacterCategory.Ascii:
						fontName = fontData.GetFontNameAscii();
						break;
					case CharacterCategory.FarEast:
						fontName = fontData.GetFontNameFarEast();
						break;
					case CharacterCategory.ComplexScript:
						fontName = fontData.GetFontNameBidi();
						break;
					default:
						if (category == CharacterCategory.Other && !runFormat.IdctHint)
						{
							fontName = fontData.GetFontNameNonFarEast();
						}
						break;
				}
				// When ᜄ holds, the font style is replaced by the paragraph style's, or by the
				// run's when there is no paragraph style.
				if (this.ᜄ(textRange))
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
				if (!(runFormat.CharStyleName != null && runFormat.CharStyleName == BookmarkStart.b("", topBottomMargins) && this.ᜄ(textRange)))
				{
					// Resizing happens only when drawing; RectangleF is a struct, so passing the
					// copy area leaves the caller's bounds unchanged here.
					if (formatData.GetSubSuperScript() != 0 && !isMeasuring)
					{
						RectangleF area = bounds;
						fontSize = this.ᜀ(textRange, format, ref area);
					}
				}
				// This name test ignores case, unlike the exact comparisons above; underline is
				// added unless the format has key 140.
				if (runFormat.CharStyleName != null && runFormat.CharStyleName.ToLower().Equals(BookmarkStart.b("", topBottomMargins)) && !this.ᜄ(textRange) && !format.HasKey(140))
				{
					style |= FontStyle.Underline;
				}
				if (formatData.GetUnderlineStyle() != 0 || formatData.IsStrikeout())
				{
					// A whitespace-only, non-tab run loses underline and strikeout when only
					// whitespace runs follow it up to a non-TextRange sibling or the end. Example:
					// runs "a", "  ", "  " then a picture, both blank runs drop the lines; if "b"
					// follows instead, they keep them.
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
							while (sibling is TextRange && ((TextRange)sibling).Text.Trim(' ') == string.Empty)
							{
								sibling = sibling.NextSibling as DocumentObject;
							}
							if (!(sibling is TextRange))
							{
								style &= ~FontStyle.Strikeout;
								style &= ~FontStyle.Underline;
							}
						}
					}
				}
				// Zero size becomes 0.5 so ᜁ is not called with size zero.
				if (fontSize == 0f)
				{
					fontSize = 0.5f;
				}
				font = this.ᜁ(fontName, fontSize, style, format);
				// When a bidi format's bidi name differs from its plain name, a font from the
				// run's bidi name and style is returned, skipping the far-east fallback.
				if (fontData.IsBidi() && !string.IsNullOrEmpty(fontData.GetFontNameBidi()) && fontData.GetFontName() != fontData.GetFontNameBidi())
				{
					return this.ᜀ(runFormat.FontNameBidi, fontSize, runFormat.FontStyle);
				}
			}
			// Null counts as failing the check; a null search result keeps the current font.
			if (textRange.CharacterCategory == CharacterCategory.FarEast && !this.ᜀ(font))
			{
				__ndf9c5f253ebabc29df565b46 farEastFont = this.ᜀ(textRange, font);
				if (farEastFont != null)
				{
					font = farEastFont;
				}
			}
			return font;
		}

		/// <summary>
		/// A null font fails the check.
		/// </summary>
		private bool ᜀ(__ndf9c5f253ebabc29df565b46 font)
		{
			if (font == null)
			{
				return false;
			}
			return font.ᜊ().ᜄ().ᜃ();
		}

		/// <summary>
		/// Candidates are built with the base font's ᜑ() and ᜂ() values and returned once one
		/// passes ᜀ(font). The document default is returned unchecked, and otherwise the last built
		/// candidate or null comes back.
		/// </summary>
		private __ndf9c5f253ebabc29df565b46 ᜀ(TextRange textRange, __ndf9c5f253ebabc29df565b46 baseFont)
		{
			if (textRange == null || baseFont == null)
			{
				return null;
			}
			__ndf9c5f253ebabc29df565b46 font = null;
			if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
			{
				string fontNameFarEast = textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
				font = this.ᜀ(fontNameFarEast, baseFont.ᜑ(), baseFont.ᜂ());
				if (this.ᜀ(font))
				{
					return font;
				}
			}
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
				if (paragraph.ParaStyle != null)
				{
					ParagraphStyle baseStyle = paragraph.ParaStyle;
					if (baseStyle.BaseStyle == null)
					{
						if (baseStyle.CharacterFormat.HasKey(235))
						{
							string styleFontName = baseStyle.CharacterFormat.FontNameFarEast;
							font = this.ᜀ(styleFontName, baseFont.ᜑ(), baseFont.ᜂ());
							if (this.ᜀ(font))
							{
								return font;
							}
						}
					}
					else
					{
						// Walks from the paragraph style up the BaseStyle chain.
						while (baseStyle.BaseStyle != null)
						{
							if (baseStyle.CharacterFormat.HasKey(235))
							{
								string styleFontName = baseStyle.CharacterFormat.FontNameFarEast;
								font = this.ᜀ(styleFontName, baseFont.ᜑ(), baseFont.ᜂ());
								if (this.ᜀ(font))
								{
									return font;
								}
							}
							baseStyle = baseStyle.BaseStyle;
						}
					}
				}
				// The paragraph break format is tried after all styles.
				if (paragraph.BreakCharacterFormat.HasKey(235))
				{
					string breakFontName = paragraph.BreakCharacterFormat.FontNameFarEast;
					font = this.ᜀ(breakFontName, baseFont.ᜑ(), baseFont.ᜂ());
					if (this.ᜀ(font))
					{
						return font;
					}
				}
			}
			if (textRange.Document != null && textRange.Document.DefCharFormat != null && textRange.Document.DefCharFormat.HasKey(235))
			{
				string defaultFontName = textRange.Document.DefCharFormat.FontNameFarEast;
				font = this.ᜀ(defaultFontName, baseFont.ᜑ(), baseFont.ᜂ());
			}
			return font;
		}

		/// <summary>
		/// Same search as the run version, starting from a format: its character style, each
		/// BaseFormat, then the document default, with the same return rules.
		/// </summary>
		private __ndf9c5f253ebabc29df565b46 ᜀ(CharacterFormat format, __ndf9c5f253ebabc29df565b46 baseFont)
		{
			if (format == null || baseFont == null)
			{
				return null;
			}
			__ndf9c5f253ebabc29df565b46 font = null;
			if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey(235))
			{
				string styleFontName = format.CharStyle.CharacterFormat.FontNameFarEast;
				font = this.ᜀ(styleFontName, baseFont.ᜑ(), baseFont.ᜂ());
				if (this.ᜀ(font))
				{
					return font;
				}
			}
			if (format.BaseFormat != null)
			{
				CharacterFormat baseFormat = format.BaseFormat as CharacterFormat;
				// The walk ends at the first BaseFormat that is null or not a CharacterFormat.
				while (baseFormat != null)
				{
					if (baseFormat.HasKey(235))
					{
						string baseFontName = baseFormat.FontNameFarEast;
						font = this.ᜀ(baseFontName, baseFont.ᜑ(), baseFont.ᜂ());
						if (this.ᜀ(font))
						{
							return font;
						}
					}
					baseFormat = baseFormat.BaseFormat as CharacterFormat;
				}
			}
			if (format.Document != null && format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasKey(235))
			{
				string defaultFontName = format.Document.DefCharFormat.FontNameFarEast;
				font = this.ᜀ(defaultFontName, baseFont.ᜑ(), baseFont.ᜂ());
			}
			return font;
		}
	}
