internal partial class FontResolver : PageLayouter, System.IDisposable {
    /// <summary>
    /// Builds the drawing font for a text range. It starts from the format's own font and style,
    /// then lets the character style, the range's explicit values and finally the range's character
    /// category override the font name and size. East Asian ranges may then be swapped for a font
    /// found by FindFarEastFont. The null check throws only when both format and range are null.
    /// </summary>
    internal System.Drawing.Font ResolveFont(WelriTec.Fields.TextRange range, WelriTec.Formatting.CharacterFormat format, ref System.Drawing.RectangleF bounds, bool ignoreScriptOffset) {
        if (format == null && range == null)
            throw new System.NullReferenceException(WelriTec.BookmarkStart.b("", 15));
        // format is cast and called without a null check, so a null format with a non-null range
        // throws here rather than at the check above.
        RunProperties runProperties = ((CharacterFormatWrapper)format).__n5feceb66ffc86f38d952786c() as RunProperties;
        // Without a range there is nothing else to inspect, so the format alone decides the font.
        if (range == null)
            return CreateFont(format);
        WelriTec.Documents.Paragraph ownerParagraph = range.OwnerParagraph;
        // A range with no owning paragraph but an owning empty paragraph also falls back to the
        // format alone, provided the run properties already hold a font.
        if (ownerParagraph == null && runProperties.myk() != null && range.OwnerEmptyParagraph != null)
            return CreateFont(format);

        System.Drawing.Font font;
        // With no character format on the range, the run's stored font is kept as is, and only the
        // East Asian step at the end can replace it.
        if (range.CharacterFormat == null) {
            font = runProperties.myk();
        } else {
            WelriTec.Formatting.CharacterFormat rangeFormat = range.CharacterFormat;
            RunProperties formatProperties = ((CharacterFormatWrapper)format).__n5feceb66ffc86f38d952786c() as RunProperties;
            font = formatProperties.myk();
            System.Drawing.FontStyle style = font.Style;
            WelriTec.Documents.FontTypeHint hint = formatProperties.mys();
            string fontName = GetFontNameFromSet(formatProperties, hint);
            // The size starts from the sub/superscript-adjusted value, and this call may change
            // bounds.
            float fontSize = ApplyFontScriptPlacementWithOptions(formatProperties.myt(), font, ref bounds, ignoreScriptOffset);
            string styleName = rangeFormat.CharStyleName;

            // The whole override block is skipped for a hyperlink range whose style name matches
            // the fixed string, so the name and size computed above are kept.
            if (!(styleName == WelriTec.BookmarkStart.b("", 15) && IsHyperlinkRange(range))) {
                // Character style values are applied first, so the range's own explicit values
                // below win over them.
                if (rangeFormat.CharStyle != null) {
                    WelriTec.Formatting.CharacterFormat styleFormat = rangeFormat.CharStyle.CharacterFormat;
                    // Only one name is taken from the style: key 235 when the hint is EastAsia,
                    // else key 270 when it is ComplexScript, else key 2.
                    if (styleFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.EastAsia && styleFormat.HasValue(235))
                        fontName = styleFormat.FontNameFarEast;
                    else if (styleFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.ComplexScript && styleFormat.HasValue(270))
                        fontName = styleFormat.FontNameBidi;
                    else if (styleFormat.HasValue(2))
                        fontName = styleFormat.FontName;
                    if (styleFormat.HasValue(190))
                        fontSize = styleFormat.FontSize;
                }
                if (rangeFormat.HasValue(190))
                    fontSize = formatProperties.myr();
                // Fields always take the run size, even when no explicit size is set.
                if (range is WelriTec.Fields.Field)
                    fontSize = formatProperties.myr();
                if (hint == WelriTec.Documents.FontTypeHint.EastAsia) {
                    if (rangeFormat.HasValue(235))
                        fontName = formatProperties.myo();
                } else if (rangeFormat.HasValue(2)) {
                    fontName = formatProperties.mym();
                }
            }

            // The category is checked after all style and explicit overrides. It replaces the name
            // for Ascii, EastAsian and ComplexScript ranges; Other changes it only when IdctHint
            // is false, and any other category keeps the earlier choice.
            CharCategory category = range.CharacterCategory;
            switch (category) {
            case CharCategory.Ascii:
                fontName = formatProperties.myn();
                break;
            case CharCategory.EastAsian:
                fontName = formatProperties.myo();
                break;
            case CharCategory.ComplexScript:
                fontName = formatProperties.myp();
                break;
            default:
                if (category == CharCategory.Other && !rangeFormat.IdctHint)
                    fontName = formatProperties.myq();
                break;
            }

            // Hyperlink ranges take their style bits from the paragraph style when one exists,
            // else from the range format, replacing the style read from the run font.
            if (IsHyperlinkRange(range)) {
                if (range.OwnerParagraph.ParaStyle != null)
                    style = range.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
                else
                    style = rangeFormat.Font.Style;
            }

            bool hyperlinkStyled = rangeFormat.CharStyleName != null
                && rangeFormat.CharStyleName == WelriTec.BookmarkStart.b("", 15)
                && IsHyperlinkRange(range);
            // The script offset is skipped for hyperlink-styled ranges and when the caller asks to
            // ignore it.
            if (!hyperlinkStyled && runProperties.myt() != WelriTec.Documents.SubSuperScript.None && !ignoreScriptOffset) {
                // ApplyScriptOffset works on a copy, so the caller's bounds keep the values set by
                // the earlier placement call.
                System.Drawing.RectangleF offsetBounds = bounds;
                fontSize = ApplyScriptOffset(range, format, ref offsetBounds);
            }

            // A case-insensitive style name match adds underline, unless the range is a hyperlink
            // or the format carries key 140.
            if (rangeFormat.CharStyleName != null
                && rangeFormat.CharStyleName.ToLower().Equals(WelriTec.BookmarkStart.b("", 15))
                && !IsHyperlinkRange(range)
                && !format.HasKey(140))
                style |= System.Drawing.FontStyle.Underline;

            // A run of only spaces outside a frame layout context loses strikeout and underline in
            // two cases. One is when it has no next sibling; the other is when the settings flag
            // is off and IsWhitespaceRun reports trailing whitespace.
            if ((int)runProperties.myu() != 0 || runProperties.myk().Strikeout) {
                if (range.Text.Trim(' ') == string.Empty
                    && !(((LayoutItem2)range).__n6b86b273ff34fce19d6b804e() is FrameLayoutContext)) {
                    if (range.NextSibling == null
                        || (!range.Document.Settings.zie().zjp() && IsWhitespaceRun(range))) {
                        style &= ~System.Drawing.FontStyle.Strikeout;
                        style &= ~System.Drawing.FontStyle.Underline;
                    }
                }
            }

            // A zero size is raised to 0.5 so the font is created with a positive size.
            if (fontSize == 0f)
                fontSize = 0.5f;
            font = CreateStyledFont(fontName, fontSize, style, format);
            // When the run's flag is set and its complex-script name is non-empty and differs from
            // its main name, a font built from the range's bidi name is returned at once, skipping
            // the East Asian lookup.
            if (formatProperties.myv()
                && !string.IsNullOrEmpty(formatProperties.myp())
                && formatProperties.mym() != formatProperties.myp())
                return new System.Drawing.Font(rangeFormat.FontNameBidi, fontSize, rangeFormat.Font.Style);
        }

        // Only East Asian ranges go on to the far-east lookup.
        if (range.CharacterCategory != CharCategory.EastAsian)
            return font;
        // FindFarEastFont is tried only when IsFontBlank is false for the resolved font; a null
        // result keeps the resolved font.
        if (!IsFontBlank(font)) {
            System.Drawing.Font farEastFont = FindFarEastFont(range, font);
            if (farEastFont != null)
                font = farEastFont;
        }
        return font;
    }

