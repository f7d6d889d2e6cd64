/*
 * Copies style values read through CssPropertyReader onto WelriTec character and paragraph formats
 * during HTML conversion. Most copies are gated on the reader's HasKey test, so properties the
 * reader lacks leave the target format untouched, while ApplyFallbackFormat copies list-element
 * values without such tests. Borders follow one scheme in three places: a default style first
 * fills all four sides, using silver when no color is given and width 1 when the default width is
 * -1, and then per-side values are applied on top. ApplyParagraphStyle2 and ApplyFallbackFormat
 * read and write converter state (currentStyle, currentParagraph, currentListElement,
 * isBreakPending, inHyperlinkField) that must be set before they are called. ResolveAlignment is a
 * static helper that swaps left and right alignment.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Web;
using WelriTec.Interface;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Sets CharacterFormat properties.
    /// </summary>
    /// <param name="div">Style</param>
    /// <param name="format">CharacterFormat</param>
    private void ApplyCharacterFormat(HtmlTableConverter.CssPropertyReader div, WelriTec.Formatting.CharacterFormat format)
    {
        // Each property is copied only when the reader reports its key, so absent properties keep
        // whatever the format already holds.
        if (div.HasKey(2))
            format.Bold = div.GetBold();
        if (div.HasKey(4))
            format.Italic = div.GetItalic();
        // Underline and strikeout can only be switched on here; a false value leaves the existing
        // setting rather than clearing it.
        if (div.HasKey(3) && div.GetUnderline())
            format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
        if (div.HasKey(5) && div.GetStrikeout())
            format.IsStrikeout = true;
        // Color.Empty from the reader counts as no color, so it never overwrites an existing text
        // color.
        if (div.HasKey(6) && div.GetTextColor() != System.Drawing.Color.Empty)
            format.TextColor = div.GetTextColor();
        // Surrounding single quotes are stripped, so a value such as 'Arial' becomes Arial before
        // it is stored.
        if (div.HasKey(1) && div.GetFontName().Length > 0)
            format.FontName = div.GetFontName().Trim('\'');
        // The Far East and bidi font names are each applied only when the reader returns a
        // non-empty string.
        if (div.HasKey(42) && !string.IsNullOrEmpty(div.GetFontNameFarEast()))
            format.FontNameFarEast = div.GetFontNameFarEast().Trim('\'');
        if (div.HasKey(42) && !string.IsNullOrEmpty(div.GetFontNameBidi()))
            format.FontNameBidi = div.GetFontNameBidi().Trim('\'');
        // Language values are trimmed of single quotes, mapped to a locale id by
        // AlignmentConverter.GetLocaleId and narrowed to short for the format.
        if (div.HasKey(44) && !string.IsNullOrEmpty(div.GetLanguage()))
            format.LocaleIdASCII = (short)AlignmentConverter.GetLocaleId(div.GetLanguage().Trim('\''));
        if (div.HasKey(45) && !string.IsNullOrEmpty(div.GetLanguageFarEast()))
            format.LocaleIdFarEast = (short)AlignmentConverter.GetLocaleId(div.GetLanguageFarEast().Trim('\''));
        if (div.HasKey(46) && !string.IsNullOrEmpty(div.GetLanguageBidi()))
            format.LocaleIdBi = (short)AlignmentConverter.GetLocaleId(div.GetLanguageBidi().Trim('\''));
        if (div.HasKey(0))
        {
            format.FontSize = div.GetFontSize();
            // The bidi font size takes the same value only for bidi text whose format does not
            // report key 350; otherwise only FontSize changes.
            if (format.Bidi && !format.HasKey(350))
                format.FontSizeBidi = div.GetFontSize();
        }
        if (div.HasKey(7) && div.GetBackColor() != System.Drawing.Color.Empty)
            format.TextBackgroundColor = div.GetBackColor();
        // Sub/superscript has no key test: any value other than None is applied, and None never
        // clears an existing setting.
        if (div.GetSubSuperScript() != WelriTec.Documents.SubSuperScript.None)
            format.SubSuperScript = div.GetSubSuperScript();
        // As with underline, AllCaps can only be set to true here, never cleared.
        if (div.HasKey(28) && div.GetAllCaps())
            format.AllCaps = div.GetAllCaps();
    }

    /// <summary>
    /// Sets ParagraphFormat properties.
    /// </summary>
    /// <param name="format">ParagraphFormat</param>
    /// <param name="div">Style</param>
    /// <param name="node">XmlNode</param>
    private void ApplyListIndent(WelriTec.Formatting.ParagraphFormat format, HtmlTableConverter.CssPropertyReader div, System.Xml.XmlNode node)
    {
        // The list-style path is taken only for a locked or visible style on a bookmarkstart node
        // whose parent is also bookmarkstart or has an empty name; returning after ApplyListStyle
        // skips the indent step below.
        if (div.IsLocked || div.IsVisible)
        {
            if (node.Name.ToLower() == "bookmarkstart" && node.Name.ToLower() != "")
            {
                if (node.ParentNode.Name.ToLower() == "bookmarkstart" || node.ParentNode.Name.ToLower() == "")
                {
                    ApplyListStyle(node);
                    return;
                }
            }
        }
        // On every other path a fixed left indent of 35 is set, and only when the node name is
        // empty.
        if (node.Name.ToUpper() == "")
        {
            format.LeftIndent = 35;
        }
    }

    /// <summary>
    /// Sets ParagraphFormat.Borders properties.
    /// </summary>
    /// <param name="format">ParagraphFormat</param>
    /// <param name="div">Style</param>
    private void ApplyBorders(WelriTec.Formatting.ParagraphFormat format, HtmlTableConverter.CssPropertyReader div)
    {
        // With a default border style, all four sides are filled first: per-side colors if a color
        // was given, else silver, and width 1 on each side when the default width is -1, else the
        // per-side widths.
        if (div.Borders.DefaultStyle != WelriTec.Documents.BorderStyle.None)
        {
            if (div.Borders.Color != System.Drawing.Color.Empty)
            {
                format.Borders.Bottom.Color = div.Borders.BottomColor;
                format.Borders.Top.Color = div.Borders.TopColor;
                format.Borders.Left.Color = div.Borders.LeftColor;
                format.Borders.Right.Color = div.Borders.RightColor;
            }
            else
            {
                format.Borders.Right.Color = format.Borders.Left.Color = format.Borders.Top.Color = format.Borders.Bottom.Color = System.Drawing.Color.Silver;
            }
            if (div.Borders.DefaultWidth == -1)
            {
                format.Borders.Bottom.LineWidth = 1;
                format.Borders.Top.LineWidth = 1;
                format.Borders.Left.LineWidth = 1;
                format.Borders.Right.LineWidth = 1;
            }
            else
            {
                format.Borders.Bottom.LineWidth = div.Borders.BottomWidth;
                format.Borders.Top.LineWidth = div.Borders.TopWidth;
                format.Borders.Left.LineWidth = div.Borders.LeftWidth;
                format.Borders.Right.LineWidth = div.Borders.RightWidth;
            }
            format.Borders.Bottom.BorderType = div.Borders.BottomStyle;
            format.Borders.Top.BorderType = div.Borders.TopStyle;
            format.Borders.Left.BorderType = div.Borders.LeftStyle;
            format.Borders.Right.BorderType = div.Borders.RightStyle;
        }
        // The per-side values are then applied whatever the default style, replacing the colors
        // and types set above; a width is copied only when non-negative, so with DefaultWidth -1
        // and a negative BottomWidth the bottom keeps width 1.
        if (div.Borders.BottomWidth >= 0)
            format.Borders.Bottom.LineWidth = div.Borders.BottomWidth;
        format.Borders.Bottom.Color = div.Borders.BottomColor;
        format.Borders.Bottom.BorderType = div.Borders.BottomStyle;
        if (div.Borders.TopWidth >= 0)
            format.Borders.Top.LineWidth = div.Borders.TopWidth;
        format.Borders.Top.Color = div.Borders.TopColor;
        format.Borders.Top.BorderType = div.Borders.TopStyle;
        if (div.Borders.LeftWidth >= 0)
            format.Borders.Left.LineWidth = div.Borders.LeftWidth;
        format.Borders.Left.Color = div.Borders.LeftColor;
        format.Borders.Left.BorderType = div.Borders.LeftStyle;
        if (div.Borders.RightWidth >= 0)
            format.Borders.Right.LineWidth = div.Borders.RightWidth;
        format.Borders.Right.Color = div.Borders.RightColor;
        format.Borders.Right.BorderType = div.Borders.RightStyle;
    }

    /// <summary>
    /// Applies the current style to the current paragraph.
    /// </summary>
    private void ApplyParagraphStyle2()
    {
        // Does nothing without a current style; when one is set, currentParagraph must be non-null
        // because its Format is read directly.
        if (currentStyle != null)
        {
            WelriTec.Formatting.ParagraphFormat format = currentParagraph.Format;

            if (currentStyle.HasKey(7))
                format.BackColor = currentStyle.GetBackColor();
            if (currentStyle.HasKey(12))
                format.LeftIndent = currentStyle.GetLeftIndent();
            // Inside a hyperlink field the left padding is also added to the indent just set, e.g.
            // indent 10 and padding 5 give 15; in every case the padding later becomes the left
            // border space.
            if (inHyperlinkField && currentStyle.HasKey(25))
                format.LeftIndent += currentStyle.GetPaddingLeft();
            if (currentStyle.HasKey(27))
                format.IsBidi = currentStyle.GetHidden();
            if (currentStyle.HasKey(10))
                format.HorizontalAlignment = currentStyle.GetAlignment();

            // Fills all four sides from the default style, using silver when no color is given and
            // width 1 when the default width is -1.
            if (currentStyle.Borders.DefaultStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = currentStyle.Borders.BottomStyle;
                format.Borders.Top.BorderType = currentStyle.Borders.TopStyle;
                format.Borders.Left.BorderType = currentStyle.Borders.LeftStyle;
                format.Borders.Right.BorderType = currentStyle.Borders.RightStyle;

                if (currentStyle.Borders.Color != System.Drawing.Color.Empty)
                {
                    format.Borders.Bottom.Color = currentStyle.Borders.BottomColor;
                    format.Borders.Top.Color = currentStyle.Borders.TopColor;
                    format.Borders.Left.Color = currentStyle.Borders.LeftColor;
                    format.Borders.Right.Color = currentStyle.Borders.RightColor;
                }
                else
                {
                    format.Borders.Right.Color = format.Borders.Left.Color = format.Borders.Top.Color = format.Borders.Bottom.Color = Color.Silver;
                }

                if (currentStyle.Borders.DefaultWidth == -1)
                {
                    format.Borders.Bottom.LineWidth = 1;
                    format.Borders.Top.LineWidth = 1;
                    format.Borders.Left.LineWidth = 1;
                    format.Borders.Right.LineWidth = 1;
                }
                else
                {
                    format.Borders.Bottom.LineWidth = currentStyle.Borders.BottomWidth;
                    format.Borders.Top.LineWidth = currentStyle.Borders.TopWidth;
                    format.Borders.Left.LineWidth = currentStyle.Borders.LeftWidth;
                    format.Borders.Right.LineWidth = currentStyle.Borders.RightWidth;
                }
            }
            // Bottom and top are then reapplied in full whenever their own style is set, replacing
            // the default fill; left and right keep the values from the block above.
            if (currentStyle.Borders.BottomStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = currentStyle.Borders.BottomStyle;
                format.Borders.Bottom.LineWidth = currentStyle.Borders.BottomWidth;
                format.Borders.Bottom.Color = currentStyle.Borders.BottomColor;
            }
            if (currentStyle.Borders.TopStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Top.BorderType = currentStyle.Borders.TopStyle;
                format.Borders.Top.LineWidth = currentStyle.Borders.TopWidth;
                format.Borders.Top.Color = currentStyle.Borders.TopColor;
            }
            // Each padding value becomes the space between that border and the text, whether or
            // not a border style was set.
            if (currentStyle.HasKey(25))
                format.Borders.Left.Space = currentStyle.GetPaddingLeft();
            if (currentStyle.HasKey(30))
                format.Borders.Right.Space = currentStyle.GetPaddingRight();
            if (currentStyle.HasKey(31))
                format.Borders.Top.Space = currentStyle.GetPaddingTop();
            if (currentStyle.HasKey(32))
                format.Borders.Bottom.Space = currentStyle.GetPaddingBottom();
            // A pending page break is consumed by the first paragraph styled after it, and
            // clearing the flag keeps it from applying twice.
            if (isBreakPending)
            {
                format.PageBreakBefore = true;
                isBreakPending = false;
            }
            // The paragraph mark's hidden state is set from GetDisplayNone on every call, so a
            // later style can also make it visible again.
            currentParagraph.BreakCharacterFormat.Hidden = currentStyle.GetDisplayNone();
        }
    }

    /// <summary>
    /// Aligns the contents horizontal.
    /// </summary>
    /// <param name="oldValue">The old value.</param>
    /// <param name="isRight">if set to <c>true</c> [is right].</param>
    /// <returns></returns>
    internal static WelriTec.Documents.HorizontalAlignment ResolveAlignment(WelriTec.Documents.HorizontalAlignment oldValue, bool isRight)
    {
        // Left and right are mirrored when isRight is true, e.g. Right with isRight true returns
        // Left; Center and every other value come back unchanged whatever isRight is.
        switch (oldValue)
        {
            case WelriTec.Documents.HorizontalAlignment.Left:
                if (isRight)
                    return WelriTec.Documents.HorizontalAlignment.Right;
                else
                    return WelriTec.Documents.HorizontalAlignment.Left;

            case WelriTec.Documents.HorizontalAlignment.Right:
                {
                    if (isRight)
                        return WelriTec.Documents.HorizontalAlignment.Left;
                    else
                        return WelriTec.Documents.HorizontalAlignment.Right;
                }

            case WelriTec.Documents.HorizontalAlignment.Center:
                return oldValue;
            default:
                return oldValue;
        }
    }

    /// <summary>
    /// Applies the format of the current list element to the paragraph.
    /// </summary>
    private void ApplyFallbackFormat()
    {
        // Runs only when a list element is current, and targets currentParagraph or, when there is
        // none, the paragraph returned by GetLastParagraph.
        if (currentListElement != null)
        {
            WelriTec.Formatting.ParagraphFormat format;
            if (currentParagraph != null)
                format = currentParagraph.Format;
            else
                format = GetLastParagraph().Format;

            // Unlike ApplyParagraphStyle2, these four values are copied without key tests, so they
            // overwrite the paragraph's existing values on every call.
            format.BackColor = currentListElement.GetBackColor();
            format.LeftIndent = currentListElement.GetLeftIndent();
            format.IsBidi = currentListElement.GetHidden();
            format.HorizontalAlignment = currentListElement.GetAlignment();

            // Borders use the same default fill as ApplyParagraphStyle2: silver when no color is
            // given, width 1 when the default width is -1.
            if (currentListElement.Borders.DefaultStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = currentListElement.Borders.BottomStyle;
                format.Borders.Top.BorderType = currentListElement.Borders.TopStyle;
                format.Borders.Left.BorderType = currentListElement.Borders.LeftStyle;
                format.Borders.Right.BorderType = currentListElement.Borders.RightStyle;

                if (currentListElement.Borders.Color != System.Drawing.Color.Empty)
                {
                    format.Borders.Bottom.Color = currentListElement.Borders.BottomColor;
                    format.Borders.Top.Color = currentListElement.Borders.TopColor;
                    format.Borders.Left.Color = currentListElement.Borders.LeftColor;
                    format.Borders.Right.Color = currentListElement.Borders.RightColor;
                }
                else
                {
                    format.Borders.Right.Color = format.Borders.Left.Color = format.Borders.Top.Color = format.Borders.Bottom.Color = System.Drawing.Color.Silver;
                }

                if (currentListElement.Borders.DefaultWidth == -1)
                {
                    format.Borders.Bottom.LineWidth = 1;
                    format.Borders.Top.LineWidth = 1;
                    format.Borders.Left.LineWidth = 1;
                    format.Borders.Right.LineWidth = 1;
                }
                else
                {
                    format.Borders.Bottom.LineWidth = currentListElement.Borders.BottomWidth;
                    format.Borders.Top.LineWidth = currentListElement.Borders.TopWidth;
                    format.Borders.Left.LineWidth = currentListElement.Borders.LeftWidth;
                    format.Borders.Right.LineWidth = currentListElement.Borders.RightWidth;
                }
            }
            // Bottom and top are reapplied whenever their own style is set; unlike
            // ApplyParagraphStyle2, no padding, page-break or hidden-mark handling follows.
            if (currentListElement.Borders.BottomStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = currentListElement.Borders.BottomStyle;
                format.Borders.Bottom.LineWidth = currentListElement.Borders.BottomWidth;
                format.Borders.Bottom.Color = currentListElement.Borders.BottomColor;
            }
            if (currentListElement.Borders.TopStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Top.BorderType = currentListElement.Borders.TopStyle;
                format.Borders.Top.LineWidth = currentListElement.Borders.TopWidth;
                format.Borders.Top.Color = currentListElement.Borders.TopColor;
            }
        }
    }
}
