/*
 * Resolves the font used to draw a text range from layered formatting. ResolveFontMetrics starts
 * from run properties and lets the character style, the direct format and the character category
 * override the font name and size in turn. It then adjusts the style bits for hyperlinks,
 * underline and trailing blank runs, and builds the final font with ResolveStyledFont. When an
 * East Asian range ends up with a font that IsUsableFont rejects, FindFarEastFontHandle searches
 * outward through the formatting hierarchy for a usable far east font. FindStyleFarEastFontHandle
 * runs the same search over a character format's base chain.
 */
using System;
using System.Text;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

/// <summary>
/// Represents a class to draw a layout textrange.
/// </summary>
internal partial class FontResolver : PageLayouter, IDisposable
{
    #region Methods

    /// <summary>
    /// Resolves the font used to draw the specified textrange.
    /// </summary>
    /// <param name="textRange">The specified textrange.</param>
    /// <param name="defaultFormat">The default character format.</param>
    /// <param name="extensionRect">The bounds that are adjusted for sub- and superscript.</param>
    /// <param name="isMath">Whether the textrange belongs to a math object.</param>
    /// <returns>Returns the resolved font.</returns>
    internal FontHandle ResolveFontMetrics(WelriTec.Fields.TextRange textRange, CharacterFormat defaultFormat, ref RectangleF extensionRect, bool isMath)
    {
        // The throw happens only when both arguments are null; a null textRange with a format
        // present is measured from that format instead.
        if (defaultFormat == null && textRange == null)
        {
            throw new NullReferenceException(BookmarkStart.b("", 4));
        }

        // defaultProps comes from defaultFormat and is read again further down for the
        // sub/superscript check and the strikeout and underline test.
        RunProperties defaultProps = ((CharacterFormatWrapper)defaultFormat).__n5feceb66ffc86f38d952786c() as RunProperties;
        if (textRange == null)
        {
            return MeasureFormat(defaultFormat);
        }

        Paragraph ownerPara = textRange.OwnerParagraph;
        // A range with no owner paragraph but an OwnerEmptyParagraph is measured from the default
        // format, provided defaultProps.myk() is non-null.
        if (ownerPara == null && defaultProps.myk() != null && textRange.OwnerEmptyParagraph != null)
        {
            return MeasureFormat(defaultFormat);
        }

        FontHandle fontF = null;
        if (textRange.CharacterFormat == null)
        {
            // With no character format, the font comes from defaultProps alone and skips every
            // override below, going straight to the East Asian fallback.
            fontF = CreateFontHandle(defaultProps.mym(), defaultProps.myr(), defaultProps.myl());
        }
        else
        {
            CharacterFormat charFormat = textRange.CharacterFormat;
            RunProperties props = ((CharacterFormatWrapper)defaultFormat).__n5feceb66ffc86f38d952786c() as RunProperties;
            fontF = CreateFontHandle(props.mym(), props.myr(), props.myl());
            // style starts as the created font's style; the hyperlink, underline and blank-run
            // rules below change it before the final font is built.
            FontStyle style = fontF.__neb1e33e8a81b697b75855af6();
            FontTypeHint hint = props.mys();
            string strFontName = GetFontNameFromSet(props, hint);
            // ApplyRunScriptPlacementWithOptions gives the starting size and may adjust
            // extensionRect; later overrides can replace this size.
            float size = ApplyRunScriptPlacementWithOptions(props.myt(), fontF, ref extensionRect, isMath);
            string charStyleName = textRange.CharacterFormat.CharStyleName;

            // Overrides are skipped only when the style name matches and the range is a hyperlink
            // range; otherwise style values apply first and direct values after, so later ones
            // win.
            if (!(charStyleName == BookmarkStart.b("", 4) && IsHyperlinkRange(textRange)))
            {
                if (textRange.CharacterFormat.CharStyle != null)
                {
                    CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
                    // The character style supplies at most one name: FontNameFarEast when its hint
                    // is EastAsia and key 235 is set, else FontNameBidi when ComplexScript and key
                    // 270 is set, else FontName when key 2 is set.
                    if (styleFormat.FontTypeHint == FontTypeHint.EastAsia && styleFormat.HasValue(235))
                    {
                        strFontName = styleFormat.FontNameFarEast;
                    }
                    else if (styleFormat.FontTypeHint == FontTypeHint.ComplexScript && styleFormat.HasValue(270))
                    {
                        strFontName = styleFormat.FontNameBidi;
                    }
                    else if (styleFormat.HasValue(2))
                    {
                        strFontName = styleFormat.FontName;
                    }
                    if (styleFormat.HasValue(190))
                    {
                        size = styleFormat.FontSize;
                    }
                }
                // A size on the direct format replaces the style size, and fields always take
                // props.myr() whatever the format holds.
                if (charFormat.HasValue(190))
                {
                    size = props.myr();
                }
                if (textRange is WelriTec.Fields.Field)
                {
                    size = props.myr();
                }
                // With an EastAsia hint, only key 235 on the direct format changes the name; key 2
                // is not checked in that case.
                if (hint == FontTypeHint.EastAsia)
                {
                    if (charFormat.HasValue(235))
                    {
                        strFontName = props.myo();
                    }
                }
                else if (charFormat.HasValue(2))
                {
                    strFontName = props.mym();
                }
            }

            // The category switch runs after the overrides and outside their condition, so Ascii,
            // EastAsian and ComplexScript ranges always get their category name; Other keeps the
            // earlier name when IdctHint is set.
            switch (textRange.CharacterCategory)
            {
                case CharCategory.Ascii:
                    strFontName = props.myn();
                    break;
                case CharCategory.EastAsian:
                    strFontName = props.myo();
                    break;
                case CharCategory.ComplexScript:
                    strFontName = props.myp();
                    break;
                case CharCategory.Other:
                    if (!charFormat.IdctHint)
                    {
                        strFontName = props.myq();
                    }
                    break;
            }

            // Hyperlinks take the style of the paragraph
            if (IsHyperlinkRange(textRange))
            {
                // Hyperlink ranges replace the whole style, dropping earlier bits, with the
                // paragraph style's font style or, without one, the range's own font style.
                if (textRange.OwnerParagraph.ParaStyle != null)
                {
                    style = textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
                }
                else
                {
                    style = charFormat.Font.Style;
                }
            }

            bool isHyperlinkStyle = charFormat.CharStyleName != null
                && charFormat.CharStyleName == BookmarkStart.b("", 4)
                && IsHyperlinkRange(textRange);
            // For sub/superscript default properties, ApplyScriptOffset recalculates size, except
            // for math ranges and the hyperlink-style case.
            if (!isHyperlinkStyle && defaultProps.myt() != SubSuperScript.None && !isMath)
            {
                RectangleF rect = extensionRect;
                size = ApplyScriptOffset(textRange, defaultFormat, ref rect);
            }

            // This name test lowercases the style name, while the test above compares it exactly;
            // underline is added only for non-hyperlink ranges whose defaultFormat lacks key 140.
            if (charFormat.CharStyleName != null
                && charFormat.CharStyleName.ToLower().Equals(BookmarkStart.b("", 4))
                && !IsHyperlinkRange(textRange)
                && !defaultFormat.HasKey(140))
            {
                style |= FontStyle.Underline;
            }

            // Blank runs at the end of the text are drawn without strikeout and underline
            if (defaultProps.myu() != 0 || defaultProps.myk().Strikeout)
            {
                // A run of spaces outside a FrameLayoutContext loses strikeout and underline when
                // every following sibling up to the first non-text-range is also spaces. For
                // example, "word", " ", " " and then a non-text sibling leaves both blank runs
                // plain, but "word", " ", "x" keeps the bits. Trim only removes spaces, so a tab
                // counts as text.
                if (textRange.Text.Trim(' ') == string.Empty
                    && !(((LayoutItem2)textRange).__n6b86b273ff34fce19d6b804e() is FrameLayoutContext))
                {
                    DocumentObject next = textRange.NextSibling as DocumentObject;
                    while (next is WelriTec.Fields.TextRange && (next as WelriTec.Fields.TextRange).Text.Trim(' ') == string.Empty)
                    {
                        next = next.NextSibling as DocumentObject;
                    }
                    if (!(next is WelriTec.Fields.TextRange))
                    {
                        style &= ~FontStyle.Strikeout;
                        style &= ~FontStyle.Underline;
                    }
                }
            }

            // A zero size is replaced by 0.5 so the font is never built with size zero.
            if (size == 0f)
            {
                size = 0.5f;
            }
            fontF = ResolveStyledFont(strFontName, size, style, defaultFormat);
            // When myv() is set and myp() is a non-empty name different from mym(), a bidi font
            // from the character format is returned at once, bypassing the East Asian fallback.
            if (props.myv() && !string.IsNullOrEmpty(props.myp()) && props.mym() != props.myp())
            {
                return CreateFontHandle(charFormat.FontNameBidi, size, charFormat.FontStyle);
            }
        }

        // The fallback runs only for East Asian ranges whose font is rejected; if it finds
        // nothing, the rejected font is still returned.
        if (textRange.CharacterCategory == CharCategory.EastAsian && !IsUsableFont(fontF))
        {
            FontHandle asianFont = FindFarEastFontHandle(textRange, fontF);
            if (asianFont != null)
            {
                fontF = asianFont;
            }
        }
        return fontF;
    }

