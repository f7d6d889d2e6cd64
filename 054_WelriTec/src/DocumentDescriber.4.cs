/*
 * Builds a paragraph's formatting as text: a run of keywords, each made of controlPrefix plus a
 * ClipboardData.b result, with numbers scaled by 20 after some of them. WriteParagraph is the
 * entry point. It resolves the style id, works out indents with list-level fallbacks, and adds
 * frame, border, spacing, shading, alignment, list, tab and character-style parts made by other
 * methods of the class. WriteParagraphSpacing and WriteLineSpacing fall back to the document's
 * default paragraph format, except inside table cells. Each method fills its own TextBuffer and
 * returns that buffer's string before the buffer is disposed.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// Returns the formatting text for one paragraph, ending in a newline, or an empty string when
    /// format is null. The paragraph may be null; then only the format-driven parts are written,
    /// and the character part comes from the document default.
    /// </summary>
    private string WriteParagraph(ParagraphFormat format, Paragraph paragraph)
    {
        if (format == null)
            return string.Empty;

        using (TextBuffer buffer = new TextBuffer())
        {
            string styleId = string.Empty;
            string styleName = string.Empty;

            if (paragraph != null)
            {
                styleName = paragraph.StyleName;
                // An empty style name is replaced by a fixed fallback name, so a style id can
                // still be looked up.
                if (string.IsNullOrEmpty(styleName))
                    styleName = ClipboardData.b("", 18);

                // The style table is filled on demand: an unknown name is written once and then
                // looked up again. If it is still absent, styleId stays empty and an empty id is
                // appended below.
                if (!GetStyles().ContainsKey(styleName))
                    WriteStyleByName(styleName);
                if (GetStyles().ContainsKey(styleName))
                    styleId = GetStyles()[styleName];

                // When vhf() on the format's Sprms returns 0, the document's default paragraph
                // format is used from the start. The ReferenceEquals check stops the recursive
                // call from recursing again on that same default format.
                if (format.Sprms != null && format.Sprms.vhf() == 0
                    && document.DefParaFormat != null
                    && !ReferenceEquals(format, document.DefParaFormat))
                {
                    return WriteParagraph(document.DefParaFormat, paragraph);
                }
            }

            ParagraphFormat styleFormat = null;
            // This uses the paragraph's own StyleName, not the fallback name above, so styleFormat
            // stays null for a paragraph with no style name. It is only used for the
            // contextual-spacing keyword near the end.
            if (paragraph != null && !string.IsNullOrEmpty(paragraph.StyleName))
            {
                ParagraphStyle paragraphStyle = document.Styles.FindByName(paragraph.StyleName) as ParagraphStyle;
                if (paragraphStyle != null && paragraphStyle.ParagraphFormat != null)
                    styleFormat = paragraphStyle.ParagraphFormat;
            }

            if (paragraph != null)
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            if (format.IsBidi)
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            if (paragraph != null)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
            }

            buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
            buffer.AppendText(styleId);
            buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            // Assumes ListFormat is never null for a non-null paragraph. Every list-level fallback
            // below reads CurrentListLevel.ParagraphFormat.
            bool hasList = paragraph != null && paragraph.ListFormat.ListType != ListType.NoList;

            int firstLineIndent;
            // The cast to int happens before the multiply by 20, so fractions are dropped first:
            // 12.5 becomes 12 and then 240. With a list, the list level's first-line indent always
            // replaces the format's own value.
            if (hasList)
                firstLineIndent = (int)paragraph.ListFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent * 20;
            else
                firstLineIndent = (int)format.FirstLineIndent * 20;
            buffer.AppendInt(firstLineIndent);
            buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            int leftIndent;
            // The list level's left indent is used only when the format's own value is exactly 0f,
            // so any explicit indent wins.
            if (hasList && format.LeftIndent == 0f)
                leftIndent = (int)paragraph.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent * 20;
            else
                leftIndent = (int)format.LeftIndent * 20;
            buffer.AppendInt(leftIndent);

            int rightIndent = (int)format.RightIndent * 20;
            buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
            // The list fallback is tested after scaling, so a right indent under 1 (for example
            // 0.5, which becomes 0) is also replaced by the list level's value.
            if (rightIndent == 0 && hasList)
                rightIndent = (int)paragraph.ListFormat.CurrentListLevel.ParagraphFormat.RightIndent * 20;
            buffer.AppendInt(rightIndent);

            buffer.AppendText(DescribeFrame(format));

            bool inCell = paragraph != null && paragraph.IsInCell;
            if (inCell)
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            buffer.AppendText(WriteParagraphBorders(format));
            buffer.AppendText(WriteParagraphSpacing(format, inCell));

            if (format.vc(6))
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            if (format.vc(10))
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            if (format.vc(12) && format.PageBreakBefore)
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            // Outline levels from 0 to 8 are written; a value of 9 or more after the byte cast
            // produces no keyword at all.
            if (format.vc(56))
            {
                byte outlineLevel = (byte)format.OutlineLevel;
                if (outlineLevel < 9)
                {
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                    buffer.AppendInt(outlineLevel);
                }
            }

            if (format.wd())
            {
                // Empty colors are skipped, so only set colors produce an indexed color keyword.
                // The texture pattern is appended whenever wd() is true.
                if (!format.BackColor.IsEmpty)
                    buffer.AppendText(ResolveColorIndex(format.BackColor, controlPrefix + ClipboardData.b("", 18)));
                if (!format.ForeColor.IsEmpty)
                    buffer.AppendText(ResolveColorIndex(format.ForeColor, controlPrefix + ClipboardData.b("", 18)));
                buffer.AppendText(GetTexturePattern(format.TextureStyle));
            }

            // Every alignment produces exactly one keyword; any value besides the four listed
            // falls to the default branch.
            switch (format.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                    break;
                case HorizontalAlignment.Right:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                    break;
                case HorizontalAlignment.Center:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                    break;
                case HorizontalAlignment.Justify:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                    break;
                default:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
                    break;
            }

            buffer.AppendText(DescribeParagraphList(paragraph, format));
            buffer.AppendText(WriteTabs(format.Tabs));

            // Character formatting comes from the paragraph's style when it has one, otherwise
            // from the document default. If neither exists, nothing is appended.
            if (paragraph != null && paragraph.ParaStyle != null)
            {
                CharacterFormat styleCharacterFormat = paragraph.ParaStyle.CharacterFormat;
                buffer.AppendText(BuildCharacterStyle(styleCharacterFormat));
            }
            else if (document.DefCharFormat != null)
            {
                buffer.AppendText(BuildCharacterStyle(document.DefCharFormat));
            }

            if (styleFormat != null && styleFormat.IsContextualSpacing)
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18));

            // This passes nestingLevel into the paragraph's ParaProps, which changes the source
            // paragraph. The number written is the one read back through miy(), not nestingLevel
            // itself.
            if (paragraph != null && nestingLevel > 1)
            {
                paragraph.Format.ParaProps.mgx(nestingLevel);
                int storedLevel = paragraph.Format.ParaProps.miy();
                buffer.AppendText(controlPrefix + ClipboardData.b("", 18) + storedLevel.ToString());
            }

            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Contextual spacing returns at once, with only its keyword, so before, after, auto and line
    /// spacing are then not written at all. Outside table cells, the before, after and line-spacing
    /// values fall back to the document's default paragraph format. The two auto flags have no
    /// fallback.
    /// </summary>
    private string WriteParagraphSpacing(ParagraphFormat format, bool inCell)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            if (format.IsContextualSpacing)
            {
                buffer.AppendText(controlPrefix + ClipboardData.b("", 9));
                return buffer.ToString();
            }

            if (format.vc(8))
                buffer.AppendText(WriteTwipValue(controlPrefix + ClipboardData.b("", 9), format.BeforeSpacing));
            else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(8) && !inCell)
                buffer.AppendText(WriteTwipValue(controlPrefix + ClipboardData.b("", 9), document.DefParaFormat.BeforeSpacing));

            if (format.vc(9))
                buffer.AppendText(WriteTwipValue(controlPrefix + ClipboardData.b("", 9), format.AfterSpacing));
            else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(9) && !inCell)
                buffer.AppendText(WriteTwipValue(controlPrefix + ClipboardData.b("", 9), document.DefParaFormat.AfterSpacing));

            if (format.vc(54))
                buffer.AppendText(WriteBoolFlag(controlPrefix + ClipboardData.b("", 9), format.IsSpacingBeforeAuto));

            if (format.vc(55))
                buffer.AppendText(WriteBoolFlag(controlPrefix + ClipboardData.b("", 9), format.IsSpacingAfterAuto));

            if (format.vc(52))
                buffer.AppendText(WriteLineSpacing(format));
            else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(52) && !inCell)
                buffer.AppendText(WriteLineSpacing(document.DefParaFormat));

            return buffer.ToString();
        }
    }

    /// <summary>
    /// Rounds after scaling, unlike the indents in WriteParagraph: 6.33 becomes 126.6 and then 127.
    /// Math.Round uses banker's rounding, so an exact .5 after scaling goes to the even neighbour.
    /// </summary>
    private string WriteTwipValue(string keyword, float value)
    {
        int twips = (int)Math.Round((double)(value * 20f));
        return keyword + twips.ToString();
    }

    private string WriteBoolFlag(string keyword, bool value)
    {
        if (value)
            return keyword + ClipboardData.b("", 11);
        return keyword + ClipboardData.b("", 11);
    }

    /// <summary>
    /// Writes the line-spacing value, then a rule keyword. The value is rounded before the multiply
    /// by 20, so 13.8 becomes 14 and then 280.
    /// </summary>
    private string WriteLineSpacing(ParagraphFormat format)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
            buffer.AppendDouble(Math.Round(format.LineSpacing) * 20d);

            switch (format.LineSpacingRule)
            {
                // AtLeast and Exactly share one keyword; Multiple has its own. Any other rule adds
                // nothing after the value.
                case LineSpacingRule.AtLeast:
                case LineSpacingRule.Exactly:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
                    break;
                case LineSpacingRule.Multiple:
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
                    break;
            }

            return buffer.ToString();
        }
    }
}
