using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Writes the colspan and rowspan attributes of a table cell. A cell that starts a horizontal
    /// merge spans itself plus the Continue cells after it. Any other cell spans as many column
    /// boundaries as its width crosses, counted from its start offset in columnWidths, and GridSpan
    /// is used when that count is 1. isCellWidthSpecified is set only when a colspan is written. A
    /// rowspan is written only for a cell that starts a vertical merge.
    /// </summary>
    private void WriteCellAttributes(List<float> columnWidths, float columnWidth, TableCell cell, ref bool isCellWidthSpecified)
    {
        int width;
        if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
        {
            width = GetHorizontalSpan(cell);
        }
        else
        {
            // columnWidths holds values rounded to two decimals and FindColumnIndex matches them
            // exactly with IndexOf, so an unrounded offset above zero would not be found and would
            // throw.
            columnWidth = (float)Math.Round(columnWidth, 2);
            width = FindColumnIndex(columnWidths, columnWidth, cell.Width);
        }
        if ((width == 1) && (cell.GridSpan > 1))
        {
            width = cell.GridSpan;
        }
        if (width > 1)
        {
            xmlWriter.WriteAttributeString("colspan", width.ToString());
            isCellWidthSpecified = true;
        }
        // The offset passed on here is used by GetVerticalSpan to find, in each later row, the
        // cell that begins at the same horizontal position.
        if (cell.CellFormat.VerticalMerge == CellMerge.Start)
        {
            int rowSpan = GetVerticalSpan(cell, columnWidth);
            xmlWriter.WriteAttributeString("rowspan", rowSpan.ToString());
        }
    }

    /// <summary>
    /// Counts rows downward from the current row, starting at 1 for the cell itself. In each later
    /// row it takes the cell that starts at the same offset. It stops at the first row where no
    /// cell starts there, the cell's width differs, or the cell does not continue the vertical
    /// merge. Rows after that stop are never examined, even if they continue a merge.
    /// </summary>
    private int GetVerticalSpan(TableCell currentCell, float currenrCellWidth)
    {
        TableCell nextCell;
        int mergeCount = 1;
        TableRow currentRow = currentCell.OwnerRow;
        Table table = currentRow.OwnerTable;
        int currentCellIndex = currentCell.GetCellIndex();
        int currentRowIndex = currentRow.GetRowIndex();
        int rowIndex = currentRowIndex + 1;
        int rowCount = table.Rows.Count;
        while (rowIndex < rowCount)
        {
            nextCell = FindCellByWidth(table.Rows[rowIndex], currenrCellWidth);
            if (nextCell == null)
            {
                break;
            }
            if (currentCell.Width != nextCell.Width)
            {
                break;
            }
            if (nextCell.CellFormat.VerticalMerge != CellMerge.Continue)
            {
                break;
            }
            mergeCount++;
            rowIndex++;
        }
        return mergeCount;
    }

    /// <summary>
    /// Despite the parameter name, width is a start offset. Preceding cell widths are summed, and
    /// the cell whose rounded start equals it is returned. For widths 50, 30 and 20 with offset 80,
    /// the starts checked are 0, 50 and 80, so the third cell is returned. The check runs before
    /// each width is added, so an offset equal to the full row width, or one that falls inside a
    /// cell, yields null.
    /// </summary>
    private TableCell FindCellByWidth(TableRow tableRow, float width)
    {
        float cellStartPoint = 0;
        int cellIndex = 0;
        int cellsCount = tableRow.Cells.Count;
        while (cellIndex < cellsCount)
        {
            if ((float)Math.Round(cellStartPoint, 2) == width)
            {
                break;
            }
            cellStartPoint += tableRow.Cells[cellIndex].Width;
            cellIndex++;
        }
        if (cellIndex >= cellsCount)
        {
            return null;
        }
        return tableRow.Cells[cellIndex];
    }

    /// <summary>
    /// Collects the right-edge offset of every cell in every row as a running sum, rounded to two
    /// decimals. Duplicates are dropped and the list is sorted ascending. For rows [50, 50] and
    /// [30, 70] the edges are 50, 100, 30 and 100, giving {30, 50, 100}. Zero is never added,
    /// because only right edges are recorded.
    /// </summary>
    private List<float> GetColumnBoundaries(Table table)
    {
        float cellsWidth;
        float roundedCellWidth;
        TableRow row;
        int cellIndex, cellsCount;
        TableCell tableCell;
        List<float> widths = new List<float>();
        int rowIndex = 0;
        int rowsCount = table.Rows.Count;
        while (rowIndex < rowsCount)
        {
            row = table.Rows[rowIndex];
            cellsWidth = 0;
            cellIndex = 0;
            cellsCount = row.Cells.Count;
            while (cellIndex < cellsCount)
            {
                tableCell = row.Cells[cellIndex];
                cellsWidth += tableCell.Width;
                roundedCellWidth = (float)Math.Round(cellsWidth, 2);
                // Contains compares the rounded floats exactly, so edges that differ only past the
                // second decimal are merged into one boundary.
                if (!widths.Contains(roundedCellWidth))
                {
                    widths.Add(roundedCellWidth);
                }
                cellIndex++;
            }
            rowIndex++;
        }
        widths.Sort();
        return widths;
    }

    /// <summary>
    /// Returns how many boundaries lie between the cell's start offset and its right edge, with a
    /// 0.01 tolerance. A first cell has offset 0, which is not in the list, so columnIndex is -1
    /// and scanning begins at the first boundary. With {30, 50, 100}, offset 0 and width 50: 50-30
    /// exceeds 0.01, so the count rises to 2, and 50-50 stops the scan. The result is 2. If no
    /// boundary follows the start, the result is 1.
    /// </summary>
    private int FindColumnIndex(List<float> columnWidths, float columnWidth, float cellWidth)
    {
        int columnIndex = columnWidths.IndexOf(columnWidth);
        if ((columnIndex < 0) && (columnWidth > 0))
        {
            throw (new InvalidOperationException());
        }
        int prevColIndex = 1;
        float afterColWidthVal = columnWidth + cellWidth;
        if (columnWidths.Count > (columnIndex + prevColIndex))
        {
            while ((afterColWidthVal - columnWidths[columnIndex + prevColIndex]) > 0.01f)
            {
                prevColIndex++;
            }
        }
        return prevColIndex;
    }

    /// <summary>
    /// Counts the cell plus each directly following cell in the same row that continues a
    /// horizontal merge. The first cell that does not continue the merge ends the count.
    /// </summary>
    private int GetHorizontalSpan(TableCell currentCell)
    {
        int columnIndex = 1;
        int currentCellIndex = currentCell.GetCellIndex(); ;
        TableRow currentRow = currentCell.OwnerRow;
        int cellIndex = currentCellIndex + 1;
        int cellsCount = currentRow.Cells.Count;
        while (cellIndex < cellsCount)
        {
            if (currentRow.Cells[cellIndex].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
            columnIndex++;
            cellIndex++;
        }
        return columnIndex;
    }

    /// <summary>
    /// Adds the widths of the cell and of the Continue cells after it in its row. The sum is
    /// converted to pixels unless it is zero or the cell's width type is a percentage, in which
    /// case it is returned unchanged.
    /// </summary>
    private float GetSpannedWidth(TableCell cell)
    {
        TableRow ownerRow = cell.OwnerRow;
        int cellIndex = ownerRow.Cells.IndexOf(cell);
        float spannedWidth = cell.Width;
        int nextCellIndex = cellIndex + 1;
        while (nextCellIndex < ownerRow.Cells.Count)
        {
            if (ownerRow.Cells[nextCellIndex].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
            spannedWidth += ownerRow.Cells[nextCellIndex].Width;
            nextCellIndex++;
        }
        if ((spannedWidth > 0) && cell.WidthType != ImageKind.Percentage)
        {
            spannedWidth = UnitConverter.GetInstance().Convert(spannedWidth, MeasureUnit.Pixel);
        }
        return spannedWidth;
    }

    /// <summary>
    /// Builds one CSS string from the table's alignment, text-box positioning, cell spacing, left
    /// indent and preferred width. Each part appends its own declaration to the string. The style
    /// attribute is omitted when nothing was added. The cellspacing attribute is always written, in
    /// pixels, or as "0" when the spacing is not positive.
    /// </summary>
    private void WriteTableAttributes(Table table)
    {
        string styleAttributeValue;
        float margin;
        System.Drawing.Color color;

        styleAttributeValue = string.Empty;
        if (table.TableFormat.HorizontalAlignment == RowAlignment.Left)
        {
            // A table flagged as a text box is placed absolutely, at its vertical and horizontal
            // positions in points. A background colour is added only when its fill colour is not
            // empty.
            if (table.IsTextBox)
            {
                styleAttributeValue += "position:absolute;";
                styleAttributeValue += String.Format("top:{0}pt;left:{1}pt;", table.TableFormat.Positioning.VertPositionEx, table.TableFormat.Positioning.HorizPositionEx);
                color = table.TextBoxFormat.FillColor;
                if (!color.IsEmpty)
                {
                    styleAttributeValue += String.Format("background-color:#{0};", ColorToHex(table.TextBoxFormat.FillColor));
                }
            }
            else if (table.TableFormat.WrapTextAround && table.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Left)
            {
                styleAttributeValue += "float: left;";
            }
        }
        else if (table.TableFormat.HorizontalAlignment == RowAlignment.Right)
        {
            if (table.TableFormat.WrapTextAround)
            {
                styleAttributeValue += "float: right;";
            }
            else
            {
                styleAttributeValue += "align:right;";
            }
        }
        else if (table.TableFormat.HorizontalAlignment == RowAlignment.Center)
        {
            styleAttributeValue += "align:center;";
        }
        if (table.TableFormat.CellSpacingEx > 0)
        {
            xmlWriter.WriteAttributeString("cellspacing", XmlConvert.ToString(UnitConverter.GetInstance().Convert(table.TableFormat.CellSpacingEx, MeasureUnit.Pixel)));
        }
        else
        {
            xmlWriter.WriteAttributeString("cellspacing", "0");
        }
        // Zero or negative spacing pairs "0" cellspacing with collapsed borders, so adjacent cell
        // borders are drawn once.
        if (table.TableFormat.CellSpacingEx <= 0)
        {
            styleAttributeValue += "border-collapse:collapse;";
        }
        if ((table.IndentFromLeft != 0) && (table.TableFormat.HorizontalAlignment == RowAlignment.Left))
        {
            styleAttributeValue += "margin-left:" + Convert.ToString(table.IndentFromLeft) + "pt;";
        }
        if (table.PreferredWidth != null)
        {
            switch (table.PreferredWidth.Type)
            {
                case WidthType.Percentage:
                    margin = table.PreferredWidth.Value;
                    styleAttributeValue += "width:" + Convert.ToString(margin) + "%;";
                    break;
                case WidthType.Twip:
                    // Twips are divided by 20 to give points; 7200 twips becomes width:360pt.
                    // Preferred width types other than percentage and twip add no width.
                    margin = table.PreferredWidth.Value / 20;
                    styleAttributeValue += "width:" + Convert.ToString(margin) + "pt;";
                    break;
            }
        }
        if (styleAttributeValue != string.Empty)
        {
            xmlWriter.WriteAttributeString("style", styleAttributeValue);
        }
    }

    private void WriteRowAttributes(TableRow row)
    {
        string rowHeightValue;
        // The stored row height is replaced by its absolute value, so writing the row also changes
        // the row object.
        row.Height = Math.Abs(row.Height);
        if (row.Height > 0)
        {
            rowHeightValue = XmlConvert.ToString(UnitConverter.GetInstance().Convert(row.Height, MeasureUnit.Pixel)) + "px";
        }
        else if ((row.Cells.Count > 0) && (row.Cells[0].Paragraphs.Count > 0))
        {
            rowHeightValue = XmlConvert.ToString(UnitConverter.GetInstance().Convert(row.Cells[0].Paragraphs[0].BreakCharacterFormat.FontSize, MeasureUnit.Pixel)) + "px";
        }
        else
        {
            rowHeightValue = "px";
        }
        xmlWriter.WriteAttributeString("style", "height:" + rowHeightValue);
    }

    /// <summary>
    /// Center maps to Middle and Bottom to Bottom. Every other value, including any added later,
    /// falls back to Top.
    /// </summary>
    private VerticalAlignment ConvertVerticalAlignment(ShapeVerticalAlignment verticalAlignment)
    {
        switch (verticalAlignment)
        {
            case ShapeVerticalAlignment.Center:
                return VerticalAlignment.Middle;
            case ShapeVerticalAlignment.Bottom:
                return VerticalAlignment.Bottom;
            default:
                return VerticalAlignment.Top;
        }
    }

    /// <summary>
    /// Center and Right map directly. Any other value is treated as Left.
    /// </summary>
    private RowAlignment ConvertHorizontalAlignment(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Center:
                return RowAlignment.Center;
            case ShapeHorizontalAlignment.Right:
                return RowAlignment.Right;
            default:
                return RowAlignment.Left;
        }
    }

    /// <summary>
    /// Only the five listed line styles map to a border. Any other style produces no border.
    /// </summary>
    private BorderStyle ConvertBorderStyle(TextBoxLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            case TextBoxLineStyle.Simple:
                return BorderStyle.Single;
            case TextBoxLineStyle.Double:
                return BorderStyle.Double;
            case TextBoxLineStyle.ThickThin:
                return BorderStyle.ThickThinMediumGap;
            case TextBoxLineStyle.Triple:
                return BorderStyle.Triple;
            case TextBoxLineStyle.ThinThick:
                return BorderStyle.ThinThickMediumGap;
            default:
                return BorderStyle.None;
        }
    }

    /// <summary>
    /// Creates the "&lt;basePath&gt;&lt;fileBaseName&gt;_images" folder at most once per writer,
    /// tracked by directoryCreated. It is skipped when images are named by counter only.
    /// </summary>
    private void EnsureOutputDirectory()
    {
        if (directoryCreated)
        {
            return;
        }
        if (useCounterNames)
        {
            return;
        }
        Directory.CreateDirectory(basePath + fileBaseName + "_images");
        directoryCreated = true;
    }

    /// <summary>
    /// The counter is incremented before the name is built, so the first image is number 1. Counter
    /// naming gives "image1". Otherwise the name is a relative path inside the images folder, such
    /// as "doc_images/doc_image1" for base name "doc". No file extension is added here.
    /// </summary>
    private string NextImageName()
    {
        string imageFileName;
        imageCounter++;
        if (useCounterNames)
        {
            imageFileName = "image" + imageCounter.ToString();
        }
        else
        {
            imageFileName = fileBaseName + "_images/" + fileBaseName + "_image" + imageCounter.ToString();
        }
        return imageFileName;
    }
}