    /// <summary>
    /// Determines whether the specified font can be used.
    /// </summary>
    /// <param name="format">The specified font.</param>
    /// <returns>Returns false if format is null.</returns>
    private bool IsUsableFont(FontHandle format)
    {
        // Null counts as unusable; otherwise the answer comes from the nested calls on the font
        // handle.
        if (format == null)
            return false;
        return format.__n86e50149658661312a9e0b35().__n3ada92f28b4ceda38562ebf0().__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Finds the asian font of the specified textrange.
    /// </summary>
    /// <param name="textRange">The speicfied textrange.</param>
    /// <param name="defaultFormat">The font that gives size and style.</param>
    /// <returns>Returns the asian font;returns null if textRange or defaultFormat is null.</returns>
    private FontHandle FindFarEastFontHandle(WelriTec.Fields.TextRange textRange, FontHandle defaultFormat)
    {
        // Every candidate keeps the size and style of defaultFormat and changes only the font
        // name.
        if (textRange == null || defaultFormat == null)
            return null;

        FontHandle realFormat=null;

        // Search order is character style, paragraph style chain, paragraph break format, then
        // document default; the first usable candidate wins.
        if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
        {
            string asianFontName=textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
            realFormat = CreateFontHandle(asianFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
            if (IsUsableFont(realFormat))
                return realFormat;
        }

        WelriTec.Documents.Paragraph ownerPara=null;
        if(textRange.OwnerParagraph!=null)
        {
            ownerPara=textRange.OwnerParagraph;
        }
        else if(textRange.OwnerEmptyParagraph!=null)
        {
            ownerPara=textRange.OwnerEmptyParagraph;
        }

        if (ownerPara != null)
        {
            if (ownerPara.ParaStyle != null)
            {
                WelriTec.Documents.ParagraphStyle pStyle = ownerPara.ParaStyle;
                // A style with no base is checked once on its own; otherwise the loop walks the
                // base chain.
                if (pStyle.BaseStyle == null)
                {
                    if (pStyle.CharacterFormat.HasKey(235))
                    {
                        string paraFontName=pStyle.CharacterFormat.FontNameFarEast;
                        realFormat = CreateFontHandle(paraFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
                        if (IsUsableFont(realFormat))
                            return realFormat;
                    }
                }
                else
                {
                    while(pStyle.BaseStyle != null)
                    {
                        if(pStyle.CharacterFormat.HasKey(235))
                        {
                            string paraFontName=pStyle.CharacterFormat.FontNameFarEast;
                            realFormat = CreateFontHandle(paraFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
                            if (IsUsableFont(realFormat))
                                return realFormat;
                        }
                        pStyle = pStyle.BaseStyle;
                    }
                }
            }
            // The break character format is tried whenever the paragraph style lookups returned
            // nothing usable, including when there is no paragraph style.
            if (ownerPara.BreakCharacterFormat.HasKey(235))
            {
                string breakFontName=ownerPara.BreakCharacterFormat.FontNameFarEast;
                realFormat = CreateFontHandle(breakFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
                if (IsUsableFont(realFormat))
                    return realFormat;
            }
        }

        // The document default is returned without the usability check, so the result may still be
        // unusable.
        if(textRange.Document!=null && textRange.Document.DefCharFormat!=null && textRange.Document.DefCharFormat.HasKey(235))
        {
            string defFontName=textRange.Document.DefCharFormat.FontNameFarEast;
            realFormat = CreateFontHandle(defFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
            return realFormat;
        }
        // Reached only when the document default lacks key 235; realFormat is then the last
        // rejected candidate, or null if none was built.
        return realFormat;
    }

    /// <summary>
    /// Gets the default asian font
    /// </summary>
    /// <param name="characterFormat">The specified CharacterFormat.</param>
    /// <param name="defaultFormat">The font that gives size and style.</param>
    /// <returns>Returns the asian font;returns null if characterFormat or defaultFormat is null.</returns>
    private FontHandle FindStyleFarEastFontHandle(WelriTec.Formatting.CharacterFormat characterFormat, FontHandle defaultFormat)
    {
        // This mirrors FindFarEastFontHandle, but after the character style it walks the format's
        // BaseFormat chain instead of paragraph styles.
        if (characterFormat == null || defaultFormat == null)
            return null;

        FontHandle realFormat=null;
        if (characterFormat.CharStyle != null && characterFormat.CharStyle.CharacterFormat.HasKey(235))
        {
            string asianFontName = characterFormat.CharStyle.CharacterFormat.FontNameFarEast;
            realFormat = CreateFontHandle(asianFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
            if (IsUsableFont(realFormat))
                return realFormat;
        }

        if (characterFormat.BaseFormat != null)
        {
            WelriTec.Formatting.CharacterFormat baseFormat = characterFormat.BaseFormat as WelriTec.Formatting.CharacterFormat;
            // The walk stops when BaseFormat is null or not a CharacterFormat, so each base in an
            // unbroken chain is checked.
            while(baseFormat!= null)
            {
                if(baseFormat.HasKey(235))
                {
                    string fontName=baseFormat.FontNameFarEast;
                    realFormat = CreateFontHandle(fontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
                    if (IsUsableFont(realFormat))
                        return realFormat;
                }
                baseFormat = baseFormat.BaseFormat as WelriTec.Formatting.CharacterFormat;
            }
        }

        // As in FindFarEastFontHandle, the document default is returned whether or not it is
        // usable.
        if(characterFormat.Document!=null && characterFormat.Document.DefCharFormat!=null && characterFormat.Document.DefCharFormat.HasKey(235))
        {
            string defFontName=characterFormat.Document.DefCharFormat.FontNameFarEast;
            realFormat = CreateFontHandle(defFontName, defaultFormat.__n7a61b53701befdae0eeeffae(), defaultFormat.__neb1e33e8a81b697b75855af6());
            return realFormat;
        }

        return realFormat;
    }
    #endregion
}
