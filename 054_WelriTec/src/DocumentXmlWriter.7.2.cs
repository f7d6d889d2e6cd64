internal partial class DocumentXmlWriter {
    /// <summary>
    /// Picks the column span in one of two ways. A cell that starts a horizontal merge counts the
    /// Continue cells after it. Any other cell maps its left edge and width onto the table-wide
    /// grid of boundaries from GetColumnWidths. The caller's spanned flag is only ever set to true
    /// here, never back to false. A row span is written only for cells that start a vertical merge.
    /// </summary>
    private void WriteCellAttributes(System.Collections.Generic.List<float> columns, float position, WelriTec.TableCell cell, ref bool spanned) {
        int colSpan = 1, rowSpan = 1;
        if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start) {
            colSpan = GetColumnSpan(cell);
        } else {
            // Rounds to two decimals, the same rounding GetColumnWidths uses, so the exact float
            // lookup in CountGridColumns can find this position among the grid boundaries.
            position = (float)System.Math.Round((double)position, 2);
            colSpan = CountGridColumns(columns, position, cell.Width);
        }
        // The cell's own GridSpan is used only when the merge or grid calculation gives 1, so a
        // wider computed span always wins.
        if (colSpan == 1 && cell.GridSpan > 1) {
            colSpan = cell.GridSpan;
        }
        if (colSpan > 1) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 12), colSpan.ToString());
            spanned = true;
        }
        if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start) {
            rowSpan = GetRowSpan(cell, position);
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 12), rowSpan.ToString());
        }
    }
    /// <summary>
    /// Walks down from the row below this cell. In each row it looks for the cell that starts at
    /// the same position, and counts it while that cell exists, has the same width and is marked
    /// Continue. The first mismatch ends the walk, so the result is at least 1. Example: a Start
    /// cell in row 2, matching Continue cells in rows 3 and 4, and a plain cell in row 5 gives 3.
    /// </summary>
    private int GetRowSpan(WelriTec.TableCell cell, float position) {
        WelriTec.TableCell below = default;
        int span = 1;
        WelriTec.TableRow row = cell.OwnerRow;
        WelriTec.Table table = row.OwnerTable;
        int rowIndex = row.GetRowIndex();
        int index = rowIndex + 1;
        int count = table.Rows.Count;
        while (index < count) {
            below = FindCellByWidth(table.Rows[index], position);
            if (below == null) {
                break;
            }
            if (cell.Width != below.Width) {
                break;
            }
            if (below.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue) {
                break;
            }
            span++;
            index++;
        }
        return span;
    }
    /// <summary>
    /// Returns the cell whose left edge equals position, not one matched by width. The offset is
    /// compared before the current cell's width is added. Example: widths 100 and 50 give left
    /// edges 0 and 100. It returns null when no edge matches exactly, including when position
    /// equals the row's total width.
    /// </summary>
    private WelriTec.TableCell FindCellByWidth(WelriTec.TableRow row, float position) {
        float offset = 0;
        int i = 0, cellCount = row.Cells.Count;
        while (i < cellCount) {
            if ((float)System.Math.Round((double)(offset), 2) == position) {
                return row.Cells[i];
            }
            offset += row.Cells[i].Width;
            i++;
        }
        return null;
    }
    /// <summary>
    /// Builds the shared column grid: the distinct right-edge offsets of every cell in every row,
    /// rounded to two decimals and sorted ascending. Example: rows with widths 50,50 and 30,70 give
    /// edges {50,100} and {30,100}, so the grid is [30,50,100]. The left edge 0 appears only if a
    /// running offset rounds to 0.
    /// </summary>
    private System.Collections.Generic.List<float> GetColumnWidths(WelriTec.Table table) {
        WelriTec.TableRow row = default;
        float offset = default;
        int i = default, cellCount = default;
        float rounded = default;
        System.Collections.Generic.List<float> widths = new System.Collections.Generic.List<float>();
        int rowIndex, count = table.Rows.Count;
        WelriTec.TableCell cell;
        for (rowIndex = 0; rowIndex < count; rowIndex++) {
            row = table.Rows[rowIndex];
            offset = 0;
            i = 0;
            cellCount = row.Cells.Count;
            while (i < cellCount) {
                cell = row.Cells[i];
                offset += cell.Width;
                rounded = (float)System.Math.Round((double)offset, 2);
                if (!widths.Contains(rounded)) {
                    widths.Add(rounded);
                }
                i++;
            }
        }
        widths.Sort();
        return widths;
    }
    /// <summary>
    /// Counts the grid boundaries that lie more than 0.01 before the cell's right edge, starting
    /// just after its left edge. The tolerance absorbs the unrounded end value. A nonzero position
    /// that is not a boundary throws. Position 0 gives index -1, so counting starts at the first
    /// boundary. Example with [30,50,100], position 0 and width 100: 30 and 50 each add one, 100
    /// stops the loop, result 3. With position 30 and width 20, the result is 1.
    /// </summary>
    private int CountGridColumns(System.Collections.Generic.List<float> columns, float position, float width) {
        int index = columns.IndexOf(position);
        if (index < 0 && position > 0f) {
            throw new System.InvalidOperationException();
        }
        int count = 1;
        float end = position + width;
        if (columns.Count > index + count) {
            while (end - columns[index + count] > 0.01f) {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Counts this cell plus the cells right after it that are marked Continue, stopping at the
    /// first cell that is not. The result is always at least 1.
    /// </summary>
    private int GetColumnSpan(WelriTec.TableCell cell) {
        int span = 1, cellIndex = cell.GetIndexInRow();
        WelriTec.TableRow row = cell.OwnerRow;
        int i = cellIndex + 1, cellCount = row.Cells.Count;
        while (i < cellCount) {
            if ((row.Cells[i]).CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue) {
                break;
            }
            span++;
            i++;
        }
        return span;
    }
    /// <summary>
    /// Adds the widths of the following Continue cells to this cell's width. The total is converted
    /// to points unless it is not positive or the cell's width type is percentage, in which case
    /// the raw sum is returned.
    /// </summary>
    private float GetMergedCellWidth(WelriTec.TableCell cell) {
        WelriTec.TableRow row = cell.OwnerRow;
        int cellIndex = row.Cells.IndexOf(cell);
        float width = cell.Width;
        int i = cellIndex + 1;
        while (i < row.Cells.Count && row.Cells[i].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue) {
            width += row.Cells[i].Width;
            i++;
        }
        if (width > 0f && cell.WidthType != WidthType2.Percentage) {
            width = UnitConverter.GetInstance().ConvertUnits(width, MeasureUnit2.Point);
        }
        return width;
    }
    /// <summary>
    /// Gathers alignment, text-box position and fill, spacing, indent and preferred width into one
    /// style string. That string is written only if something was added. The cell-spacing attribute
    /// is always written: in points when spacing is positive, otherwise as a fixed value.
    /// </summary>
    private void WriteTableAttributes(WelriTec.Table table) {
        System.Drawing.Color fillColor = default;
        string style = string.Empty;
        float width;
        WelriTec.Documents.RowAlignment alignment = table.TableFormat.HorizontalAlignment;
        if (alignment == WelriTec.Documents.RowAlignment.Left) {
            if (table.IsTextBox) {
                style += WelriTec.BookmarkStart.b("", 10);
                // The vertical position is passed first and the horizontal position second,
                // matching the order of the placeholders in the format string.
                style += string.Format(WelriTec.BookmarkStart.b("", 10), (object)table.TableFormat.Positioning.VertPositionEx, (object)table.TableFormat.Positioning.HorizPositionEx);
                fillColor = table.TextBoxFormat.FillColor;
                if (!fillColor.IsEmpty) {
                    style += string.Format(WelriTec.BookmarkStart.b("", 10), (object)ColorToHex(table.TextBoxFormat.FillColor));
                }
            } else if (table.TableFormat.WrapTextAround && table.TableFormat.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Left) {
                style += WelriTec.BookmarkStart.b("", 10);
            }
        } else if (alignment == WelriTec.Documents.RowAlignment.Right) {
            if (table.TableFormat.WrapTextAround) {
                style += WelriTec.BookmarkStart.b("", 10);
            } else {
                style += WelriTec.BookmarkStart.b("", 10);
            }
        } else if (alignment == WelriTec.Documents.RowAlignment.Center) {
            style += WelriTec.BookmarkStart.b("", 10);
        }
        if (table.TableFormat.CellSpacingEx > 0f) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), System.Xml.XmlConvert.ToString(UnitConverter.GetInstance().ConvertUnits(table.TableFormat.CellSpacingEx, MeasureUnit2.Point)));
        } else {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
        }
        // Spacing of zero or less adds a style part, alongside the fixed attribute value written
        // on the else branch above.
        if (table.TableFormat.CellSpacingEx <= 0f) {
            style += WelriTec.BookmarkStart.b("", 10);
        }
        // The indent is added only for left-aligned tables. It is formatted with Convert.ToString,
        // which uses the current culture, unlike the XmlConvert values written elsewhere here.
        if (table.IndentFromLeft != 0f && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left) {
            style = string.Concat(style, WelriTec.BookmarkStart.b("", 10), System.Convert.ToString(table.IndentFromLeft), WelriTec.BookmarkStart.b("", 10));
        }
        if (table.PreferredWidth != null) {
            WelriTec.WidthType widthType = table.PreferredWidth.Type;
            switch (widthType) {
            case WelriTec.WidthType.Percentage:
                width = table.PreferredWidth.Value;
                style = string.Concat(style, WelriTec.BookmarkStart.b("", 10), System.Convert.ToString(width), WelriTec.BookmarkStart.b("", 10));
                break;
            case WelriTec.WidthType.Twip:
                // Twips are divided by 20 to give points, so 7200 twips becomes 360. Width types
                // other than percentage and twip add nothing to the style.
                width = table.PreferredWidth.Value / 20f;
                style = string.Concat(style, WelriTec.BookmarkStart.b("", 10), System.Convert.ToString(width), WelriTec.BookmarkStart.b("", 10));
                break;
            }
        }
        if (style != string.Empty) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), style);
        }
    }
    /// <summary>
    /// Overwrites row.Height on the model with its absolute value before writing. A zero height
    /// falls back to the font size of the first paragraph's break character in the first cell. With
    /// no cells or paragraphs, a fixed value is written.
    /// </summary>
    private void WriteRowAttributes(WelriTec.TableRow row) {
        string height = null;
        row.Height = System.Math.Abs(row.Height);
        if (row.Height > 0f) {
            height = System.Xml.XmlConvert.ToString(UnitConverter.GetInstance().ConvertUnits(row.Height, MeasureUnit2.Point)) + WelriTec.BookmarkStart.b("", 10);
        } else if (row.Cells.Count > 0 && row.Cells[0].Paragraphs.Count > 0) {
            height = System.Xml.XmlConvert.ToString(UnitConverter.GetInstance().ConvertUnits(row.Cells[0].Paragraphs[0].BreakCharacterFormat.FontSize, MeasureUnit2.Point)) + WelriTec.BookmarkStart.b("", 10);
        } else {
            height = WelriTec.BookmarkStart.b("", 10);
        }
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10) + height);
    }
    /// <summary>
    /// Center maps to Middle and Bottom to Bottom. Every other value, including Top, maps to Top.
    /// </summary>
    private WelriTec.Documents.VerticalAlignment ConvertVerticalAlignment(WelriTec.ShapeVerticalAlignment alignment) {
        switch (alignment) {
        case WelriTec.ShapeVerticalAlignment.Center:
            return WelriTec.Documents.VerticalAlignment.Middle;
        case WelriTec.ShapeVerticalAlignment.Bottom:
            return WelriTec.Documents.VerticalAlignment.Bottom;
        default:
            return WelriTec.Documents.VerticalAlignment.Top;
        }
    }
    private WelriTec.Documents.RowAlignment ConvertHorizontalAlignment(WelriTec.ShapeHorizontalAlignment alignment) {
        switch (alignment) {
        case WelriTec.ShapeHorizontalAlignment.Center:
            return WelriTec.Documents.RowAlignment.Center;
        case WelriTec.ShapeHorizontalAlignment.Right:
            return WelriTec.Documents.RowAlignment.Right;
        default:
            return WelriTec.Documents.RowAlignment.Left;
        }
    }
    /// <summary>
    /// Any line style not listed here maps to None.
    /// </summary>
    private WelriTec.Documents.BorderStyle ConvertBorderStyle(WelriTec.Documents.TextBoxLineStyle lineStyle) {
        switch (lineStyle) {
        case WelriTec.Documents.TextBoxLineStyle.Simple:
            return WelriTec.Documents.BorderStyle.Single;
        case WelriTec.Documents.TextBoxLineStyle.Double:
            return WelriTec.Documents.BorderStyle.Double;
        case WelriTec.Documents.TextBoxLineStyle.ThickThin:
            return WelriTec.Documents.BorderStyle.ThickThinMediumGap;
        case WelriTec.Documents.TextBoxLineStyle.ThinThick:
            return WelriTec.Documents.BorderStyle.ThinThickMediumGap;
        case WelriTec.Documents.TextBoxLineStyle.Triple:
            return WelriTec.Documents.BorderStyle.Triple;
        default:
            return WelriTec.Documents.BorderStyle.None;
        }
    }
    /// <summary>
    /// Creates the output folder at most once per writer, tracked by directoryCreated. When
    /// numberFiles is set it returns before setting the flag, so no folder is made. The path is
    /// built by plain concatenation, so any separator must already be part of imageFolder or
    /// fileNameBase.
    /// </summary>
    private void EnsureOutputDirectory() {
        if (directoryCreated) {
            return;
        }
        if (numberFiles) {
            return;
        }
        System.IO.Directory.CreateDirectory(imageFolder + fileNameBase + WelriTec.BookmarkStart.b("", 15));
        directoryCreated = true;
    }
    /// <summary>
    /// The counter is incremented before use, so the first name ends in 1. Numbered mode joins a
    /// fixed prefix and the counter. Otherwise the name uses fileNameBase twice, joined by fixed
    /// text, followed by the counter.
    /// </summary>
    private string NextFileName() {
        string fileName;
        fileCounter++;
        if (numberFiles) {
            fileName = WelriTec.BookmarkStart.b("", 0) + fileCounter.ToString();
        } else {
            fileName = string.Concat(fileNameBase, WelriTec.BookmarkStart.b("", 0), fileNameBase, WelriTec.BookmarkStart.b("", 0), fileCounter.ToString());
        }
        return fileName;
    }
}
