/*
 * Writes a table cell's properties as XML through the shared writer and namespaceMap.
 * WriteCellFormat is the entry point and calls the helpers in a fixed order: style, preferred
 * width, grid span, merge, borders, shading, then the tracked original format, stored extra XML,
 * wrap, paddings, text direction, fit text and vertical alignment. The isWritingTrackedFormat
 * field is shared state: WriteCellFormat sets it around a recursive call for the original format,
 * and WritePreferredWidth reads it to choose which width to write. CalculateCellSpan works out a
 * span from the table grid when no span is stored, and records it on the cell so that later cells
 * in the row can use it.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes one cell's properties. Each writer.vcr call here is matched by a later parameterless
    /// writer.vcq, so the order of the steps below decides how the output nests.
    /// </summary>
    private void WriteCellFormat(CellFormat format)
    {
        int index = 0;
        XmlReader reader = null;

        // The cast requires the format to be owned by a TableCell; any other owner throws
        // InvalidCastException.
        TableCell cell = (TableCell)format.OwnerBase;
        RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
        RowFormat rowFormat = cell.OwnerRow.RowFormat;

        writer.vcr("tc", namespaceMap["tc"]);
        ApplyCellStyle(cell);
        WritePreferredWidth(cell);
        WriteGridSpan(cell);
        WriteMerge(format);
        writer.vcr("tc", namespaceMap["tc"]);
        WriteBorders(format.Borders, 8);
        writer.vcq();
        WriteCellRowFormat(cell, tableFormat, rowFormat);

        // The flag keeps the recursion one level deep: the nested call for the original format
        // sees it set and skips this block.
        if (cell.CellFormat.FormatRevision != null && !isWritingTrackedFormat)
        {
            isWritingTrackedFormat = true;
            WriteEmptyRevision("tc");
            // While the flag is set, WritePreferredWidth reads the width from the original format
            // instead of cell.Width.
            WriteCellFormat(cell.CellFormat.FormatRevision.GetOriginalFormat() as CellFormat);
            writer.vcq();
            isWritingTrackedFormat = false;
        }

        WriteXmlProps(format);

        if (format.XmlProps2010.Count > 0)
        {
            for (index = 0; index < format.XmlProps2010.Count; index++)
            {
                // Each stored fragment is opened, and any whose reader's LocalName is "tc" is
                // skipped; all others are copied through WriteStreamContent.
                reader = OpenReader(format.XmlProps2010[index]);
                if (reader.LocalName != "tc")
                {
                    WriteStreamContent(format.XmlProps2010[index]);
                }
            }
        }

        if (!format.TextWrap)
        {
            writer.vcr("tc", namespaceMap["tc"]);
            writer.vcp("listeningTest", "rsid", namespaceMap["rsid"], null);
            writer.vcq();
        }

        // Paddings are written only when the cell does not share the table's paddings.
        if (!format.SamePaddingsAsTable)
        {
            writer.vcr("tcMar", namespaceMap["tc"]);
            WritePaddings(format.Paddings);
            writer.vcq();
        }

        WriteTextDirection(format);

        if (format.FitText)
        {
            writer.vcr("tc", namespaceMap["tc"]);
            writer.vcp("listeningTestTables", "rsid", namespaceMap["rsid"], null);
            writer.vcq();
        }

        WriteVerticalAlignment(format.VerticalAlignment);
        writer.vcq();
    }

    /// <summary>
    /// Writes the vertical alignment of a cell.
    /// </summary>
    /// <param name="alignment">Vertical alignment of the cell.</param>
    private void WriteVerticalAlignment(VerticalAlignment alignment)
    {
        // Top writes nothing at all, so the Top case in the switch below is never reached.
        if (alignment == VerticalAlignment.Top)
        {
            return;
        }

        writer.vcr("vAlign", namespaceMap["val"]);
        VerticalAlignment value = alignment;

        switch (value)
        {
            case VerticalAlignment.Top:
                writer.vcp("vAlign", "val", namespaceMap["val"], "top");
                break;
            case VerticalAlignment.Middle:
                writer.vcp("vAlign", "val", namespaceMap["val"], "center");
                break;
            case VerticalAlignment.Bottom:
                writer.vcp("vAlign", "val", namespaceMap["val"], "bottom");
                break;
        }

        writer.vcq();
    }

    /// <summary>
    /// Writes the text direction of a cell.
    /// </summary>
    /// <param name="format">Cell format.</param>
    private void WriteTextDirection(CellFormat format)
    {
        // TopToBottom writes nothing. RightToLeft and TopToBottomRotated both write "tbRl".
        if (format.TextDirection != TextDirection.TopToBottom)
        {
            writer.vcr("textDirection", namespaceMap["val"]);
            TextDirection direction = format.TextDirection;
            switch (direction)
            {
                case TextDirection.RightToLeftRotated:
                    {
                        writer.vcp("textDirection", "val", namespaceMap["val"], "btLr");
                        break;
                    }
                case TextDirection.TopToBottomRotated:
                    {
                        writer.vcp("textDirection", "val", namespaceMap["val"], "tbRl");
                        break;
                    }
                case TextDirection.RightToLeft:
                    {
                        writer.vcp("textDirection", "val", namespaceMap["val"], "tbRl");
                        break;
                    }
                case TextDirection.LeftToRight:
                    writer.vcp("textDirection", "val", namespaceMap["val"], "lrTb");
                    break;
                case TextDirection.TopToBottom:
                case TextDirection.LeftToRightRotated:
                    writer.vcp("textDirection", "val", namespaceMap["val"], "tbRlV");
                    break;
            }

            writer.vcq();
        }
    }

    /// <summary>
    /// Writes the shading of a cell.
    /// </summary>
    /// <param name="cell">Table cell.</param>
    private void WriteCellRowFormat(TableCell cell, RowFormat tableFormat, RowFormat rowFormat)
    {
        CellFormat format = cell.CellFormat;

        if (format.HasValue(3) || format.HasValue(4) || format.HasValue(5))
        {
            writer.vcr("shd", namespaceMap["val"]);

            // Key 3 is checked together with BackColor: an empty colour with the key present
            // writes the literal "val", and a set colour is written as hex.
            if (format.BackColor == Color.Empty && format.HasKey(3))
            {
                writer.vcq("shd", namespaceMap["val"], "val");
            }
            else if (format.BackColor != Color.Empty)
            {
                writer.vcq("shd", namespaceMap["val"], ColorToHex(format.BackColor));
            }

            // Key 4 goes with ForeColor in the same way. If the colour is empty and the key is
            // absent, nothing is written for it.
            if (cell.ForeColor == Color.Empty && cell.CellFormat.HasKey(4))
            {
                writer.vcq("cnfStyle", namespaceMap["val"], "val");
            }
            else if (cell.ForeColor != Color.Empty)
            {
                writer.vcq("color", namespaceMap["val"], ColorToHex(cell.ForeColor));
            }

            string texture = GetTextureName(cell.TextureStyle);
            writer.vcp("shd", "val", namespaceMap["val"], texture);
            writer.vcq();
        }
    }

    /// <summary>
    /// Writes horizontal and vertical merge only for values other than None, and writes "0" for
    /// both Start and Continue.
    /// </summary>
    private void WriteMerge(CellFormat format)
    {
        CellMerge horizontalMerge = CellMerge.Continue;
        CellMerge verticalMerge = CellMerge.Continue;

        if (format.HorizontalMerge != CellMerge.None)
        {
            writer.vcr("gridSpan", namespaceMap["val"]);
            horizontalMerge = format.HorizontalMerge;

            switch (horizontalMerge)
            {
                case CellMerge.Start:
                    writer.vcp("gridSpan", "val", namespaceMap["val"], "0");
                    break;
                case CellMerge.Continue:
                    writer.vcp("gridSpan", "val", namespaceMap["val"], "0");
                    break;
            }

            writer.vcq();
        }

        if (format.VerticalMerge != CellMerge.None)
        {
            writer.vcr("vMerge", namespaceMap["val"]);
            verticalMerge = format.VerticalMerge;

            switch (verticalMerge)
            {
                case CellMerge.Start:
                    writer.vcp("vMerge", "val", namespaceMap["val"], "0");
                    break;
                case CellMerge.Continue:
                    writer.vcp("vMerge", "val", namespaceMap["val"], "0");
                    break;
            }

            writer.vcq();
        }
    }

    /// <summary>
    /// Writes borders only when they differ from the default.
    /// </summary>
    private void WriteBorders(CellFormat format)
    {
        if (!format.Borders.IsDefault)
        {
            writer.vcr("tcBdr", namespaceMap["tc"]);
            WriteBorders(format.Borders, 8);
            writer.vcq();
        }
    }

    /// <summary>
    /// Writes the number of grid columns spanned by a cell.
    /// </summary>
    /// <param name="cell">Table cell.</param>
    private void WriteGridSpan(TableCell cell)
    {
        // Negative GridBefore values are clamped to 0 before they are used as grid offsets.
        int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
        if (gridBefore < 0)
        {
            gridBefore = 0;
        }

        // An explicit GridSpan above 1 wins, and the method returns without calculating a span.
        if (cell.GridSpan > 1)
        {
            writer.vcr("gridSpan", namespaceMap["val"]);
            writer.vcp("gridSpan", "val", namespaceMap["val"], cell.GridSpan.ToString());
            writer.vcq();
            return;
        }

        // A span is calculated only when the owner table's DocxTableFormat has no format, and it
        // is written only when it comes out above 1.
        if (cell != null
            && cell.OwnerRow != null
            && cell.OwnerRow.OwnerTable != null
            && !cell.OwnerRow.OwnerTable.DocxTableFormat.HasFormat)
        {
            int span = CalculateCellSpan(cell, gridBefore);
            if (span > 1)
            {
                writer.vcr("gridSpan", namespaceMap["val"]);
                writer.vcp("gridSpan", "val", namespaceMap["val"], span.ToString());
                writer.vcq();
            }
        }
    }

    /// <summary>
    /// Finds how many grid columns a cell covers by comparing its width with the distances between
    /// table grid entries, read as column boundaries.
    /// </summary>
    private int CalculateCellSpan(TableCell cell, int gridBefore)
    {
        if (cell == null)
        {
            return 1;
        }
        int cellIndex = cell.GetCellIndex();
        Table ownerTable = cell.OwnerRow.OwnerTable;
        float tableWidth = ownerTable.GetTableWidth(ownerTable);
        // fullWidth scales the table width by 20 so it can be compared with cellWidth; for
        // example, a table width of 300 gives 6000.
        float fullWidth = tableWidth * 20f;
        float cellWidth = ownerTable.GetCellWidth(cell, tableWidth, false);
        // Cells that continue a vertical merge take their width from the overload that is given
        // the row.
        if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
        {
            cellWidth = ownerTable.GetCellWidth(cell.OwnerRow, cell, tableWidth);
        }
        // A full-width cell spans every column after the leading ones. For example, 5 grid entries
        // with gridBefore 1 give 5 - 1 - 1 = 3.
        if (cellWidth == fullWidth)
        {
            return ownerTable.TableGrid.Count - 1 - gridBefore;
        }

        // gridIndex is the boundary after the cell's first column: gridBefore + 1 plus the spans
        // of all earlier cells. For example, gridBefore 0 with earlier spans of 1 and 2 gives 4.
        // This relies on the earlier siblings' CalculatedGridSpan values already being set.
        int gridIndex = gridBefore + 1;
        TableCell previous = cell.PreviousSibling as TableCell;
        while (previous != null)
        {
            gridIndex += previous.CalculatedGridSpan;
            previous = previous.PreviousSibling as TableCell;
        }

        float width = cellWidth;
        // If the cell starts beyond the last boundary, the span is 1 and CalculatedGridSpan is
        // left unchanged.
        if (gridIndex >= ownerTable.TableGrid.Count)
        {
            return 1;
        }

        float end = ownerTable.TableGrid[gridIndex];
        float start;
        // The first cell measures from the boundary at gridBefore, and the others measure from the
        // boundary just before gridIndex.
        if (cellIndex <= 0)
        {
            start = ownerTable.TableGrid[gridBefore];
        }
        else
        {
            start = ownerTable.TableGrid[gridIndex - 1];
        }

        // When the comparison of the width with one column's extent gives at most 10, the cell
        // spans a single column.
        if (FloatComparer.aayf((double)width, (double)(end - start)) <= 10f)
        {
            cell.CalculatedGridSpan = 1;
            return 1;
        }

        int next = gridIndex + 1;
        int gridSpan = 1;
        int count = ownerTable.TableGrid.Count;
        // Each pass moves end to the next boundary and adds one column, while start and width stay
        // fixed. With 4 entries and gridIndex 1, next runs through 2 and 3, so the span is at most
        // 3.
        while (FloatComparer.aayf((double)width, (double)(end - start)) > 0 && next != count)
        {
            end = ownerTable.TableGrid[next];
            gridSpan++;
            next++;
        }

        // The result is stored so that later cells in the row can offset their gridIndex by it.
        cell.CalculatedGridSpan = gridSpan;
        return gridSpan;
    }

    /// <summary>
    /// Exports the value of the TableCell's Width property.
    /// </summary>
    /// <param name="cell">TableCell object.</param>
    private void WritePreferredWidth(TableCell cell)
    {
        int width;

        // Auto and Percentage write their element and return; Point goes on to the width below;
        // any other width type writes nothing.
        switch (cell.WidthType)
        {
            case FtsWidth.Auto:
                writer.vcr("tcW", namespaceMap["tcW"]);
                writer.vcq("tcW", namespaceMap["val"], "0");
                writer.vcq("tcW", namespaceMap["type"], "auto");
                writer.vcq();
                return;

            // The percentage value is Scaling multiplied by 50, so a Scaling of 40 gives 2000
            // before rounding.
            case FtsWidth.Percentage:
                writer.vcr("tcW", namespaceMap["tcW"]);
                writer.vcq("tcW", namespaceMap["type"], "nil");
                writer.vcq("tcW", namespaceMap["w"], ToRoundedString(cell.Scaling * 50f));
                writer.vcq();
                return;

            case FtsWidth.Point:
                writer.vcr("tcW", namespaceMap["tcW"]);
                writer.vcq("tcW", namespaceMap["type"], "dxa");
                break;

            default:
                return;
        }

        // The flag is only set while this cell's FormatRevision is non-null, so there is an
        // original format whose width can be read here.
        if (isWritingTrackedFormat)
        {
            width = (int)Math.Round((double)((cell.CellFormat.FormatRevision.GetOriginalFormat() as CellFormat).CellWidth * 20f));
        }
        else
        {
            // Point widths are multiplied by 20 and rounded, so 72.4 gives 1448.
            width = (int)Math.Round((double)(cell.Width * 20f));
        }
        writer.vcq("tcW", namespaceMap["w"], width.ToString());
        writer.vcq();
    }
}
