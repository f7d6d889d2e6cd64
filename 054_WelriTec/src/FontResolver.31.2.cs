internal partial class FontResolver : DocumentLayouter, System.IDisposable {
	/// <summary>
	/// Resolves the font for a run in layers. Without a range, the format alone decides. Otherwise
	/// the name and size come from the metrics and are overridden by the character style, then by
	/// the range's own values, then by the character category. After that come style adjustments, a
	/// clamp on the size, and an optional far-east lookup at the end.
	/// </summary>
	internal System.Drawing.Font ResolveRunFont (WelriTec.Fields.TextRange textRange, WelriTec.Formatting.CharacterFormat format, ref System.Drawing.RectangleF bounds, bool skipMeasure) {
		// The method throws only when both arguments are null. A null format with a non-null range
		// gets past this check.
		if (format == null && textRange == null) {
			throw new System.NullReferenceException (WelriTec.BookmarkStart.b ("", 15));
		}
		CharacterMetrics metrics = ((FormatAdapter)format).emc () as CharacterMetrics;
		if (textRange == null) {
			return GetFont (format);
		}
		WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph;
		// A range with no owning paragraph but with an owner empty paragraph also falls back to
		// the format-only font, as long as the metrics yield a font.
		if (paragraph == null && metrics.nae () != null && textRange.OwnerEmptyParagraph != null) {
			return GetFont (format);
		}
		System.Drawing.Font font = null;
		if (textRange == null || textRange.CharacterFormat == null) {
			font = metrics.nae ();
		}
		else {
			WelriTec.Formatting.CharacterFormat rangeFormat = textRange.CharacterFormat;
			CharacterMetrics formatMetrics = ((FormatAdapter)format).emc () as CharacterMetrics;
			font = formatMetrics.nae ();
			System.Drawing.FontStyle style = font.Style;
			WelriTec.Documents.FontTypeHint hint = formatMetrics.nam ();
			// These are starting values. The style, range and category steps below may replace the
			// name and size.
			string fontName = GetFontNameFromProvider (formatMetrics, hint);
			float fontSize = emn (formatMetrics.nan (), font, ref bounds, skipMeasure);
			string charStyleName = textRange.CharacterFormat.CharStyleName;
			// The style and range overrides are skipped only when the style name matches the
			// literal and emf accepts the range. In that case the metrics-based name and size
			// stand.
			if (!(charStyleName == WelriTec.BookmarkStart.b ("", 15) && emf (textRange))) {
				if (textRange.CharacterFormat.CharStyle != null) {
					WelriTec.Formatting.CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
					if (styleFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.EastAsia && styleFormat.HasValue (235)) {
						fontName = styleFormat.FontNameFarEast;
					}
					else if (styleFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.ComplexScript && styleFormat.HasValue (270)) {
						fontName = styleFormat.FontNameBidi;
					}
					else if (styleFormat.HasValue (2)) {
						fontName = styleFormat.FontName;
					}
					// The style's size is applied first so that a size set on the range itself
					// (the check just below) wins over it.
					if (styleFormat.HasValue (190)) {
						fontSize = styleFormat.FontSize;
					}
				}
				if (rangeFormat.HasValue (190)) {
					fontSize = formatMetrics.nal ();
				}
				// A Field always takes its size from nal, whether or not the range sets a size.
				if (textRange is WelriTec.Fields.Field) {
					fontSize = formatMetrics.nal ();
				}
				// With an EastAsia hint, only the far-east key is consulted, and the plain key 2
				// is ignored even when present.
				if (hint == WelriTec.Documents.FontTypeHint.EastAsia) {
					if (rangeFormat.HasValue (235)) {
						fontName = formatMetrics.nai ();
					}
				}
				else if (rangeFormat.HasValue (2)) {
					fontName = formatMetrics.nag ();
				}
			}
			// The category switch runs last, so it overrides every name chosen above. The one
			// exception is Other with IdctHint set, which keeps the earlier name.
			if (textRange != null && rangeFormat != null) {
				CharCategory category = textRange.CharacterCategory;
				switch (category) {
				case CharCategory.Ascii:
					fontName = formatMetrics.nah ();
					break;
				case CharCategory.EastAsian:
					fontName = formatMetrics.nai ();
					break;
				case CharCategory.ComplexScript:
					fontName = formatMetrics.naj ();
					break;
				case CharCategory.Other:
					if (!rangeFormat.IdctHint) {
						fontName = formatMetrics.nak ();
					}
					break;
				}
			}
			// When emf accepts the range, the style comes from the paragraph style if one exists,
			// otherwise from the range's own format. This replaces the style taken from the
			// metrics font.
			if (emf (textRange)) {
				style = textRange.OwnerParagraph.ParaStyle != null ? textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style : rangeFormat.Font.Style;
			}
			bool isStyledSpecialRun = textRange != null && rangeFormat != null && rangeFormat.CharStyleName != null && rangeFormat.CharStyleName == WelriTec.BookmarkStart.b ("", 15) && emf (textRange);
			if (!isStyledSpecialRun && (int)metrics.nan () != 0 && !skipMeasure) {
				// The measurement works on a copy of bounds (RectangleF is a struct), so the
				// caller's rectangle keeps whatever the first emn call produced.
				System.Drawing.RectangleF rangeBounds = bounds;
				fontSize = emn (textRange, format, ref rangeBounds);
			}
			// Underline is forced on only when the lowercased style name matches, emf rejects the
			// range, and the format lacks key 140.
			if (rangeFormat.CharStyleName != null && rangeFormat.CharStyleName.ToLower ().Equals (WelriTec.BookmarkStart.b ("", 15)) && !emf (textRange) && !format.HasKey (140)) {
				style |= System.Drawing.FontStyle.Underline;
			}
			if ((int)metrics.nao () != 0 || metrics.nae ().Strikeout) {
				// Only blank runs (spaces only) that are not laid out as tabs lose strikeout and
				// underline. This happens either when the run is the last sibling, or when the
				// settings flag is off and IsSeparatorRun holds.
				if (textRange.Text.Trim (' ') == string.Empty && !(((DocumentElement2)textRange).__n6b86b273ff34fce19d6b804e () is TabLayout)) {
					if (textRange.NextSibling == null) {
						style &= ~System.Drawing.FontStyle.Strikeout;
						style &= ~System.Drawing.FontStyle.Underline;
					}
					else if (!textRange.Document.Settings.zka ().zll () && IsSeparatorRun (textRange)) {
						style &= ~System.Drawing.FontStyle.Strikeout;
						style &= ~System.Drawing.FontStyle.Underline;
					}
				}
			}
			// System.Drawing.Font throws for a non-positive em size, so a size of zero is raised
			// to 0.5 before the font is built.
			if (fontSize == 0f) {
				fontSize = 0.5f;
			}
			font = CreateFontFromMarkup (fontName, fontSize, style, format);
			// In this case a font named by the range's bidi name is returned directly. That skips
			// the far-east lookup below.
			if (formatMetrics.naq () && !string.IsNullOrEmpty (formatMetrics.naj ()) && formatMetrics.nag () != formatMetrics.naj ()) {
				return new System.Drawing.Font (rangeFormat.FontNameBidi, fontSize, rangeFormat.Font.Style);
			}
		}
		// The far-east search runs only for EastAsian runs whose current font IsFontUnset reports
		// as false. A null result keeps the current font.
		if (textRange.CharacterCategory == CharCategory.EastAsian && !IsFontUnset (font)) {
			System.Drawing.Font farEastFont = ResolveFontForRange (textRange, font);
			if (farEastFont != null) {
				font = farEastFont;
			}
		}
		return font;
	}
	/// <summary>
	/// A null font counts as unset. Any other font is judged by emq(font).esk().
	/// </summary>
	private bool IsFontUnset (System.Drawing.Font font) {
		if (font == null) {
			return true;
		}
		return emq (font).esk ();
	}
	/// <summary>
	/// Searches candidate far-east font names in a fixed order: the character style, the paragraph
	/// style chain, the paragraph break format, and finally the document default. Each candidate
	/// keeps the base font's size and style. It is returned as soon as IsFontUnset reports true for
	/// it.
	/// </summary>
	private System.Drawing.Font ResolveFontForRange (WelriTec.Fields.TextRange textRange, System.Drawing.Font baseFont) {
		if (textRange == null || baseFont == null) {
			return null;
		}
		System.Drawing.Font font = null;
		if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey (235)) {
			font = new System.Drawing.Font (textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
			if (IsFontUnset (font)) {
				return font;
			}
		}
		WelriTec.Documents.Paragraph paragraph;
		if (textRange.OwnerParagraph != null) {
			paragraph = textRange.OwnerParagraph;
		}
		else if (textRange.OwnerEmptyParagraph != null) {
			paragraph = textRange.OwnerEmptyParagraph;
		}
		else {
			paragraph = null;
		}
		if (paragraph != null) {
			if (paragraph.ParaStyle != null) {
				WelriTec.Documents.ParagraphStyle paraStyle = paragraph.ParaStyle;
				if (paraStyle.BaseStyle == null) {
					if (paraStyle.CharacterFormat.HasKey (235)) {
						font = new System.Drawing.Font (paraStyle.CharacterFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
						if (IsFontUnset (font)) {
							return font;
						}
					}
				}
				else {
					// Walks up through base styles while each has a further base, checking key 235
					// on each style visited.
					while (paraStyle.BaseStyle != null) {
						if (paraStyle.CharacterFormat.HasKey (235)) {
							font = new System.Drawing.Font (paraStyle.CharacterFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
							if (IsFontUnset (font)) {
								return font;
							}
						}
						paraStyle = paraStyle.BaseStyle;
					}
				}
			}
			if (paragraph.BreakCharacterFormat.HasKey (235)) {
				font = new System.Drawing.Font (paragraph.BreakCharacterFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
				if (IsFontUnset (font)) {
					return font;
				}
			}
		}
		// The document default is taken without the IsFontUnset check. If no source has key 235,
		// the result is the last candidate tried, or null if none was tried.
		if (textRange.Document != null && textRange.Document.DefCharFormat != null && textRange.Document.DefCharFormat.HasKey (235)) {
			font = new System.Drawing.Font (textRange.Document.DefCharFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
		}
		return font;
	}
	/// <summary>
	/// Same search as ResolveFontForRange but driven by a format. It goes from the character style
	/// through the BaseFormat chain to the document default, stopping when a link in the chain is
	/// not a CharacterFormat.
	/// </summary>
	private System.Drawing.Font ResolveFontForFormat (WelriTec.Formatting.CharacterFormat format, System.Drawing.Font baseFont) {
		if (format == null || baseFont == null) {
			return null;
		}
		System.Drawing.Font font = null;
		if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey (235)) {
			font = new System.Drawing.Font (format.CharStyle.CharacterFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
			if (IsFontUnset (font)) {
				return font;
			}
		}
		if (format.BaseFormat != null) {
			WelriTec.Formatting.CharacterFormat baseFormat = format.BaseFormat as WelriTec.Formatting.CharacterFormat;
			while (baseFormat != null) {
				if (baseFormat.HasKey (235)) {
					font = new System.Drawing.Font (baseFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
					if (IsFontUnset (font)) {
						return font;
					}
				}
				baseFormat = baseFormat.BaseFormat as WelriTec.Formatting.CharacterFormat;
			}
		}
		if (format.Document != null && format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasKey (235)) {
			font = new System.Drawing.Font (format.Document.DefCharFormat.FontNameFarEast, baseFont.Size, baseFont.Style);
		}
		return font;
	}
	/// <summary>
	/// True only for a blank run that ends its paragraph in effect. Example: " " followed by
	/// BookmarkEnd and then Break gives true, and " " followed by "abc" gives false.
	/// </summary>
	private bool IsSeparatorRun (WelriTec.Fields.TextRange textRange) {
		bool result = false;
		if (!string.IsNullOrEmpty (textRange.Text.Trim (' '))) {
			return result;
		}
		if (textRange.OwnerParagraph.ChildObjects.LastItem == textRange) {
			result = true;
			return result;
		}
		WelriTec.DocumentObject sibling = textRange.NextSibling as WelriTec.DocumentObject;
		// Bookmarks and blank runs are skipped. A Break or the end of the siblings counts as a
		// separator, while any other sibling ends the loop with false.
		while (sibling is WelriTec.BookmarkStart || sibling is WelriTec.BookmarkEnd || sibling is WelriTec.Break || (sibling is WelriTec.Fields.TextRange && ((WelriTec.Fields.TextRange)sibling).Text.Trim (' ') == string.Empty)) {
			if (sibling is WelriTec.Break) {
				result = true;
				return result;
			}
			sibling = sibling.NextSibling as WelriTec.DocumentObject;
			if (sibling == null) {
				result = true;
				return result;
			}
		}
		return result;
	}
}
