/*
 * Picks the System.Drawing font used to lay out a text run, or a bare character format when there
 * is no run. ResolveRunFont takes a starting name and size from the run's resolved format info and
 * then lets the character style, the run's own format and the run's character category override
 * them. It then adjusts style bits for hyperlinks, scripts and blank underlined runs and builds
 * the font through CreateStyledFont. Far-east runs whose font fails IsDefaultFont go through
 * ResolveFarEastFont, which tries a fixed order of sources and stops at the first candidate that
 * passes IsDefaultFont. HasSignificantContent scans the siblings after a blank run to decide
 * whether its underline and strikeout are removed.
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
    /// Either argument may be null, but not both. Without a run, the result comes from
    /// GetFont(format) alone; otherwise bounds may be changed by AdjustScriptPosition.
    /// </summary>
    internal Font ResolveRunFont(TextRange textRange, CharacterFormat format, ref RectangleF bounds, bool keepScriptSize)
    {
        if (format == null && textRange == null)
        {
            throw new NullReferenceException(BookmarkStart.b("", 8));
        }
        // This holder is cast with "as", so info is null when the format's holder is not a
        // CharacterFormatInfo.
        CharacterFormatInfo info = ((FormatHolder)format).ᜀ() as CharacterFormatInfo;
        if (textRange == null)
        {
            return this.GetFont(format);
        }
        Paragraph paragraph = textRange.OwnerParagraph;
        // A run with no owner paragraph that belongs to an empty paragraph also falls back to
        // GetFont(format).
        if (paragraph == null && info.ᜏ() != null && textRange.OwnerEmptyParagraph != null)
        {
            return this.GetFont(format);
        }
        Font font = null;
        // A run without its own character format takes this font unchanged, skipping every name,
        // size and style step below. It still goes through the far-east fallback at the end.
        if (textRange.CharacterFormat == null)
        {
            font = info.ᜏ();
        }
        else
        {
            CharacterFormat characterFormat = textRange.CharacterFormat;
            CharacterFormatInfo formatInfo = ((FormatHolder)format).ᜀ() as CharacterFormatInfo;
            font = formatInfo.ᜏ();
            FontStyle style = font.Style;
            FontTypeHint fontTypeHint = formatInfo.ᜅ();
            string fontName = this.GetFontNameFromStyle(formatInfo, fontTypeHint);
            // This is only the starting size. The style, the run's key 190, a Field run or script
            // measurement below can each replace it.
            float size = this.AdjustScriptPosition(formatInfo.ᜑ(), font, ref bounds, keepScriptSize);
            string charStyleName = textRange.CharacterFormat.CharStyleName;

            // The whole override block is skipped only when the style name equals the fixed string
            // and the run also sits inside a hyperlink field.
            if (!(charStyleName == BookmarkStart.b("", 8) && this.IsInHyperlinkField(textRange)))
            {
                if (textRange.CharacterFormat.CharStyle != null)
                {
                    CharacterFormat styleFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;
                    // The character style's type hint picks which name key counts: 235 for
                    // EastAsia, 270 for ComplexScript, otherwise 2.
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
                        size = styleFormat.FontSize;
                    }
                }
                // These assignments come after the style's, so the run's own size and name win
                // over its character style. A Field run always takes its size from formatInfo.
                if (characterFormat.HasValue(190))
                {
                    size = formatInfo.ᜈ();
                }
                if (textRange is Field)
                {
                    size = formatInfo.ᜈ();
                }
                // With an EastAsia hint, only key 235 is consulted. Key 2 is then ignored even
                // when it is set.
                if (fontTypeHint == FontTypeHint.EastAsia)
                {
                    if (characterFormat.HasValue(235))
                    {
                        fontName = formatInfo.ᜌ();
                    }
                }
                else if (characterFormat.HasValue(2))
                {
                    fontName = formatInfo.ᜄ();
                }
            }

            // The category overrides any name chosen above. The one exception is Other with
            // IdctHint set, which keeps the earlier name.
            switch (textRange.CharacterCategory)
            {
                case CharacterCategory.Ascii:
                    {
                        fontName = formatInfo.fdw();
                        break;
                    }
                case CharacterCategory.FarEast:
                    {
                        fontName = formatInfo.ᜌ();
                        break;
                    }
                case CharacterCategory.ComplexScript:
                    {
                        fontName = formatInfo.ᜐ();
                        break;
                    }
                case CharacterCategory.Other:
                    {
                        if (!characterFormat.IdctHint)
                        {
                            fontName = formatInfo.ᜃ();
                        }
                        break;
                    }
            }

            // Hyperlink runs replace the style taken from formatInfo's font with the paragraph
            // style's font style, or with the run's own font style when the paragraph has no
            // style.
            if (this.IsInHyperlinkField(textRange))
            {
                if (textRange.OwnerParagraph.ParaStyle != null)
                {
                    style = textRange.OwnerParagraph.ParaStyle.CharacterFormat.Font.Style;
                }
                else
                {
                    style = characterFormat.Font.Style;
                }
            }

            bool isHyperlinkStyle = characterFormat.CharStyleName != null
                && characterFormat.CharStyleName == BookmarkStart.b("", 8)
                && this.IsInHyperlinkField(textRange);
            // Script measurement works on a copy of bounds, so the caller's bounds keep only the
            // change made by AdjustScriptPosition.
            if (!isHyperlinkStyle && info.ᜑ() != SubSuperScript.None && !keepScriptSize)
            {
                RectangleF measureBounds = bounds;
                size = this.MeasureFontSize(textRange, format, ref measureBounds);
            }

            // This match is made on the lowercased name. Underline is added only outside hyperlink
            // fields and only when the format lacks key 140.
            if (characterFormat.CharStyleName != null
                && characterFormat.CharStyleName.ToLower().Equals(BookmarkStart.b("", 8))
                && !this.IsInHyperlinkField(textRange)
                && !format.HasKey(140))
            {
                style |= FontStyle.Underline;
            }

            if (info.ᜎ() != UnderlineStyle.None || info.ᜏ().Strikeout)
            {
                // Only space-only runs whose layout info is not sprᾪ are affected. They lose
                // underline and strikeout when they are the last sibling, or when jbi() is false
                // and HasSignificantContent returns true.
                if (textRange.Text.Trim(new char[] { ' ' }) == string.Empty && !(((LayoutElement2)textRange).GetLayoutInfo() is sprᾪ))
                {
                    if (textRange.NextSibling == null)
                    {
                        style &= ~FontStyle.Strikeout;
                        style &= ~FontStyle.Underline;
                    }
                    else if (!textRange.Document.Settings.ᜃ().jbi() && this.HasSignificantContent(textRange))
                    {
                        style &= ~FontStyle.Strikeout;
                        style &= ~FontStyle.Underline;
                    }
                }
            }

            // System.Drawing.Font rejects a zero em size, so zero becomes 0.5.
            if (size == 0f)
            {
                size = 0.5f;
            }
            font = this.CreateStyledFont(fontName, size, style, format);
            // This early return skips the far-east fallback. It also uses the run's own font style
            // rather than the style computed above.
            if (formatInfo.ᜍ() && !string.IsNullOrEmpty(formatInfo.ᜐ()) && formatInfo.ᜄ() != formatInfo.ᜐ())
            {
                return new Font(characterFormat.FontNameBidi, size, characterFormat.Font.Style);
            }
        }

        // The current font is kept when the far-east resolver returns null.
        if (textRange.CharacterCategory == CharacterCategory.FarEast && !this.IsDefaultFont(font))
        {
            Font farEastFont = this.ResolveFarEastFont(textRange, font);
            if (farEastFont != null)
            {
                font = farEastFont;
            }
        }
        return font;
    }

    /// <summary>
    /// A null font counts as true. Otherwise the answer comes from the family metrics returned by
    /// GetFamilyMetrics.
    /// </summary>
    private bool IsDefaultFont(Font font)
    {
        if (font == null)
        {
            return true;
        }
        return this.GetFamilyMetrics(font).ᜀ();
    }

    /// <summary>
    /// Candidates are tried in this order: the character style's far-east name, the owner
    /// paragraph's style chain, the paragraph break format, then the document default. Each
    /// candidate keeps baseFont's size and style. If none passes IsDefaultFont, the last candidate
    /// built is returned, or null when no source has key 235.
    /// </summary>
    private Font ResolveFarEastFont(TextRange textRange, Font baseFont)
    {
        if (textRange == null || baseFont == null)
        {
            return null;
        }
        Font font = null;
        if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
        {
            string fontNameFarEast = textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
            font = new Font(fontNameFarEast, baseFont.Size, baseFont.Style);
            if (this.IsDefaultFont(font))
            {
                return font;
            }
        }

        // The empty-paragraph owner is used when the run has no ordinary owner paragraph.
        Paragraph ownerParagraph = textRange.OwnerParagraph ?? textRange.OwnerEmptyParagraph;
        if (ownerParagraph != null)
        {
            if (ownerParagraph.ParaStyle != null)
            {
                ParagraphStyle paragraphStyle = ownerParagraph.ParaStyle;
                if (paragraphStyle.BaseStyle == null)
                {
                    if (paragraphStyle.CharacterFormat.HasKey(235))
                    {
                        string fontNameFarEast2 = paragraphStyle.CharacterFormat.FontNameFarEast;
                        font = new Font(fontNameFarEast2, baseFont.Size, baseFont.Style);
                        if (this.IsDefaultFont(font))
                        {
                            return font;
                        }
                    }
                }
                else
                {
                    // The walk moves up through BaseStyle and returns at the first style whose
                    // far-east name passes IsDefaultFont.
                    while (paragraphStyle.BaseStyle != null)
                    {
                        if (paragraphStyle.CharacterFormat.HasKey(235))
                        {
                            string fontNameFarEast3 = paragraphStyle.CharacterFormat.FontNameFarEast;
                            font = new Font(fontNameFarEast3, baseFont.Size, baseFont.Style);
                            if (this.IsDefaultFont(font))
                            {
                                return font;
                            }
                        }
                        paragraphStyle = paragraphStyle.BaseStyle;
                    }
                }
            }
            if (ownerParagraph.BreakCharacterFormat.HasKey(235))
            {
                string fontNameFarEast4 = ownerParagraph.BreakCharacterFormat.FontNameFarEast;
                font = new Font(fontNameFarEast4, baseFont.Size, baseFont.Style);
                if (this.IsDefaultFont(font))
                {
                    return font;
                }
            }
        }

        // The document default is returned without an IsDefaultFont check.
        if (textRange.Document != null && textRange.Document.DefCharFormat != null && textRange.Document.DefCharFormat.HasKey(235))
        {
            string fontNameFarEast5 = textRange.Document.DefCharFormat.FontNameFarEast;
            font = new Font(fontNameFarEast5, baseFont.Size, baseFont.Style);
        }
        return font;
    }

    /// <summary>
    /// Follows the same candidate order as ResolveFarEastFont, but walks the format's BaseFormat
    /// chain instead of paragraph styles. The walk ends at the first base that is not a
    /// CharacterFormat.
    /// </summary>
    private Font ResolveFarEastFontFromFormat(CharacterFormat format, Font baseFont)
    {
        if (format == null || baseFont == null)
        {
            return null;
        }
        Font font = null;
        if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasKey(235))
        {
            string fontNameFarEast = format.CharStyle.CharacterFormat.FontNameFarEast;
            font = new Font(fontNameFarEast, baseFont.Size, baseFont.Style);
            if (this.IsDefaultFont(font))
            {
                return font;
            }
        }

        if (format.BaseFormat != null)
        {
            CharacterFormat characterFormat = format.BaseFormat as CharacterFormat;
            while (characterFormat != null)
            {
                if (characterFormat.HasKey(235))
                {
                    string fontNameFarEast2 = characterFormat.FontNameFarEast;
                    font = new Font(fontNameFarEast2, baseFont.Size, baseFont.Style);
                    if (this.IsDefaultFont(font))
                    {
                        return font;
                    }
                }
                characterFormat = characterFormat.BaseFormat as CharacterFormat;
            }
        }

        if (format.Document != null && format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasKey(235))
        {
            string fontNameFarEast3 = format.Document.DefCharFormat.FontNameFarEast;
            font = new Font(fontNameFarEast3, baseFont.Size, baseFont.Style);
        }
        return font;
    }

    /// <summary>
    /// Returns false for a run with non-space text and true when the run is its paragraph's last
    /// child. Otherwise the following siblings decide. For example, " " followed by a BookmarkEnd
    /// and then a Break gives true, while " " followed by "abc" gives false.
    /// </summary>
    private bool HasSignificantContent(TextRange textRange)
    {
        if (!string.IsNullOrEmpty(textRange.Text.Trim(new char[] { ' ' })))
        {
            return false;
        }
        if (textRange.OwnerParagraph.ChildObjects.LastItem == textRange)
        {
            return true;
        }
        // A next sibling that is null or not a DocumentObject fails every blank test, so the
        // method returns false.
        DocumentObject documentObject = textRange.NextSibling as DocumentObject;
        do
        {
            bool isBlank = documentObject is BookmarkStart
                || documentObject is BookmarkEnd
                || documentObject is Break
                || (documentObject is TextRange && (documentObject as TextRange).Text.Trim(new char[] { ' ' }) == string.Empty);
            if (!isBlank)
            {
                return false;
            }
            // The scan ends at the first Break, ignoring anything after it.
            if (documentObject is Break)
            {
                return true;
            }
            documentObject = documentObject.NextSibling as DocumentObject;
        }
        while (documentObject != null);
        return true;
    }
}