    /// <summary>
    /// Null counts as blank; otherwise the answer comes from the erf flag of the font's family
    /// info.
    /// </summary>
    private bool IsFontBlank(System.Drawing.Font font) {
        if (font == null)
            return true;
        return GetFontFamilyInfo(font).erf();
    }

    /// <summary>
    /// Searches sources in order: character style, paragraph style chain, paragraph break format,
    /// document default. Each source carrying key 235 builds a font with baseFont's size and style.
    /// The search returns as soon as IsFontBlank is true for a candidate; otherwise it returns the
    /// last candidate built, or null if no source carried the key.
    /// </summary>
    private System.Drawing.Font FindFarEastFont(WelriTec.Fields.TextRange range, System.Drawing.Font baseFont) {
        if (range == null || baseFont == null)
            return null;
        System.Drawing.Font font = null;

        if (range.CharacterFormat.CharStyle != null
            && range.CharacterFormat.CharStyle.CharacterFormat.HasKey(235)) {
            string styleFontName = range.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
            font = new System.Drawing.Font(styleFontName, baseFont.Size, baseFont.Style);
            if (IsFontBlank(font))
                return font;
        }

        // A range outside a normal paragraph falls back to its owning empty paragraph.
        WelriTec.Documents.Paragraph paragraph = range.OwnerParagraph ?? range.OwnerEmptyParagraph;
        if (paragraph != null) {
            if (paragraph.ParaStyle != null) {
                WelriTec.Documents.ParagraphStyle paragraphStyle = paragraph.ParaStyle;
                // A style without a base style is checked on its own.
                if (paragraphStyle.BaseStyle == null) {
                    if (paragraphStyle.CharacterFormat.HasKey(235)) {
                        string paragraphFontName = paragraphStyle.CharacterFormat.FontNameFarEast;
                        font = new System.Drawing.Font(paragraphFontName, baseFont.Size, baseFont.Style);
                        if (IsFontBlank(font))
                            return font;
                    }
                } else {
                    // The loop stops once BaseStyle is null, so the last style in a chain is not
                    // checked inside it.
                    while (paragraphStyle.BaseStyle != null) {
                        if (paragraphStyle.CharacterFormat.HasKey(235)) {
                            string baseFontName = paragraphStyle.CharacterFormat.FontNameFarEast;
                            font = new System.Drawing.Font(baseFontName, baseFont.Size, baseFont.Style);
                            if (IsFontBlank(font))
                                return font;
                        }
                        paragraphStyle = paragraphStyle.BaseStyle;
                    }
                }
            }
            if (paragraph.BreakCharacterFormat.HasKey(235)) {
                string breakFontName = paragraph.BreakCharacterFormat.FontNameFarEast;
                font = new System.Drawing.Font(breakFontName, baseFont.Size, baseFont.Style);
                if (IsFontBlank(font))
                    return font;
            }
        }

        if (range.Document != null
            && range.Document.DefCharFormat != null
            && range.Document.DefCharFormat.HasKey(235)) {
            string defaultFontName = range.Document.DefCharFormat.FontNameFarEast;
            font = new System.Drawing.Font(defaultFontName, baseFont.Size, baseFont.Style);
        }
        return font;
    }

