/*
 * Assembles the paragraph-level formatting text that the exporter writes ahead of a paragraph's
 * content, gathering the pieces into a ContentBuffer. BuildParagraphCss drives the work. It
 * resolves the paragraph's style id through StyleNames, registering the style first when it is
 * absent, and then appends indents, a div reference, frame, spacing, alignment, list, tab and run
 * properties in a fixed order. BuildSpacingCss, BuildLineSpacingCss and FormatTwipsProperty turn
 * point values into whole twips by multiplying by 20. Shared exporter state read here includes
 * separator, document and nestingDepth, plus the aeps list, which grows by one entry for each div
 * that is found.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    /// <summary>
    /// Returns a buffer holding only an empty text entry when paragraphFormat is null. A null
    /// paragraph is allowed: style, list, cell and nesting output is then skipped, and run
    /// properties come from document.DefCharFormat when it is present.
    /// </summary>
    private ContentBuffer BuildParagraphCss(ParagraphFormat paragraphFormat, Paragraph paragraph)
    {
        ContentBuffer convertHelperResult = new ContentBuffer();
        if (paragraphFormat == null)
        {
            convertHelperResult.AddText(string.Empty);
            return convertHelperResult;
        }
        string appliedClassId = string.Empty;
        string styleName = string.Empty;
        if (paragraph != null)
        {
            styleName = paragraph.StyleName;
            // A paragraph without a style name falls back to a fixed default name, so a class id
            // can still be looked up for it.
            if (string.IsNullOrEmpty(styleName))
            {
                styleName = BookmarkStart.b("", 14);
            }
            // The second ContainsKey check is separate because WriteStyleByName may not add an
            // entry; if none exists, appliedClassId stays empty and writes nothing.
            if (!StyleNames().ContainsKey(styleName))
            {
                WriteStyleByName(styleName);
            }
            if (StyleNames().ContainsKey(styleName))
            {
                appliedClassId = StyleNames()[styleName];
            }
        }
        // The style's own paragraph format is found from the paragraph's real StyleName, not the
        // fallback name. It is used only for the contextual-spacing check near the end.
        ParagraphFormat styleParagraphFormat = null;
        if (paragraph != null)
        {
            if (!string.IsNullOrEmpty(paragraph.StyleName))
            {
                Style style = document.Styles.FindByName(paragraph.StyleName);
                if (style != null)
                {
                    if (style is ParagraphStyle)
                    {
                        if ((style as ParagraphStyle).ParagraphFormat != null)
                        {
                            styleParagraphFormat = (style as ParagraphStyle).ParagraphFormat;
                        }
                    }
                }
            }
        }
        ListFormat listFormat;
        if (paragraph != null)
        {
            // The list format feeds the three indent choices below whenever the paragraph is in a
            // list.
            listFormat = paragraph.GetListFormatForApplyStyle();
        }
        else
        {
            listFormat = null;
        }
        if (paragraph != null)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        if (paragraph != null)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        if (paragraphFormat.IsBidi)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        if (paragraphFormat.IsWidowControl)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        // The style id is written after the bidi and widow-control flags and before the indents.
        convertHelperResult.AddText(appliedClassId);
        Int32 indentValue = Int32.MaxValue;
        convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        // With no explicit first-line indent of its own and a list type other than NoList, the
        // indent comes from the current list level; otherwise it comes from the paragraph. Points
        // are multiplied by 20, so a first-line indent of -18 points is written as -360.
        if (!paragraphFormat.HasValue(1170) && (listFormat != null && listFormat.ListType != ListType.NoList))
        {
            indentValue = (Int32)(listFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent * 20);
        }
        else
        {
            indentValue = (Int32)(paragraphFormat.FirstLineIndent * 20);
        }
        if (indentValue != Int32.MaxValue)
        {
            convertHelperResult.AddInt(indentValue);
        }
        // IsBidi picks between two keyword strings before the left-indent number is written.
        convertHelperResult.AddText(separator + (paragraphFormat.IsBidi ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14)));

        // Left indent uses the same list-or-paragraph choice as the first-line indent. For
        // example, a list level with a left indent of 36 points gives 720.
        if (!paragraphFormat.HasKey(1160) && (listFormat != null && listFormat.ListType != ListType.NoList))
        {
            indentValue = (Int32)(listFormat.CurrentListLevel.ParagraphFormat.LeftIndent * 20);
        }
        else
        {
            indentValue = (Int32)(paragraphFormat.LeftIndent * 20);
        }
        if (indentValue != Int32.MaxValue)
        {
            convertHelperResult.AddInt(indentValue);
        }
        convertHelperResult.AddText(separator + (paragraphFormat.IsBidi ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14)));
        // Right indent follows the same choice, keyed on property 1150.
        if (!paragraphFormat.HasValue(1150) && (listFormat != null && listFormat.ListType != ListType.NoList))
        {
            indentValue = (Int32)(listFormat.CurrentListLevel.ParagraphFormat.RightIndent * 20);
        }
        else
        {
            indentValue = (Int32)(paragraphFormat.RightIndent * 20);
        }
        if (indentValue != Int32.MaxValue)
        {
            convertHelperResult.AddInt(indentValue);
        }
        // A found div is written as a 1-based index into aeps and then appended. With two divs
        // already collected, this one is written as 3, so later paragraphs continue the numbering.
        if (paragraphFormat.HasValue(1461))
        {
            FloatingShape2 htmlDivElement = document.WebSettings.ndj(paragraphFormat.DivId);
            if (htmlDivElement != null)
            {
                convertHelperResult.AddText(string.Concat(separator, BookmarkStart.b("", 14), aeps.Count + 1));
                htmlDivElement.ndz(paragraph.IsInCell);
                aeps.Add(htmlDivElement);
            }
        }
        convertHelperResult.AddRange(BuildFrameProperties(paragraphFormat));
        // Being in a cell writes its own keyword here and also stops BuildSpacingCss from falling
        // back to document-default spacing.
        bool isInCell = paragraph != null && paragraph.IsInCell;
        if (isInCell)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        convertHelperResult.AddRange(this.WriteParagraphFormat(paragraphFormat));
        convertHelperResult.AddRange(BuildSpacingCss(paragraphFormat, isInCell));
        if (paragraphFormat.ajfr(1040))
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        if (paragraphFormat.ajfr(1050))
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        if (paragraphFormat.ajfr(1060) && paragraphFormat.PageBreakBefore)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        // Outline level is written only for values 0 through 8 after the cast to byte; any value
        // of 9 or above writes nothing.
        if (paragraphFormat.ajfr(1280) && (byte)paragraphFormat.OutlineLevel < 9)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
            convertHelperResult.AddInt((byte)paragraphFormat.OutlineLevel);
        }
        if (paragraphFormat.ajef())
        {
            if (!paragraphFormat.BackColor.IsEmpty)
            {
                convertHelperResult.AddText(GetColorClass(paragraphFormat.BackColor, separator + BookmarkStart.b("", 14)));
            }
            if (!paragraphFormat.ForeColor.IsEmpty)
            {
                convertHelperResult.AddText(GetColorClass(paragraphFormat.ForeColor, separator + BookmarkStart.b("", 14)));
            }
            convertHelperResult.AddText(BuildTextureValue(paragraphFormat.TextureStyle));
        }
        // Alignment always writes exactly one keyword. Left and right depend on IsBidi, center and
        // justify each have their own, and any other alignment falls to the final else branch.
        if (paragraphFormat.HorizontalAlignment != HorizontalAlignment.Left)
        {
            if (paragraphFormat.HorizontalAlignment != HorizontalAlignment.Right)
            {
                if (paragraphFormat.HorizontalAlignment != HorizontalAlignment.Center)
                {
                    if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Justify)
                    {
                        convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
                    }
                    else
                    {
                        convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
                    }
                }
                else
                {
                    convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
                }
            }
            else
            {
                convertHelperResult.AddText(separator + (paragraphFormat.IsBidi ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14)));
            }
        }
        else
        {
            convertHelperResult.AddText(separator + (paragraphFormat.IsBidi ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14)));
        }
        convertHelperResult.AddRange(BuildListStyle(paragraph, paragraphFormat));
        convertHelperResult.AddRange(WriteTabs(paragraphFormat.TabsEx));
        // Run properties come from the paragraph style's character format, otherwise from the
        // document default. If neither exists, no run properties are written.
        if (paragraph != null && paragraph.ParaStyle != null)
        {
            CharacterFormat charFormat = paragraph.ParaStyle.CharacterFormat;
            convertHelperResult.AddRange(BuildRunProperties(charFormat));
        }
        else if (document.DefCharFormat != null)
        {
            convertHelperResult.AddRange(BuildRunProperties(document.DefCharFormat));
        }
        if (styleParagraphFormat != null && styleParagraphFormat.IsContextualSpacing)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14));
        }
        // Nesting depth is appended only when it is above 1. For example, a depth of 2 appends the
        // keyword followed by "2".
        if (paragraph != null && nestingDepth > 1)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 14) + nestingDepth.ToString());
        }
        // A line break ends the property block so that the paragraph content starts on a fresh
        // line.
        convertHelperResult.AddText(Environment.NewLine);
        return convertHelperResult;
    }

    /// <summary>
    /// flag carries the in-cell state; when it is true, document-default spacing is not used as a
    /// fallback. Contextual spacing returns early, writing only its keyword and no before, after or
    /// line spacing.
    /// </summary>
    private ContentBuffer BuildSpacingCss(ParagraphFormat paragraphFormat, bool flag)
    {
        ContentBuffer convertHelperResult = new ContentBuffer();
        if (paragraphFormat.IsContextualSpacing)
        {
            convertHelperResult.AddText(separator + BookmarkStart.b("", 5));
            return convertHelperResult;
        }
        // Before spacing comes from the paragraph when it is set there, otherwise from
        // document.DefParaFormat outside cells. For example, 12 points becomes 240.
        if (paragraphFormat.ajfr(1200))
        {
            convertHelperResult.AddText(FormatTwipsProperty(separator + BookmarkStart.b("", 5), paragraphFormat.BeforeSpacing));
        }
        else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1200) && !flag)
        {
            convertHelperResult.AddText(FormatTwipsProperty(separator + BookmarkStart.b("", 5), document.DefParaFormat.BeforeSpacing));
        }
        if (paragraphFormat.ajfr(1220))
        {
            convertHelperResult.AddText(FormatTwipsProperty(separator + BookmarkStart.b("", 5), paragraphFormat.AfterSpacing));
        }
        else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1220) && !flag)
        {
            convertHelperResult.AddText(FormatTwipsProperty(separator + BookmarkStart.b("", 5), document.DefParaFormat.AfterSpacing));
        }
        // Auto-spacing flags come only from the paragraph itself and have no document-default
        // fallback.
        if (paragraphFormat.ajfr(1210))
        {
            convertHelperResult.AddText(AppendAutoValue(separator + BookmarkStart.b("", 5), paragraphFormat.BeforeAutoSpacing));
        }
        if (paragraphFormat.ajfr(1230))
        {
            convertHelperResult.AddText(AppendAutoValue(separator + BookmarkStart.b("", 5), paragraphFormat.AfterAutoSpacing));
        }
        // Line spacing uses the same paragraph-then-document-default fallback as before and after
        // spacing.
        if (paragraphFormat.ajfr(1650))
        {
            convertHelperResult.Add2(BuildLineSpacingCss(paragraphFormat));
        }
        else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(1650) && !flag)
        {
            convertHelperResult.Add2(BuildLineSpacingCss(document.DefParaFormat));
        }
        return convertHelperResult;
    }

    /// <summary>
    /// Rounds to the nearest whole twip using Math.Round's default midpoint-to-even rule. For
    /// example, 12.5 points gives 250 and 0.3 points gives 6.
    /// </summary>
    private string FormatTwipsProperty(string nameProperty, float value)
    {
        int num = (int)Math.Round((double)(value * 20f));
        return nameProperty + num.ToString();
    }

    private string AppendAutoValue(string nameProperty, bool flag)
    {
        if (flag)
        {
            return nameProperty + BookmarkStart.b("", 12);
        }
        return nameProperty + BookmarkStart.b("", 12);
    }

    /// <summary>
    /// Writes the line-spacing keyword, then the magnitude in twips, then a keyword for the rule.
    /// The absolute value is used, so -14 and 14 points both give 280. An Exactly rule adds an
    /// extra keyword before the number, and rules other than AtLeast, Exactly and Multiple get no
    /// trailing keyword.
    /// </summary>
    private RtfBuilder BuildLineSpacingCss(ParagraphFormat paragraphFormat)
    {
        RtfBuilder builder = new RtfBuilder();
        builder.AppendText(separator + BookmarkStart.b("", 9));
        int lineSpacing = (int)Math.Abs(Math.Round((double)(paragraphFormat.LineSpacing * 20f)));
        if (paragraphFormat.LineSpacingRule == LineSpacingRule.Exactly)
        {
            builder.AppendText(BookmarkStart.b("", 9));
        }
        builder.AppendInt(lineSpacing);
        switch (paragraphFormat.LineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
            case LineSpacingRule.Exactly:
                builder.AppendText(separator + BookmarkStart.b("", 9));
                break;
            case LineSpacingRule.Multiple:
                builder.AppendText(separator + BookmarkStart.b("", 9));
                break;
        }
        return builder;
    }
}
