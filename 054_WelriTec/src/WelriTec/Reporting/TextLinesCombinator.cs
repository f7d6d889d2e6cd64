/*
 * Works out the System.Drawing font used to draw a text range during layout, starting from the
 * render format of the shared character attributes and then applying character-style,
 * direct-format, script-category, hyperlink, sub/superscript and blank-run rules. The resolved
 * name, size and style go to GetCachedFont, except for bidirectional text, which gets a fresh
 * Font. When a run of far-east characters ends up with a font that isn't installed, the
 * GetActualCharacterFont overloads walk style and format chains for an installed far-east font
 * name, with IsFontExisted doing the installed check. IsTrailingBlankText decides whether a blank
 * run sits at a paragraph's end, so that its underline and strikeout can be dropped.
 */
using System;
using System.Drawing;
using System.Text;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec.Collections;
using WelriTec.Formatting;
using System.Drawing.Text;
using WelriTec.Notify;
using WelriTec.Drawing;
using WelriTec.Fonts;
using WelriTec.Interface;

namespace WelriTec.Reporting
{
    internal partial class TextLinesCombinator : RenderingContextBase, IDisposable
    {
        /// <summary>
        /// Later steps override earlier ones: the script-category switch replaces any name chosen
        /// from styles or direct formatting, and the zero-size guard runs just before the cache
        /// lookup. The first GetFontSize call may change charBound, while the sub/superscript
        /// recalculation works on a copy. The method returns the format's font early when there is
        /// no text range. It also does so when the range has no owner paragraph but has an owner
        /// empty paragraph and the shared format has a font.
        /// </summary>
        internal Font GetFontToRender(TextRange textRange, CharacterFormat commonAttrs, ref RectangleF charBound,bool distinctUnderlineStyle)
        {
            if (commonAttrs == null && textRange == null)
            {
                throw new NullReferenceException("Font can't be null in 'TextLinesCombinator.GetFontToRender'");
            }
            // Both this logger and the per-range logger below come from commonAttrs. Names and
            // sizes are therefore read through the shared render format, while the range's own
            // CharacterFormat mostly decides which of them are applied.
            TextRangeRevisionLogger commonLogger = ((FormatAttributeOwner)commonAttrs).GetRenderFormat() as TextRangeRevisionLogger;
            if (textRange == null)
            {
                return GetFontFromFormat(commonAttrs);
            }
            Paragraph ownerParagraph = textRange.OwnerParagraph;
            if (ownerParagraph == null && commonLogger.GetActualFont() != null && textRange.OwnerEmptyParagraph != null)
            {
                return GetFontFromFormat(commonAttrs);
            }

            Font font = null;
            if (textRange.CharacterFormat == null)
            {
                // With no character format of its own, the range takes the shared font unchanged.
                // It skips every style adjustment and goes straight to the far-east check.
                font = commonLogger.GetActualFont();
            }
            else
            {
                CharacterFormat characterFormat = textRange.CharacterFormat;
                TextRangeRevisionLogger textRangeRevisionLogger = ((FormatAttributeOwner)commonAttrs).GetRenderFormat() as TextRangeRevisionLogger;
                font = textRangeRevisionLogger.GetActualFont();
                FontStyle style = font.Style;
                FontTypeHint fontTypeHint = textRangeRevisionLogger.GetFontTypeHint();
                string fontName = GetFontName(textRangeRevisionLogger, fontTypeHint);
                float fontSize = GetFontSize(textRangeRevisionLogger.GetSubSuperScript(), font, ref charBound, distinctUnderlineStyle);
                string charStyleName = textRange.CharacterFormat.CharStyleName;

                // Style and direct-format names and sizes apply unless the run uses the style
                // named exactly Hyperlink and that style is ignored for it.
                if (charStyleName != "Hyperlink" || !IsHyperlinkStyleIgnored(textRange))
                {
                    if (textRange.CharacterFormat.CharStyle != null)
                    {
                        CharacterFormat charStyleCharFormat = textRange.CharacterFormat.CharStyle.CharacterFormat;

                        // The character style picks a name by its type hint: the far-east name,
                        // then the complex-script name, then the plain name, each only when the
                        // style has that value set.
                        if (charStyleCharFormat.FontTypeHint == FontTypeHint.EastAsia && charStyleCharFormat.HasValue(235))
                        {
                            fontName = charStyleCharFormat.FontNameFarEast;
                        }
                        else if (charStyleCharFormat.FontTypeHint == FontTypeHint.ComplexScript && charStyleCharFormat.HasValue(270))
                        {
                            fontName = charStyleCharFormat.FontNameBidi;
                        }
                        else if (charStyleCharFormat.HasValue(2))
                        {
                            fontName = charStyleCharFormat.FontName;
                        }
                        if (charStyleCharFormat.HasValue(190))
                        {
                            fontSize = charStyleCharFormat.FontSize;
                        }
                    }
                    // A size set directly on the range overrides the style's size, and a field
                    // always takes the logger's size whether or not one is set.
                    if (characterFormat.HasValue(190))
                    {
                        fontSize = textRangeRevisionLogger.GetFontSize();
                    }
                    if (textRange is Field)
                    {
                        fontSize = textRangeRevisionLogger.GetFontSize();
                    }
                    // For an east-asian hint only the far-east name is taken; for any other hint
                    // the plain name is used.
                    if (fontTypeHint == FontTypeHint.EastAsia)
                    {
                        if (characterFormat.HasValue(235))
                        {
                            fontName = textRangeRevisionLogger.GetFontNameFarEast();
                        }
                    }
                    else if (characterFormat.HasValue(2))
                    {
                        fontName = textRangeRevisionLogger.GetFontName();
                    }
                }

                // The script category of the range's characters overrides every name chosen above.
                // Other keeps the earlier name when IdctHint is set, and so does any category
                // value outside these four cases.
                switch (textRange.CharacterCategory)
                {
                    case CharacterCategory.Ascii:
                        fontName = textRangeRevisionLogger.GetFontNameAscii();
                        break;
                    case CharacterCategory.FarEast:
                        fontName = textRangeRevisionLogger.GetFontNameFarEast();
                        break;
                    case CharacterCategory.ComplexScript:
                        fontName = textRangeRevisionLogger.GetFontNameBidi();
                        break;
                    case CharacterCategory.Other:
                        if (!characterFormat.IdctHint)
                        {
                            fontName = textRangeRevisionLogger.GetFontNameOther();
                        }
                        break;
                }

                // For an ignored hyperlink style, the font style comes from the paragraph style's
                // font, or from the range's own format when the paragraph has no style, rather
                // than from the shared font.
                if (IsHyperlinkStyleIgnored(textRange))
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

                if (characterFormat.CharStyleName == null || characterFormat.CharStyleName != "Hyperlink" || !IsHyperlinkStyleIgnored(textRange))
                {
                    // Sub/superscript text needs its size from the overload that takes the range.
                    // The copy in bound keeps charBound as the earlier GetFontSize call left it.
                    // This step is skipped when distinctUnderlineStyle is true.
                    if (commonLogger.GetSubSuperScript() != SubSuperScript.None && !distinctUnderlineStyle)
                    {
                        RectangleF bound = charBound;
                        fontSize = GetFontSize(textRange, commonAttrs, ref bound);
                    }
                }

                // This name test ignores case, unlike the exact Hyperlink comparisons above.
                // Adding the underline is suppressed when commonAttrs carries key 140.
                if (characterFormat.CharStyleName != null && characterFormat.CharStyleName.ToLower().Equals("hyperlink")
                    && !IsHyperlinkStyleIgnored(textRange) && !commonAttrs.HasKey(140))
                {
                    style = style | FontStyle.Underline;
                }

                // Underline and strikeout are dropped from a spaces-only run outside a content
                // control in two cases: when it has no next sibling, or when the document doesn't
                // underline trailing spaces and the run is trailing blank text. Example: "   "
                // followed only by a BookmarkEnd loses its underline under that option.
                if ((commonLogger.GetUnderlineStyle() != UnderlineStyle.None || commonLogger.GetActualFont().Strikeout)
                    && textRange.Text.Trim(' ') == string.Empty
                    && !(((ParagraphItemCore)textRange).GetOwnerContainer() is ContentControlItem))
                {
                    if (textRange.NextSibling == null)
                    {
                        style = style & (~FontStyle.Strikeout);
                        style = style & (~FontStyle.Underline);
                    }
                    else if (!textRange.Document.Settings.GetCompatibilityOptions().UnderlineTrailingSpaces() && IsTrailingBlankText(textRange))
                    {
                        style = style & (~FontStyle.Strikeout);
                        style = style & (~FontStyle.Underline);
                    }
                }

                // Font rejects a size of zero, so 0.5 is used instead.
                if (fontSize == 0f)
                {
                    fontSize = 0.5f;
                }
                font = GetCachedFont(fontName, fontSize, style, commonAttrs);

                // Bidirectional text with a distinct bidi font name gets a new, uncached Font
                // built from the range's own bidi name and its format's style. The style
                // adjustments above and the far-east fallback below therefore don't apply to it.
                if (textRangeRevisionLogger.IsBidi()
                    && !string.IsNullOrEmpty(textRangeRevisionLogger.GetFontNameBidi())
                    && textRangeRevisionLogger.GetFontName() != textRangeRevisionLogger.GetFontNameBidi())
                {
                    return new Font(characterFormat.FontNameBidi, fontSize, characterFormat.Font.Style);
                }
            }

            // Only far-east runs whose font isn't installed go on to the fallback search. A null
            // font counts as installed and is returned as it is.
            if (textRange.CharacterCategory != CharacterCategory.FarEast || IsFontExisted(font))
            {
                return font;
            }
            // The fallback replaces the font only when it produces a candidate; otherwise the
            // uninstalled font is kept.
            Font farEastFont = GetActualCharacterFont(textRange, font);
            if (farEastFont != null)
            {
                font = farEastFont;
            }
            return font;
        }
        /// <summary>
        /// A null font reports true so that callers keep it instead of searching for a replacement.
        /// Any other font is judged by its descriptor's installed check.
        /// </summary>
        private bool IsFontExisted(Font font)
        {
            if (font == null)
            {
                return true;
            }

            return GetFontDescriptor(font).IsInstalled();
        }
        /// <summary>
        /// Returns true when a spaces-only run is followed, up to the paragraph's end or the first
        /// Break, only by bookmarks and other spaces-only runs. Only spaces are trimmed, so a run
        /// holding a tab counts as non-blank. Example: "  ", BookmarkEnd, "x" returns false at "x",
        /// while "  ", " ", Break returns true at the Break.
        /// </summary>
        private bool IsTrailingBlankText(TextRange textRange)
        {
            bool isTrailing = false;
            if (!String.IsNullOrEmpty(textRange.Text.Trim(' ')))
            {
                return isTrailing;
            }
            if (textRange.OwnerParagraph.ChildObjects.LastItem == textRange)
            {
                return true;
            }

            // If the range isn't the paragraph's last child but has no next sibling, the loop
            // tests null, which isn't blank, so the result is false.
            DocumentObject documentObject = textRange.NextSibling as DocumentObject;
            do
            {
                bool isBlank = documentObject is BookmarkStart
                    || documentObject is BookmarkEnd
                    || documentObject is Break
                    || (documentObject is TextRange && (documentObject as TextRange).Text.Trim(' ') == string.Empty);
                if (!isBlank)
                {
                    return false;
                }
                if (documentObject is Break)
                {
                    return true;
                }
                documentObject = documentObject.NextSibling as DocumentObject;
            }
            while (documentObject != null);

            return true;
        }
        /// <summary>
        /// Searches for an installed far-east font in this order: the range's character style, the
        /// owner paragraph's style and its base styles, the paragraph break's format, and then the
        /// document default. Each candidate keeps ActualFont's size and style, and the document
        /// default is returned without an installed check.
        /// </summary>
        private Font GetActualCharacterFont(TextRange textRange, Font ActualFont)
        {
            if (textRange == null || ActualFont == null)
            {
                return null;
            }
            Font font = null;

            if (textRange.CharacterFormat.CharStyle != null && textRange.CharacterFormat.CharStyle.CharacterFormat.HasKey(235))
            {
                string charStyleFontName = textRange.CharacterFormat.CharStyle.CharacterFormat.FontNameFarEast;
                font = new Font(charStyleFontName, ActualFont.Size, ActualFont.Style);
                if (IsFontExisted(font))
                {
                    return font;
                }
            }

            Paragraph ownerParagraph = null;
            // When the range has no ordinary owner paragraph, its empty-paragraph owner is used in
            // its place.
            if (textRange.OwnerParagraph != null)
            {
                ownerParagraph = textRange.OwnerParagraph;
            }
            else if (textRange.OwnerEmptyParagraph != null)
            {
                ownerParagraph = textRange.OwnerEmptyParagraph;
            }

            if (ownerParagraph != null)
            {
                if (ownerParagraph.ParaStyle != null)
                {
                    ParagraphStyle paraStyle = ownerParagraph.ParaStyle;
                    if (paraStyle.BaseStyle == null)
                    {
                        if (paraStyle.CharacterFormat.HasKey(235))
                        {
                            string paraStyleFontName = paraStyle.CharacterFormat.FontNameFarEast;
                            font = new Font(paraStyleFontName, ActualFont.Size, ActualFont.Style);
                            if (IsFontExisted(font))
                            {
                                return font;
                            }
                        }
                    }
                    else
                    {
                        // Walks up the base-style chain and returns the first style whose far-east
                        // font name is installed.
                        while (paraStyle.BaseStyle != null)
                        {
                            if (paraStyle.CharacterFormat.HasKey(235))
                            {
                                string paraStyleFontName = paraStyle.CharacterFormat.FontNameFarEast;
                                font = new Font(paraStyleFontName, ActualFont.Size, ActualFont.Style);
                                if (IsFontExisted(font))
                                {
                                    return font;
                                }
                            }
                            paraStyle = paraStyle.BaseStyle;
                        }
                    }
                }

                if (ownerParagraph.BreakCharacterFormat.HasKey(235))
                {
                    string breakFontName = ownerParagraph.BreakCharacterFormat.FontNameFarEast;
                    font = new Font(breakFontName, ActualFont.Size, ActualFont.Style);
                    if (IsFontExisted(font))
                    {
                        return font;
                    }
                }
            }

            // Reached only when no earlier candidate was installed. If the document has no default
            // far-east name, the last candidate built above is returned, or null when none was
            // built.
            if (textRange.Document != null && textRange.Document.DefCharFormat != null && textRange.Document.DefCharFormat.HasKey(235))
            {
                string fontname = textRange.Document.DefCharFormat.FontNameFarEast;
                font = new Font(fontname, ActualFont.Size, ActualFont.Style);
            }
            return font;
        }
        /// <summary>
        /// Runs the same search for a bare character format: its character style, then each format
        /// up its BaseFormat chain, then the document default, all at ActualFont's size and style.
        /// </summary>
        private Font GetActualCharacterFont(CharacterFormat characterFormat, Font ActualFont)
        {
            if (characterFormat == null || ActualFont == null)
            {
                return null;
            }
            Font font = null;

            if (characterFormat.CharStyle != null && characterFormat.CharStyle.CharacterFormat.HasKey(235))
            {
                string charStyleFontName = characterFormat.CharStyle.CharacterFormat.FontNameFarEast;
                font = new Font(charStyleFontName, ActualFont.Size, ActualFont.Style);
                if (IsFontExisted(font))
                {
                    return font;
                }
            }

            if (characterFormat.BaseFormat != null)
            {
                CharacterFormat baseCharFormat = characterFormat.BaseFormat as CharacterFormat;
                while (baseCharFormat != null)
                {
                    if (baseCharFormat.HasKey(235))
                    {
                        string baseFontName = baseCharFormat.FontNameFarEast;
                        font = new Font(baseFontName, ActualFont.Size, ActualFont.Style);
                        if (IsFontExisted(font))
                        {
                            return font;
                        }
                    }
                    baseCharFormat = baseCharFormat.BaseFormat as CharacterFormat;
                }
            }

            if (characterFormat.Document != null && characterFormat.Document.DefCharFormat != null && characterFormat.Document.DefCharFormat.HasKey(235))
            {
                string fontName = characterFormat.Document.DefCharFormat.FontNameFarEast;
                font = new Font(fontName, ActualFont.Size, ActualFont.Style);
            }
            return font;
        }
    }
}
