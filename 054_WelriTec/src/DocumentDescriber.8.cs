/*
 * Serializes a table row's format, its cells' formats and a border set into text, each setting
 * written as the shared controlPrefix followed by a keyword from ClipboardData.b and, for
 * measures, a number. WriteRowFormat drives the work: it writes row-level settings, picks the
 * borders to use, then calls WriteCellFormat once per formatted cell, each on its own line. The
 * row and cell methods share the RowIndex field as a running horizontal position: the row seeds
 * it, every cell adds its width and writes the sum, and the row resets it to zero when done. Point
 * measures become twentieths of a point by multiplying by 20 and rounding.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// Builds the whole description of one row, its cells included, and returns it ending with a
    /// newline.
    /// </summary>
    private string WriteRowFormat(RowFormat rowFormat)
    {
        string result;
        using (TextBuffer buffer = new TextBuffer())
        {
            TableRow ownerRow = rowFormat.OwnerRow;
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            // Marks the row only when it is the same object as its table's LastRow; a row without
            // a table gets no mark.
            if (ownerRow != null && ownerRow.OwnerTable != null && ownerRow == ownerRow.OwnerTable.LastRow)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            }
            if (ownerRow != null && ownerRow.IsHeader)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            }
            if (rowFormat.LeftIndent != 0f)
            {
                // The indent in points is multiplied by 20, rounded, then reduced by 108 before it
                // is written, so an indent of 9 points gives 180 - 108 = 72.
                int leftIndent = (int)Math.Round((double)(rowFormat.LeftIndent * 20f));
                int offset = leftIndent - 108;
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + offset.ToString());
            }
            // A value of -1 means no cell spacing is set; otherwise the same spacing is written
            // under four keywords, followed by four more keywords with no value.
            if (rowFormat.CellSpacing != -1f)
            {
                int cellSpacing = (int)Math.Round((double)(rowFormat.CellSpacing * 20f));
                string spacing = cellSpacing.ToString();
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + spacing);
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + spacing);
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + spacing);
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + spacing);
                buffer.AppendText(string.Concat(new string[]
                {
                    this.controlPrefix,
                    ClipboardData.b("", 19),
                    this.controlPrefix,
                    ClipboardData.b("", 19),
                    this.controlPrefix,
                    ClipboardData.b("", 19),
                    this.controlPrefix,
                    ClipboardData.b("", 19)
                }));
            }
            else if (rowFormat.LeftIndent > 0f)
            {
                // Reached only when spacing is unset; a positive indent then adds one extra
                // keyword.
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            }
            if (rowFormat.Height != 0f)
            {
                // The value written comes from ownerRow.Height in twentieths of a point, so 15
                // points gives 300.
                int height = (int)Math.Round((double)(ownerRow.Height * 20f));
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + height.ToString());
            }
            // Width settings are written only when the row is not auto-resized and belongs to a
            // table.
            if (!rowFormat.IsAutoResized && ownerRow != null && ownerRow.OwnerTable != null)
            {
                if (ownerRow.OwnerTable.TableGrid.Count > 0 && ownerRow.OwnerTable.DocxTableFormat.HasFormat)
                {
                    // With a non-empty grid and a DocxTableFormat that has formatting, the last
                    // grid entry is cast to int and written, followed by a fixed keyword.
                    int lastColumn = (int)ownerRow.OwnerTable.TableGrid[ownerRow.OwnerTable.TableGrid.Count - 1];
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + lastColumn.ToString());
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                }
                else
                {
                    // Otherwise the table's preferred width type chooses the keywords; None and
                    // Auto write two value-less keywords, and a type not listed writes nothing.
                    switch (ownerRow.OwnerTable.PreferredWidth.Type)
                    {
                        case WidthType.None:
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                            break;
                        case WidthType.Auto:
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                            break;
                        case WidthType.Percentage:
                            // The percentage is scaled by 50, so a value of 100 is written as
                            // 5000.
                            int percent = ownerRow.OwnerTable.PreferredWidth.Value * 50;
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + percent.ToString());
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                            break;
                        case WidthType.Twip:
                            // Twip widths are written unchanged.
                            short twips = ownerRow.OwnerTable.PreferredWidth.Value;
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19) + twips.ToString());
                            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
                            break;
                    }
                }
            }
            if (ownerRow != null)
            {
                buffer.AppendText(this.BuildCharacterStyle(ownerRow.CharacterFormat));
            }
            // Exactly one alignment keyword is written: one for Right, one for Center, and a third
            // for every other value.
            if (rowFormat.HorizontalAlignment == RowAlignment.Right)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            }
            else if (rowFormat.HorizontalAlignment == RowAlignment.Center)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            }
            else
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 19));
            }
            Borders borders;
            // A row whose borders are unset (no border and default) falls back to the table's
            // borders, unless the table has none either; WriteCellFormat repeats this choice per
            // cell.
            if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !ownerRow.OwnerTable.TableFormat.Borders.NoBorder)
            {
                borders = ownerRow.OwnerTable.TableFormat.Borders;
            }
            else
            {
                borders = rowFormat.Borders;
            }
            buffer.AppendText(this.WriteBorders(borders));
            if (!rowFormat.Paddings.IsDefault)
            {
                // The true argument marks these as row paddings; cell paddings pass false.
                buffer.AppendText(this.BuildPaddings(rowFormat.Paddings, true));
            }
            // Seeds RowIndex: the section's right margin when there is no left indent, otherwise
            // the indent, both in twentieths of a point. With no indent and a 72-point margin it
            // starts at 1440.
            Section section = this.FindOwningSection(ownerRow);
            if (section != null && rowFormat.LeftIndent == 0f)
            {
                this.RowIndex = (int)Math.Round((double)(section.PageSetup.Margins.Right * 20f));
            }
            else
            {
                this.RowIndex = (int)Math.Round((double)(rowFormat.LeftIndent * 20f));
            }
            if (ownerRow != null)
            {
                int count = ownerRow.Cells.Count;
                for (int i = 0; i < count; i++)
                {
                    TableCell cell = ownerRow.Cells[i];
                    // Cells that are null or lack a CellFormat are skipped and add nothing to
                    // RowIndex.
                    if (cell != null && cell.CellFormat != null)
                    {
                        buffer.AppendText(Environment.NewLine);
                        buffer.AppendText(this.WriteCellFormat(cell.CellFormat));
                    }
                }
            }
            // Reset so a later caller does not start from this row's accumulated position.
            this.RowIndex = 0;
            buffer.AppendText(Environment.NewLine);
            result = buffer.ToString();
        }
        return result;
    }

    /// <summary>
    /// Describes one cell and advances RowIndex by its width, so it relies on WriteRowFormat having
    /// seeded that field first. The cell is reached by casting cellFormat.OwnerBase to TableCell,
    /// so the format must belong to a cell in a row.
    /// </summary>
    private string WriteCellFormat(CellFormat cellFormat)
    {
        string result;
        using (TextBuffer buffer = new TextBuffer())
        {
            TableCell tableCell = cellFormat.OwnerBase as TableCell;
            TableRow ownerRow = tableCell.OwnerRow;
            RowFormat rowFormat = ownerRow.RowFormat;
            // Merge states other than Start and Continue add no merge keyword.
            if (tableCell.CellFormat.HorizontalMerge == CellMerge.Start)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
            }
            else if (tableCell.CellFormat.HorizontalMerge == CellMerge.Continue)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
            }
            // Vertical alignment is written in every branch; the merge branches write their
            // keyword before it.
            if (tableCell.CellFormat.VerticalMerge == CellMerge.Start)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                buffer.AppendText(this.BuildVerticalAlignment(tableCell.CellFormat.VerticalAlignment));
            }
            else if (tableCell.CellFormat.VerticalMerge == CellMerge.Continue)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                buffer.AppendText(this.BuildVerticalAlignment(cellFormat.VerticalAlignment));
            }
            else
            {
                buffer.AppendText(this.BuildVerticalAlignment(cellFormat.VerticalAlignment));
            }
            Borders rowBorders;
            if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !ownerRow.OwnerTable.TableFormat.Borders.NoBorder)
            {
                rowBorders = ownerRow.OwnerTable.TableFormat.Borders;
            }
            else
            {
                rowBorders = rowFormat.Borders;
            }
            // A cell without borders of its own is drawn with the row's choice; otherwise its own
            // borders go first and the row's are passed as the second argument.
            if (cellFormat.Borders.NoBorder)
            {
                buffer.AppendText(this.BuildCellBorders(tableCell, rowBorders, null));
            }
            else
            {
                buffer.AppendText(this.BuildCellBorders(tableCell, cellFormat.Borders, rowBorders));
            }
            // Background colour is written only when set; the keyword to place before the colour
            // is passed to ResolveColorIndex.
            if (!cellFormat.BackColor.IsEmpty)
            {
                buffer.AppendText(this.ResolveColorIndex(cellFormat.BackColor, this.controlPrefix + ClipboardData.b("", 8)));
            }
            // Each branch adds the cell's width to RowIndex and writes the new total, the cell's
            // right edge from the row start. Example: RowIndex 1440 and a 100-point cell add 2000
            // and write 3440.
            switch (tableCell.WidthType)
            {
                case FtsWidth.Percentage:
                {
                    // Percentage widths use Scaling times 50, so 25 becomes 1250, and that number
                    // is added to RowIndex just like a point width.
                    int width = (int)Math.Round((double)(tableCell.Scaling * 50f));
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    buffer.AppendInt(width);
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    this.RowIndex += width;
                    buffer.AppendInt(this.RowIndex);
                    break;
                }
                case FtsWidth.Point:
                {
                    int width = (int)Math.Round((double)(tableCell.Width * 20f));
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    buffer.AppendInt(width);
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    this.RowIndex += width;
                    buffer.AppendInt(this.RowIndex);
                    break;
                }
                default:
                    // Other width types write no width value, but Width in points still moves
                    // RowIndex.
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
                    this.RowIndex += (int)Math.Round((double)(tableCell.Width * 20f));
                    buffer.AppendInt(this.RowIndex);
                    break;
            }
            if (cellFormat.FitText)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
            }
            // A keyword is written only when wrapping is turned off.
            if (!cellFormat.TextWrap)
            {
                buffer.AppendText(this.controlPrefix + ClipboardData.b("", 8));
            }
            if (!cellFormat.Paddings.IsDefault)
            {
                buffer.AppendText(this.BuildPaddings(cellFormat.Paddings, false));
            }
            result = buffer.ToString();
        }
        return result;
    }

    /// <summary>
    /// Writes the six borders in the fixed order top, bottom, left, right, horizontal, vertical,
    /// each after its own keyword and each converted with the same true argument.
    /// </summary>
    private string WriteBorders(Borders borders)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 13));
            buffer.AppendText(this.BorderToRtf(borders.Top, true));
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 13));
            buffer.AppendText(this.BorderToRtf(borders.Bottom, true));
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 13));
            buffer.AppendText(this.BorderToRtf(borders.Left, true));
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 13));
            buffer.AppendText(this.BorderToRtf(borders.Right, true));
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 13));
            buffer.AppendText(this.BorderToRtf(borders.Horizontal, true));
            buffer.AppendText(this.controlPrefix + ClipboardData.b("", 13));
            buffer.AppendText(this.BorderToRtf(borders.Vertical, true));
            return buffer.ToString();
        }
    }
}
