/*
 * Turns paragraph frame settings, list membership and table rows into the exporter's control text.
 * BuildFrameStyle and BuildListStyle return buffers that the caller splices into paragraph output.
 * WriteTableStyles walks a table's rows, and WriteRowStyles writes each row's format and cell
 * content to the page buffer. The shared nestingDepth counter links the two table methods:
 * WriteTableStyles raises it around its row loop, and WriteRowStyles reads it to choose how row
 * text is placed. BuildListStyle also records list numbers and names in the exporter's list-name
 * map.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Xml;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;
using System.Linq;
using System.Xml.XPath;


internal partial class RtfExporter : LayoutConstants, IDisposable
{
    #region private
    /// <summary>
    /// Returns an empty buffer when the paragraph is not a frame. Otherwise it appends one fragment
    /// per frame property, and each fragment starts with controlPrefix. Horizontal and vertical
    /// position values outside 0 to 2 fall through both switches and append nothing.
    /// </summary>
    private RtfExporter.RtfBuffer BuildFrameStyle(WelriTec.Formatting.ParagraphFormat A_0)
    {
        short b;
        short c;
        short d;
        short p;
        FrameHeightRule2 heightRule;
        RtfExporter.RtfBuffer a = new RtfExporter.RtfBuffer();
        if (A_0.IsFrame)
        {
            b = A_0.FrameHorizontalPos;
            switch (b)
            {
                case 0:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case 1:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case 2:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
            }
            c = A_0.FrameVerticalPos;
            switch (c)
            {
                case 0:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case 1:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case 2:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
            }
            // The preset offsets 0, -4, -8, -12 and -16 each get a fixed fragment. Any other value
            // takes the default branch, which appends FrameXEx rather than FrameX; for example,
            // FrameX 100 yields the fragment followed by FrameXEx.ToString().
            d = A_0.FrameX;
            switch (d)
            {
                case (0):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-4):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-8):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-12):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-16):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                default:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameXEx.ToString());
                        break;
                    }
            }
            // Same scheme as FrameX, with one more preset, -20. Unmatched values append FrameYEx.
            p = A_0.FrameY;
            switch (p)
            {
                case (0):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-4):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-8):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-12):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-16):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                case (-20):
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
                        break;
                    }
                default:
                    {
                        a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameYEx.ToString());
                        break;
                    }
            }
            // A zero height writes nothing at all. A nonzero height is written only under the
            // AtLeast or Exact rule, and each rule has its own branch; any other rule drops the
            // height.
            if (A_0.FrameHeight != 0)
            {
                heightRule = A_0.FrameHeightRule;
                switch (heightRule)
                {
                    case FrameHeightRule2.AtLeast:
                        {
                            a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameHeight.ToString());
                            break;
                        }
                    case FrameHeightRule2.Exact:
                        {
                            a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameHeight.ToString());
                            break;
                        }
                }
            }
            // Only a positive width is emitted. Zero or negative widths leave the buffer without a
            // width fragment.
            if (A_0.FrameWidth > 0)
            {
                a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameWidth.ToString());
            }
            if (A_0.FrameAnchorLock)
            {
                a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
            }
            // Distances are written whenever they are nonzero, so negative values are emitted too.
            if (A_0.FrameHorizontalDistanceFromText != 0)
            {
                a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameHorizontalDistanceFromText.ToString());
            }
            if (A_0.FrameVerticalDistanceFromText != 0)
            {
                a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1) + A_0.FrameVerticalDistanceFromText.ToString());
            }
            // Only the Around wrap type produces output. Every other wrap type adds nothing here.
            if (A_0.FrameWrapType == FrameTextWrap.Around)
            {
                a.AppendText(controlPrefix + WelriTec.BookmarkStart.b("", 1));
            }
        }
        else
        {
            // Appends an empty string, so callers still receive a buffer, but it contributes no
            // text.
            a.AppendText(string.Empty);
        }
        return a;
    }
    /// <summary>
    /// Resolves a list number and level, first from the paragraph's own list format and then from
    /// its style chain. Returns an empty buffer when the paragraph's list is explicitly empty or
    /// the format has no owner.
    /// </summary>
    private RtfExporter.BufferedTextWriter BuildListStyle(WelriTec.Documents.Paragraph A_0, WelriTec.Formatting.ParagraphFormat A_1)
    {
        WelriTec.Documents.ParagraphStyle paragraphStyle = null;
        int num = -1;
        int num2 = -1;
        string text = string.Empty;
        RtfExporter.BufferedTextWriter a = new RtfExporter.BufferedTextWriter();
        if (A_0 != null && A_0.ListFormat.IsEmptyList)
        {
            return a;
        }
        if (A_1.OwnerBase == null)
        {
            a.Append(string.Empty);
            return a;
        }
        if (A_1.OwnerBase is WelriTec.Documents.ParagraphStyle)
        {
            paragraphStyle = (A_1.OwnerBase as WelriTec.Documents.ParagraphStyle);
        }
        else if (A_1.OwnerBase is WelriTec.Documents.Paragraph)
        {
            // For a paragraph owner, the style is looked up by name. If the lookup is not a
            // ParagraphStyle, the cast gives null and the style walk below is skipped.
            paragraphStyle = document.Styles.FindByName((A_1.OwnerBase as WelriTec.Documents.Paragraph).StyleName) as WelriTec.Documents.ParagraphStyle;
        }
        // The paragraph's own list takes priority over its styles. num is the style id plus one,
        // so id 0 becomes 1, and -1 marks "not found". The level is taken only when key 0 is set.
        if (A_0 != null && A_0.ListFormat.ListType != WelriTec.Documents.ListType.NoList)
        {
            if (!string.IsNullOrEmpty(A_0.ListFormat.CurrentListStyle.Name))
            {
                num = this.GetStyleIds()[A_0.ListFormat.CurrentListStyle.Name] + 1;
                text = A_0.ListFormat.LFOStyleName;
                if (A_0.ListFormat.HasKey(0))
                {
                    num2 = A_0.ListFormat.ListLevelNumber;
                }
            }
        }
        // Walks from the nearest style to its bases, and the first style that supplies a value
        // wins. num and num2 are filled independently. Example: a style with level 2 whose base
        // has a list style of id 4 gives num 5 and level 2.
        while (paragraphStyle != null)
        {
            if (num == -1 && paragraphStyle.ListFormat.CurrentListStyle != null)
            {
                if (!string.IsNullOrEmpty(paragraphStyle.ListFormat.CurrentListStyle.Name))
                {
                    num = this.GetStyleIds()[paragraphStyle.ListFormat.CurrentListStyle.Name] + 1;
                    text = paragraphStyle.ListFormat.LFOStyleName;
                }
            }
            if (num2 == -1 && paragraphStyle.ListFormat.HasKey(0))
            {
                num2 = paragraphStyle.ListFormat.ListLevelNumber;
            }
            paragraphStyle = paragraphStyle.BaseStyle;
        }
        // No list found anywhere in the chain, so nothing is emitted.
        if (num == -1)
        {
            return a;
        }
        a.Append(controlPrefix + WelriTec.BookmarkStart.b("", 7));
        a.Append(num);
        // Keeps the first name recorded for a list number. It replaces that name only when the
        // stored one is empty and the new one is not.
        if (!this.GetListNames().ContainsKey(num))
        {
            this.GetListNames().Add(num, text);
        }
        else if (string.IsNullOrEmpty(this.GetListNames()[num]) && !string.IsNullOrEmpty(text))
        {
            this.GetListNames()[num] = text;
        }
        // A level of -1 means none was found. Levels 9 and above are not written.
        if (num2 != -1 && num2 < 9)
        {
            a.Append(controlPrefix + WelriTec.BookmarkStart.b("", 7));
            a.Append(num2);
        }
        return a;
    }
    /// <summary>
    /// Increments nestingDepth before the row loop and decrements it after, so a top-level table's
    /// rows see depth 1 and nested tables see more. ApplyStyle runs before any row is formatted.
    /// </summary>
    private void WriteTableStyles(WelriTec.Table A_0)
    {
        this.nestingDepth++;
        A_0.ApplyStyle();
        for (int i = 0; i < A_0.Rows.Count; i++)
        {
            WelriTec.TableRow a_ = A_0.Rows[i];
            this.WriteRowStyles(a_);
        }
        this.nestingDepth--;
    }
    /// <summary>
    /// Returns an empty string for a null row format. Otherwise it builds, in order: an opening
    /// fragment, the borders, the positioning, a spacing marker (only for positive spacing),
    /// paddings (only when not default), and an alignment fragment chosen from FormatRowAlignment's
    /// result. The final else supplies the fallback alignment fragment. The writer is disposed by
    /// the using block after ToString.
    /// </summary>
    private string BuildBorderStyle(RowFormat A_0, WelriTec.Table A_1)
    {
        if (A_0 != null)
        {
            using (RtfExporter.BufferedTextWriter cg3 = new RtfExporter.BufferedTextWriter())
            {
                string value = string.Empty;
                cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                WelriTec.Documents.Borders b = A_0.Borders;
                cg3.Append(this.WriteBorders(b));
                cg3.Append(this.BuildTablePositioning(A_0.Positioning));
                if (A_0.CellSpacing > 0f)
                {
                    cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                }
                if (!A_0.Paddings.IsDefault)
                {
                    cg3.Append(this.WritePaddings(A_0.Paddings, true));
                }
                value = TableFormatMappings.FormatRowAlignment(A_0.HorizontalAlignment);
                if (value == WelriTec.BookmarkStart.b("", 3))
                {
                    cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                }
                else if (value == WelriTec.BookmarkStart.b("", 3))
                {
                    cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                }
                else if (value == WelriTec.BookmarkStart.b("", 3))
                {
                    cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                }
                else if (value == WelriTec.BookmarkStart.b("", 3))
                {
                    cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                }
                else
                {
                    cg3.Append(controlPrefix + WelriTec.BookmarkStart.b("", 3));
                }
                return cg3.ToString();
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Writes one row: the row format text, each cell in order, then the row format again plus
    /// closing text.
    /// </summary>
    private void WriteRowStyles(WelriTec.TableRow A_0)
    {
        string empty = string.Empty;
        empty = this.FormatRow(A_0.RowFormat);
        // At depth 1, the row definition goes to the page buffer before the cells, and it is
        // appended once more after them at the append that follows the nested-row wrapping.
        if (nestingDepth == 1)
        {
            GetPageBuffer().AppendText(empty.ToString());
        }
        int i = 0;
        for (int count = A_0.Cells.Count; i < count; i++)
        {
            WelriTec.TableCell a_ = A_0.Cells[i];
            this.WriteCellContent(a_);
        }
        // For nested rows, the format text is not written before the cells. Instead it is wrapped
        // in extra fragments and written after the cell content.
        if (nestingDepth != 1)
        {
            empty = WelriTec.BookmarkStart.b("", 17) + controlPrefix + WelriTec.BookmarkStart.b("", 17) + controlPrefix + WelriTec.BookmarkStart.b("", 17) + empty + controlPrefix + WelriTec.BookmarkStart.b("", 17);
        }
        GetPageBuffer().AppendText(empty.ToString());
        // If this table sits inside a cell of another table's row, the enclosing row's format is
        // emitted again after this row. Otherwise a fixed closing fragment is written.
        if (A_0.OwnerTable != null && A_0.OwnerTable.Owner != null && A_0.OwnerTable.Owner.OwnerBase is WelriTec.TableRow)
        {
            WelriTec.TableRow tableRow = A_0.OwnerTable.Owner.OwnerBase as WelriTec.TableRow;
            GetPageBuffer().AppendText(this.FormatRow(tableRow.RowFormat));
        }
        else
        {
            GetPageBuffer().AppendText(WelriTec.BookmarkStart.b("", 17) + controlPrefix + WelriTec.BookmarkStart.b("", 17));
        }
    }
    #endregion
}
