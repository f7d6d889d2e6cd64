/*
 * Builds the RTF paragraph-property text for one paragraph, given its ParagraphFormat and
 * optionally the Paragraph itself. BuildParagraphCss appends control words in a fixed order: style
 * entry, indents, div reference, frame, borders, spacing, pagination flags, outline level,
 * shading, alignment, list, tabs, character formatting and nesting depth, then ends with a
 * newline. Spacing goes through BuildSpacingCss, which uses FormatTwips, AppendSpacingFlag and
 * BuildLineHeightCss. Every control word starts with the shared controlPrefix, and the call can
 * add entries to divStyles and, through WriteStyleByName, to the GetFontNames map.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Returns a fresh buffer on every call. A null paragraph is allowed and skips every
    /// paragraph-specific part, but a null format yields a buffer holding only an empty string.
    /// </summary>
    private RtfExporter.RtfBuffer BuildParagraphCss(ParagraphFormat format, Paragraph paragraph)
    {
        RtfExporter.RtfBuffer cf = new RtfExporter.RtfBuffer();
        if (format == null)
        {
            cf.AppendText(string.Empty);
            return cf;
        }

        string styleEntry = string.Empty;
        string styleName = string.Empty;
        // Looks up the paragraph's style in the GetFontNames map, falling back to a fixed name
        // when StyleName is empty. A missing entry is written once through WriteStyleByName and
        // then looked up again, so styleEntry stays empty only if that write did not register the
        // name.
        if (paragraph != null)
        {
            styleName = paragraph.StyleName;
            if (string.IsNullOrEmpty(styleName))
            {
                styleName = BookmarkStart.b("", 15);
            }
            if (!this.GetFontNames().ContainsKey(styleName))
            {
                this.WriteStyleByName(styleName);
            }
            if (this.GetFontNames().ContainsKey(styleName))
            {
                styleEntry = this.GetFontNames()[styleName];
            }
        }

        ParagraphFormat styleFormat = null;
        // The style's own format is looked up only for a non-empty StyleName and is used later
        // only for the contextual-spacing check near the end.
        if ((paragraph != null) && !string.IsNullOrEmpty(paragraph.StyleName))
        {
            Style style = this.document.Styles.FindByName(paragraph.StyleName);
            if ((style is ParagraphStyle) && ((style as ParagraphStyle).ParagraphFormat != null))
            {
                styleFormat = (style as ParagraphStyle).ParagraphFormat;
            }
        }

        // The list format is used for the three indents, each taken from the current list level
        // only when the paragraph format has no value of its own and the list type is not NoList.
        ListFormat listFormat = (paragraph != null) ? paragraph.GetListFormatForApplyStyle() : null;

        if (paragraph != null)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        if (paragraph != null)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        if (format.IsBidi)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        if (format.IsWidowControl)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        cf.AppendText(styleEntry);

        // Indents are truncated to whole points before being scaled by 20, so a first-line indent
        // of 12.7 pt becomes 12 * 20 = 240.
        int firstLineIndent = int.MaxValue;
        cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        if (!format.HasValue(1170) && (listFormat != null) && (listFormat.ListType != ListType.NoList))
        {
            firstLineIndent = ((int) listFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent) * 20;
        }
        else
        {
            firstLineIndent = ((int) format.FirstLineIndent) * 20;
        }
        if (firstLineIndent != int.MaxValue)
        {
            cf.AppendInt(firstLineIndent);
        }

        int leftIndent = int.MaxValue;
        // For this indent and the right indent, IsBidi picks which of two control words is written
        // before the number.
        cf.AppendText(this.controlPrefix + (format.IsBidi ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15)));
        if (!format.HasKey(1160) && (listFormat != null) && (listFormat.ListType != ListType.NoList))
        {
            leftIndent = ((int) listFormat.CurrentListLevel.ParagraphFormat.LeftIndent) * 20;
        }
        else
        {
            leftIndent = ((int) format.LeftIndent) * 20;
        }
        if (leftIndent != int.MaxValue)
        {
            cf.AppendInt(leftIndent);
        }

        int rightIndent = int.MaxValue;
        cf.AppendText(this.controlPrefix + (format.IsBidi ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15)));
        if (!format.HasValue(1150) && (listFormat != null) && (listFormat.ListType != ListType.NoList))
        {
            rightIndent = ((int) listFormat.CurrentListLevel.ParagraphFormat.RightIndent) * 20;
        }
        else
        {
            rightIndent = ((int) format.RightIndent) * 20;
        }
        if (rightIndent != int.MaxValue)
        {
            cf.AppendInt(rightIndent);
        }

        // The div index is one past the current count of divStyles, so the first registered
        // section gets 1, the next 2, and so on. A section that FindSection does not find writes
        // nothing.
        if (format.HasValue(1461))
        {
            WebSection divStyle = this.document.WebSettings.FindSection(format.DivId);
            if (divStyle != null)
            {
                cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15) + (this.divStyles.Count + 1));
                divStyle.nfv(paragraph.IsInCell);
                this.divStyles.Add(divStyle);
            }
        }
        cf.Append(this.BuildFrameStyle(format));

        // Inside a table cell an extra control word is written, and BuildSpacingCss then skips the
        // document-default spacing.
        bool inCell = (paragraph != null) && paragraph.IsInCell;
        if (inCell)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        cf.Append(this.WriteParagraphBorders(format));
        cf.AppendAll(this.BuildSpacingCss(format, inCell));

        if (format.HasKey(1040))
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        if (format.HasKey(1050))
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        // Key 1060 alone is not enough; the control word is written only when PageBreakBefore is
        // also true.
        if (format.HasKey(1060) && format.PageBreakBefore)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        // Outline levels of 9 or more, after the byte cast, are left out entirely.
        if (format.HasKey(1280) && (((byte) format.OutlineLevel) < 9))
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
            cf.AppendInt(((byte) format.OutlineLevel));
        }

        // Background and foreground colors are each written only when not Color.Empty. The texture
        // string is appended whenever key ShadingKey has a value, even with both colors empty.
        if (format.HasValue(ParagraphFormat.ShadingKey))
        {
            Color backColor = format.BackColor;
            if (!backColor.IsEmpty)
            {
                cf.AppendText(this.ColorReference(format.BackColor, this.controlPrefix + BookmarkStart.b("", 15)));
            }
            Color foreColor = format.ForeColor;
            if (!foreColor.IsEmpty)
            {
                cf.AppendText(this.ColorReference(format.ForeColor, this.controlPrefix + BookmarkStart.b("", 15)));
            }
            cf.AppendText(this.GetTextureString(format.TextureStyle));
        }

        // Left and Right each pick between two control words by IsBidi. Any alignment other than
        // the four named values falls through to the last branch.
        if (format.HorizontalAlignment == HorizontalAlignment.Left)
        {
            cf.AppendText(this.controlPrefix + (format.IsBidi ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15)));
        }
        else if (format.HorizontalAlignment == HorizontalAlignment.Right)
        {
            cf.AppendText(this.controlPrefix + (format.IsBidi ? BookmarkStart.b("", 15) : BookmarkStart.b("", 15)));
        }
        else if (format.HorizontalAlignment == HorizontalAlignment.Center)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        else if (format.HorizontalAlignment == HorizontalAlignment.Justify)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        else
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }

        cf.AppendAll(this.BuildListStyle(paragraph, format));
        cf.Append(this.WriteTabs(format.Tabs));

        // The paragraph style's character format takes priority; the document default is used only
        // when there is no paragraph or it has no ParaStyle.
        if ((paragraph != null) && (paragraph.ParaStyle != null))
        {
            CharacterFormat characterFormat = paragraph.ParaStyle.CharacterFormat;
            cf.Append(this.CharacterFormatToRtf(characterFormat));
        }
        else if (this.document.DefCharFormat != null)
        {
            cf.Append(this.CharacterFormatToRtf(this.document.DefCharFormat));
        }

        if ((styleFormat != null) && styleFormat.IsContextualSpacing)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15));
        }
        // The nesting depth is written only above 1 and only when a paragraph was passed.
        if ((paragraph != null) && (this.nestingDepth > 1))
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 15) + this.nestingDepth.ToString());
        }
        cf.AppendText(Environment.NewLine);
        return cf;
    }

    /// <summary>
    /// When IsContextualSpacing is set, only one control word is written and the method returns.
    /// Before/after spacing and line height are not written in that case.
    /// </summary>
    private RtfExporter.RtfBuffer BuildSpacingCss(ParagraphFormat format, bool inCell)
    {
        RtfExporter.RtfBuffer cf = new RtfExporter.RtfBuffer();
        if (format.IsContextualSpacing)
        {
            cf.AppendText(this.controlPrefix + BookmarkStart.b("", 1));
            return cf;
        }

        // The paragraph's own value wins; otherwise the document default is used, but only outside
        // a table cell. The same rule holds for after-spacing and line height.
        if (format.HasKey(1200))
        {
            cf.AppendText(this.FormatTwips(this.controlPrefix + BookmarkStart.b("", 1), format.BeforeSpacing));
        }
        else if ((this.document.DefParaFormat != null) && this.document.DefParaFormat.HasValue(1200) && !inCell)
        {
            cf.AppendText(this.FormatTwips(this.controlPrefix + BookmarkStart.b("", 1), this.document.DefParaFormat.BeforeSpacing));
        }

        if (format.HasKey(1220))
        {
            cf.AppendText(this.FormatTwips(this.controlPrefix + BookmarkStart.b("", 1), format.AfterSpacing));
        }
        else if ((this.document.DefParaFormat != null) && this.document.DefParaFormat.HasValue(1220) && !inCell)
        {
            cf.AppendText(this.FormatTwips(this.controlPrefix + BookmarkStart.b("", 1), this.document.DefParaFormat.AfterSpacing));
        }

        // The auto-spacing flags have no document-default fallback and are written only when the
        // format has them set.
        if (format.HasKey(1210))
        {
            cf.AppendText(this.AppendSpacingFlag(this.controlPrefix + BookmarkStart.b("", 1), format.BeforeAutoSpacing));
        }
        if (format.HasKey(1230))
        {
            cf.AppendText(this.AppendSpacingFlag(this.controlPrefix + BookmarkStart.b("", 1), format.AfterAutoSpacing));
        }

        if (format.HasKey(1650))
        {
            cf.Append(this.BuildLineHeightCss(format));
        }
        else if ((this.document.DefParaFormat != null) && this.document.DefParaFormat.HasValue(1650) && !inCell)
        {
            cf.Append(this.BuildLineHeightCss(this.document.DefParaFormat));
        }
        return cf;
    }

    /// <summary>
    /// Converts points to twips by multiplying by 20 and rounding, so 11.3 pt becomes 226 and is
    /// appended directly after the control word.
    /// </summary>
    private string FormatTwips(string controlWord, float points)
    {
        int num = (int) Math.Round((double) (points * 20f));
        return (controlWord + num.ToString());
    }

    /// <summary>
    /// Appends a suffix to the control word according to isAuto and returns the joined string.
    /// </summary>
    private string AppendSpacingFlag(string controlWord, bool isAuto)
    {
        if (isAuto)
        {
            return controlWord + BookmarkStart.b("", 14);
        }
        return controlWord + BookmarkStart.b("", 14);
    }

    /// <summary>
    /// The magnitude is rounded and made positive, so a LineSpacing of 12 or -12 both give 240. For
    /// Exactly an extra piece is written before the number.
    /// </summary>
    private RtfExporter.BufferedTextWriter BuildLineHeightCss(ParagraphFormat format)
    {
        RtfExporter.BufferedTextWriter cg = new RtfExporter.BufferedTextWriter();
        cg.Append(this.controlPrefix + BookmarkStart.b("", 15));
        int num = (int) Math.Abs(Math.Round((double) (format.LineSpacing * 20f)));
        if (format.LineSpacingRule == LineSpacingRule.Exactly)
        {
            cg.Append(BookmarkStart.b("", 15));
        }
        cg.Append(num);
        LineSpacingRule lineSpacingRule = format.LineSpacingRule;
        // AtLeast and Exactly share one trailing control word, Multiple gets another, and any
        // other rule gets none.
        switch (lineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
            case LineSpacingRule.Exactly:
                cg.Append(this.controlPrefix + BookmarkStart.b("", 15));
                break;
            case LineSpacingRule.Multiple:
                cg.Append(this.controlPrefix + BookmarkStart.b("", 15));
                break;
        }
        return cg;
    }
}