    /// <summary>
    /// Runs the same ordered search as FindFarEastFont but starts from a character format: its
    /// character style, then its BaseFormat chain, then the document default. The same early-return
    /// and last-candidate rules apply.
    /// </summary>
    private System.Drawing.Font FindStyleFarEastFont(WelriTec.Formatting.CharacterFormat format, System.Drawing.Font baseFont) {
        if (format == null || baseFont == null)
            return null;
        System.Drawing.Font font = null;

        if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey(235)) {
            string styleFontName = format.CharStyle.CharacterFormat.FontNameFarEast;
            font = new System.Drawing.Font(styleFontName, baseFont.Size, baseFont.Style);
            if (IsFontBlank(font))
                return font;
        }

        if (format.BaseFormat != null) {
            // The chain ends at a null base format or one that is not a CharacterFormat.
            WelriTec.Formatting.CharacterFormat current = format.BaseFormat as WelriTec.Formatting.CharacterFormat;
            while (current != null) {
                if (current.HasKey(235)) {
                    string baseFontName = current.FontNameFarEast;
                    font = new System.Drawing.Font(baseFontName, baseFont.Size, baseFont.Style);
                    if (IsFontBlank(font))
                        return font;
                }
                current = current.BaseFormat as WelriTec.Formatting.CharacterFormat;
            }
        }

        if (format.Document != null
            && format.Document.DefCharFormat != null
            && format.Document.DefCharFormat.HasKey(235)) {
            string defaultFontName = format.Document.DefCharFormat.FontNameFarEast;
            font = new System.Drawing.Font(defaultFontName, baseFont.Size, baseFont.Style);
        }
        return font;
    }

    /// <summary>
    /// Reports whether a blank range is followed, up to the paragraph end or the first break, only
    /// by blank text ranges, bookmarks and breaks.
    /// </summary>
    private bool IsWhitespaceRun(WelriTec.Fields.TextRange range) {
        if (!string.IsNullOrEmpty(range.Text.Trim(' ')))
            return false;
        // Being the paragraph's last child counts as trailing whitespace.
        if (range.OwnerParagraph.ChildObjects.LastItem == range)
            return true;

        WelriTec.DocumentObject sibling = range.NextSibling as WelriTec.DocumentObject;
        do {
            // Any sibling that is not a bookmark, break or blank text range ends the search with
            // false.
            if (!(sibling is WelriTec.BookmarkStart || sibling is WelriTec.BookmarkEnd || sibling is WelriTec.Break)) {
                WelriTec.Fields.TextRange siblingText = sibling as WelriTec.Fields.TextRange;
                if (siblingText == null || siblingText.Text.Trim(' ') != string.Empty)
                    return false;
            }
            // The first break reached ends the search with true.
            if (sibling is WelriTec.Break)
                return true;
            sibling = sibling.NextSibling as WelriTec.DocumentObject;
        } while (sibling != null);
        // Reaching the end of the siblings without a non-blank item also counts as whitespace
        // only.
        return true;
    }
}
