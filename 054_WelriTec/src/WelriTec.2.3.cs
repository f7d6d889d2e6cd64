internal partial class spr᪺ : RendererBase, System.IDisposable {
    /// <summary>
    /// Resolves the drawing font for a text range. When both arguments are null it throws; with no
    /// range it hands off to ᜃ(format). Otherwise it starts from the font of the format's
    /// properties and builds the name, size and style in layers: character style values, then the
    /// range's own format, then the range's character category, then the underline and strikeout
    /// rules. ᜂ builds the font from the result, and far-east ranges may then get a replacement
    /// from the style-chain search below.
    /// </summary>
    internal System.Drawing.Font ᜁ(WelriTec.Fields.TextRange textRange, WelriTec.Formatting.CharacterFormat format, ref System.Drawing.RectangleF bounds, bool ignoreBounds) {
        if (format == null && textRange == null) {
            throw new System.NullReferenceException(WelriTec.BookmarkStart.b("", 14));
        }
        // The as cast yields null when the Format behind the sprឋ cast is not an sprᲆ.
        sprᲆ baseProps = ((sprឋ)format).Format as sprᲆ;
        if (textRange == null) {
            return ᜃ(format);
        }
        WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph;
        // A range with no owning paragraph but with an owner empty paragraph is also handed to
        // ᜃ(format), provided baseProps already has a font.
        if (paragraph == null && baseProps.GetFont() != null && textRange.OwnerEmptyParagraph != null) {
            return ᜃ(format);
        }
        System.Drawing.Font font = null;
        // Without a character format on the range, the properties font is kept unchanged, and only
        // the far-east step at the end can replace it.
        if (textRange.CharacterFormat == null) {
            font = baseProps.GetFont();
        }
        else {
            WelriTec.Formatting.CharacterFormat charFormat = textRange.CharacterFormat;
            sprᲆ props = ((sprឋ)format).Format as sprᲆ;
            font = props.GetFont();
            // Starting values: the style comes from the properties font, the name from ᜀ(props,
            // hint), and the size from ᜀ given the sub/superscript value and bounds.
            System.Drawing.FontStyle fontStyle = font.Style;
            WelriTec.Documents.FontTypeHint hint = props.GetFontTypeHint();
            string fontName = ᜀ(props, hint);
            float fontSize = ᜀ(props.GetSubSuperScript(), font, ref bounds, ignoreBounds);
            string charStyleName = textRange.CharacterFormat.CharStyleName;
            // The style and direct-format overrides below are skipped only when the style name
            // equals the string from BookmarkStart.b and ᜄ holds for the range.
            if (charStyleName != WelriTec.BookmarkStart.b("", 14) || !ᜄ(textRange)) {
                if (textRange.CharacterFormat.CharStyle != null) {
                    WelriTec.Formatting.CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
                    // From the character style, the first matching branch wins: the far-east name
                    // under an EastAsia hint with key 235, the bidi name under a ComplexScript
                    // hint with key 270, and otherwise the plain name when key 2 is set.
                    if (styleFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.EastAsia && styleFormat.HasValue(235)) {
                        fontName = styleFormat.FontNameFarEast;
                    }
                    else if (styleFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.ComplexScript && styleFormat.HasValue(270)) {
                        fontName = styleFormat.FontNameBidi;
                    }
                    else if (styleFormat.HasValue(2)) {
                        fontName = styleFormat.FontName;
                    }
                    if (styleFormat.HasValue(190)) {
                        fontSize = styleFormat.FontSize;
                    }
                }
                // When the range's own format has key 190, the size goes back to
                // props.GetFontSize(), overriding any size taken from the character style; fields
                // always get that size.
                if (charFormat.HasValue(190)) {
                    fontSize = props.GetFontSize();
                }
                if (textRange is WelriTec.Fields.Field) {
                    fontSize = props.GetFontSize();
                }
                // Under an EastAsia hint only key 235 is consulted, so a plain name set through
                // key 2 is ignored for such ranges.
                if (hint == WelriTec.Documents.FontTypeHint.EastAsia) {
                    if (charFormat.HasValue(235)) {
                        fontName = props.GetFontNameFarEast();
                    }
                }
                else if (charFormat.HasValue(2)) {
                    fontName = props.GetFontName();
                }
            }
            // The category overrides any earlier name for Ascii, FarEast and ComplexScript ranges.
            // An Other range gets the non-far-east name unless IdctHint is set, and any remaining
            // category keeps the name chosen so far.
            WelriTec.CharacterCategory category = textRange.CharacterCategory;
            switch (category) {
                case WelriTec.CharacterCategory.Ascii:
                    fontName = props.GetFontNameAscii();
                    break;
                case WelriTec.CharacterCategory.FarEast:
                    fontName = props.GetFontNameFarEast();
                    break;
                case WelriTec.CharacterCategory.ComplexScript:
                    fontName = props.GetFontNameBidi();
                    break;
                default:
                    if (category == WelriTec.CharacterCategory.Other && !charFormat.IdctHint) {
                        fontName = props.GetFontNameNonFarEast();
                    }
                    break;
            }
            // When ᜄ holds, the whole style is replaced, including bold and italic taken from the
            // properties font. It comes from the paragraph style's font, or from the range's own
            // format if the paragraph has no style.
            if (ᜄ(textRange)) {
                if (textRange.OwnerParagraph.ParaStyle != null) {
                    fontStyle = textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
                }
                else {
                    fontStyle = charFormat.Font.Style;
                }
            }
            // The size from above is kept when keepSize is true, when ignoreBounds is set, or when
            // the sub/superscript value is 0. Otherwise it is recomputed on a copy of bounds;
            // RectangleF is a struct, so this call does not change the caller's rectangle.
            bool keepSize = charFormat.CharStyleName != null && charFormat.CharStyleName == WelriTec.BookmarkStart.b("", 14) && ᜄ(textRange);
            if (!keepSize && baseProps.GetSubSuperScript() != 0 && !ignoreBounds) {
                System.Drawing.RectangleF area = bounds;
                fontSize = ᜀ(textRange, format, ref area);
            }
            // Underline is added when the lowercased style name matches the string, ᜄ does not
            // hold, and the format lacks key 140.
            if (charFormat.CharStyleName != null && charFormat.CharStyleName.ToLower().Equals(WelriTec.BookmarkStart.b("", 14)) && !ᜄ(textRange) && !format.HasKey(140)) {
                fontStyle |= System.Drawing.FontStyle.Underline;
            }
            // For a range of spaces only that is not laid out as a tab, underline and strikeout
            // are cleared in two cases. The first is when it has no next sibling. The second is
            // when the settings check is false and ᜀ(textRange) finds nothing but blanks up to a
            // break or the end of the paragraph.
            if (baseProps.GetUnderlineStyle() != 0 || baseProps.GetFont().Strikeout) {
                if (textRange.Text.Trim(' ') == string.Empty && !(((LayoutElement2)textRange).GetLayoutInfo() is TabLayoutInfo)) {
                    if (textRange.NextSibling == null) {
                        fontStyle &= ~System.Drawing.FontStyle.Strikeout;
                        fontStyle &= ~System.Drawing.FontStyle.Underline;
                    }
                    else if (!textRange.Document.Settings.ᜃ().jak() && ᜀ(textRange)) {
                        fontStyle &= ~System.Drawing.FontStyle.Strikeout;
                        fontStyle &= ~System.Drawing.FontStyle.Underline;
                    }
                }
            }
            // System.Drawing.Font rejects a size of zero, so 0 becomes 0.5.
            if (fontSize == 0f) {
                fontSize = 0.5f;
            }
            font = ᜂ(fontName, fontSize, fontStyle, format);
            // For bidi properties whose bidi name differs from the main name, the font is rebuilt
            // from the character format's bidi name and style at the computed size. This early
            // return skips the far-east step below.
            if (props.IsBidi() && !string.IsNullOrEmpty(props.GetFontNameBidi()) && props.GetFontName() != props.GetFontNameBidi()) {
                return new System.Drawing.Font(charFormat.FontNameBidi, fontSize, charFormat.Font.Style);
            }
        }
        // ᜀ(textRange, font) is tried only when ᜁ(font) is false; a null result leaves the current
        // font in place.
        if (textRange.CharacterCategory == WelriTec.CharacterCategory.FarEast && !ᜁ(font)) {
            System.Drawing.Font farEastFont = ᜀ(textRange, font);
            if (farEastFont != null) {
                font = farEastFont;
            }
        }
        return font;
    }

    /// <summary>
    /// A null font counts as true here; otherwise the answer is ᜀ() on what ᜂ(font) returns.
    /// </summary>
    private bool ᜁ(System.Drawing.Font font) {
        if (font == null) {
            return true;
        }
        return ᜂ(font).ᜀ();
    }

    /// <summary>
    /// Looks for a far-east font name (key 235) in this order: the range's character style, its
    /// paragraph style and that style's bases, the paragraph break format, then the document
    /// default. Each candidate is built with baseFont's size and style and returned as soon as ᜁ
    /// accepts it. The document default is returned without that check. If only rejected candidates
    /// were found, the last one built is returned; null comes back only when no level has key 235.
    /// </summary>
    private System.Drawing.Font ᜀ(WelriTec.Fields.TextRange textRange, System.Drawing.Font baseFont) {
        System.Drawing.Font font;
        WelriTec.Documents.Paragraph paragraph;
        WelriTec.Documents.ParagraphStyle paragraphStyle;
        string fontNameFarEast;
        string fontNameFarEast2;
        string fontNameFarEast3;
        string fontNameFarEast4;
        if (textRange == null || baseFont == null) {
            return null;
        }
        font = null;
        if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235)) {
            fontNameFarEast2 = textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
            font = new System.Drawing.Font(fontNameFarEast2, baseFont.Size, baseFont.Style);
            if (ᜁ(font)) {
                return font;
            }
        }
        // A range without an owning paragraph falls back to its owner empty paragraph.
        paragraph = (textRange.OwnerParagraph ?? textRange.OwnerEmptyParagraph);
        if (paragraph != null) {
            if (paragraph.ParaStyle != null) {
                paragraphStyle = paragraph.ParaStyle;
                if (paragraphStyle.BaseStyle == null) {
                    if (paragraphStyle.CharacterFormat.HasKey(235)) {
                        fontNameFarEast3 = paragraphStyle.CharacterFormat.FontNameFarEast;
                        font = new System.Drawing.Font(fontNameFarEast3, baseFont.Size, baseFont.Style);
                        if (ᜁ(font)) {
                            return font;
                        }
                    }
                }
                else {
                    while (paragraphStyle.BaseStyle != null) {
                        if (paragraphStyle.CharacterFormat.HasKey(235)) {
                            fontNameFarEast3 = paragraphStyle.CharacterFormat.FontNameFarEast;
                            font = new System.Drawing.Font(fontNameFarEast3, baseFont.Size, baseFont.Style);
                            if (ᜁ(font)) {
                                return font;
                            }
                        }
                        paragraphStyle = paragraphStyle.BaseStyle;
                    }
                }
            }
            // The paragraph's break character format is tried after its styles.
            if (paragraph.BreakCharacterFormat.HasKey(235)) {
                fontNameFarEast = paragraph.BreakCharacterFormat.FontNameFarEast;
                font = new System.Drawing.Font(fontNameFarEast, baseFont.Size, baseFont.Style);
                if (ᜁ(font)) {
                    return font;
                }
            }
        }
        if (textRange.Document != null && textRange.Document.DefCharFormat != null && textRange.Document.DefCharFormat.HasKey(235)) {
            fontNameFarEast4 = textRange.Document.DefCharFormat.FontNameFarEast;
            font = new System.Drawing.Font(fontNameFarEast4, baseFont.Size, baseFont.Style);
        }
        return font;
    }

    /// <summary>
    /// The same search for a bare character format: its character style, then each BaseFormat in
    /// turn, then the document default, with the same return rules. The loop ends at the first base
    /// that is null or not a CharacterFormat.
    /// </summary>
    private System.Drawing.Font ᜀ(WelriTec.Formatting.CharacterFormat format, System.Drawing.Font baseFont) {
        System.Drawing.Font font;
        WelriTec.Formatting.CharacterFormat characterFormat;
        string fontNameFarEast;
        string fontNameFarEast2;
        if (format == null || baseFont == null) {
            return null;
        }
        font = null;
        if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey(235)) {
            fontNameFarEast2 = format.CharStyle.CharacterFormat.FontNameFarEast;
            font = new System.Drawing.Font(fontNameFarEast2, baseFont.Size, baseFont.Style);
            if (ᜁ(font)) {
                return font;
            }
        }
        if (format.BaseFormat != null) {
            for (characterFormat = format.BaseFormat as WelriTec.Formatting.CharacterFormat; characterFormat != null; characterFormat = characterFormat.BaseFormat as WelriTec.Formatting.CharacterFormat) {
                if (characterFormat.HasKey(235)) {
                    fontNameFarEast2 = characterFormat.FontNameFarEast;
                    font = new System.Drawing.Font(fontNameFarEast2, baseFont.Size, baseFont.Style);
                    if (ᜁ(font)) {
                        return font;
                    }
                }
            }
        }
        if (format.Document != null && format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasKey(235)) {
            fontNameFarEast = format.Document.DefCharFormat.FontNameFarEast;
            font = new System.Drawing.Font(fontNameFarEast, baseFont.Size, baseFont.Style);
        }
        return font;
    }

    /// <summary>
    /// Returns true when the range is blank and only blank text follows it in the paragraph, up to
    /// a Break or the end. Bookmark starts and ends are stepped over. Trim(' ') strips only spaces,
    /// so a tab counts as content. Example: " " then BookmarkStart, " " and Break gives true; " "
    /// then "a" gives false.
    /// </summary>
    private bool ᜀ(WelriTec.Fields.TextRange textRange) {
        WelriTec.DocumentObject documentObject;
        if (!string.IsNullOrEmpty(textRange.Text.Trim(' '))) {
            return false;
        }
        if (textRange.OwnerParagraph.ChildObjects.LastItem == textRange) {
            return true;
        }
        // A null next sibling is neither a skipped type nor a TextRange, so the loop returns false
        // at once.
        documentObject = (textRange.NextSibling as WelriTec.DocumentObject);
        do {
            if (!(documentObject is WelriTec.BookmarkStart || documentObject is WelriTec.BookmarkEnd || documentObject is WelriTec.Break)) {
                WelriTec.Fields.TextRange nextRange = documentObject as WelriTec.Fields.TextRange;
                if (nextRange == null || nextRange.Text.Trim(' ') != string.Empty) {
                    return false;
                }
            }
            // A Break ends the scan with true, so text after the break does not matter.
            if (documentObject is WelriTec.Break) {
                return true;
            }
            documentObject = (documentObject.NextSibling as WelriTec.DocumentObject);
        } while (documentObject != null);
        return true;
    }
}
