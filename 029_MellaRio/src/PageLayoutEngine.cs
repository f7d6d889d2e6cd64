/*
 * Splits one worksheet into printed pages and records each page's cell span, scale, size and
 * margins. Initialize reads the paper size, margins, merged ranges and shape blocks, then
 * DetectUsedArea finds the used area with FindLastRow and FindLastColumn and trims hidden rows and
 * columns from its edges. BuildPages takes that area, or a given range, through ResolvePrintRange
 * to get the title rows and columns and the scale. It then splits rows and columns at break
 * indices, adds the scaled point offsets of those breaks, and walks the resulting grid in the
 * sheet's page order. AddPage turns each page that is kept into a PlotLayout. The fields rowCount,
 * lastBreakRow, lastBreakColumn and lastBreakIndex hold the used area's first row, last row, first
 * column and last column, and they must be set before any pages are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class PageLayoutEngine
{
    /// <summary>
    /// Last zero-based column index used when scanning Excel 2007 format sheets. FindLastColumn
    /// also ignores merged ranges that end at this column.
    /// </summary>
    internal const int MaxColumnIndex = 16383;
    internal const int FixedCellOffset = 8;

    private Workbook3 workbook;
    private Workbook2 workbookData;
    private SheetContext sheet;
    private SheetDataWriter cells;
    private int sheetIndex;
    private double zoomFactor;
    private Hashtable cache;
    /// <summary>
    /// Two factors set by ComputeScale: [0] applies to column widths and [1] to row heights. When
    /// region clipping is on, ResolvePrintRange leaves them unchanged.
    /// </summary>
    private double[] scale;
    /// <summary>
    /// Paper size in inches. In the non-paginated branch of Initialize it is replaced by the
    /// content size plus margins.
    /// </summary>
    private double pageWidth;
    private double pageHeight;
    /// <summary>
    /// Printable area in points (inches × 72). When headings are printed, ResolvePrintRange shrinks
    /// it in place.
    /// </summary>
    private double printableWidth;
    private double printableHeight;
    private double headerMargin;
    private double footerMargin;
    private SheetShape defaultStyle;
    /// <summary>
    /// Copies of the sheet's merged ranges as PageBounds2, kept sorted. Used for used-area
    /// detection, content tests and every page layout.
    /// </summary>
    private ArrayList mergedRanges;
    /// <summary>
    /// titleRowStart/titleRowEnd and titleColumnStart/titleColumnEnd are -1 when the sheet has no
    /// repeated titles.
    /// </summary>
    private int titleRowEnd;
    private int titleColumnEnd;
    /// <summary>
    /// Block list of the current sheet, stored here by FindLastRow and read later by HasContent.
    /// </summary>
    private ArrayList blocks;
    private int pageNumber;
    private SizeF headerSize;
    private Hashtable styleCache;
    private double rightMargin;
    private double bottomMargin;
    public ArrayList Pages;
    internal ArrayList exportedPages;
    internal ConverterSetting exportSettings;
    private bool initialized;
    /// <summary>
    /// Maps each 1-based page number, in emit order, to the page's 1-based first and last column
    /// and row.
    /// </summary>
    internal Dictionary<int, PageColRow> pageColRowMap;
    private ArrayList printAreas;
    /// <summary>
    /// Despite their names, these four fields hold the used area's first row, last row, first
    /// column and last column. Each is -1 until it is detected.
    /// </summary>
    internal int rowCount;
    internal int lastBreakRow;
    internal int lastBreakColumn;
    internal int lastBreakIndex;
    private int titleRowStart;
    private int titleColumnStart;
    private double leftMargin;
    private double topMargin;
    /// <summary>
    /// Block lists keyed by SheetContext. Each value is an ArrayList of Block.
    /// </summary>
    private Hashtable sheetBlocks;

    /// <summary>
    /// Turns each child shape of a group into a Block placed inside the parent's box. Anchors are
    /// in units of 1/4000 of the parent size: an anchor left of 1000 in a parent 200 wide starting
    /// at x = 10 gives x = 10 + 50 = 60.
    /// </summary>
    private void CollectChildBlocks(Block parent, ContainerNode container, double left, double top, double width, double height)
    {
        for (int i = 0; i < container.Children().Count; i++)
        {
            CellStyle9 shape = (CellStyle9)container.Children()[i];
            Block block = new Block(shape, i, (string)null);
            block.SetX(left + shape.GetView().GetAnchor().Left() * width / 4000d);
            block.SetY(top + shape.GetView().GetAnchor().Top() * height / 4000d);
            block.SetWidth(shape.GetView().GetAnchor().Width() * width / 4000d);
            block.SetHeight(shape.GetView().GetAnchor().Height() * height / 4000d);
            parent.Children.Add(block);
            // Only children whose Source() is 0 are treated as containers and descended into,
            // using the child's own box as the new frame.
            if (shape.Source() != 0)
            {
                continue;
            }
            this.CollectChildBlocks(block, (ContainerNode)(object)shape, block.GetX(), block.GetY(), block.GetWidth(), block.GetHeight());
        }
    }

    /// <summary>
    /// Finds the bounds of the printed used area. It then moves the first and last row inward past
    /// zero-height rows and the first and last column inward past zero-width columns.
    /// </summary>
    private void DetectUsedArea(SheetContext context)
    {
        // The first column comes from LayoutHelper. The last row and last column are found by
        // scanning the cells below.
        lastBreakColumn = LayoutHelper.GetFirstColumn(context, mergedRanges);
        // The scan limit follows the file format: 1048575 rows and 16383 columns for Excel 2007,
        // otherwise 65535 rows and 255 columns.
        switch (context.Workbook().FileFormat())
        {
            case FileFormatKind.Excel2007:
                lastBreakRow = this.FindLastRow(true, 0, 0, 1048575, MaxColumnIndex);
                break;
            default:
                lastBreakRow = this.FindLastRow(true, 0, 0, 65535, 255);
                break;
        }
        FindLastColumn();
        // If nothing printable was found, the area stays at -1. For the first row, that is the
        // value Initialize set.
        if (lastBreakRow < 0 || lastBreakIndex < 0)
        {
            return;
        }
        // The first row starts at 0 unless the setup asks to trim leading rows.
        if (sheet.PageSetup().TrimLeadingRows())
        {
            rowCount = LayoutHelper.GetFirstRow(sheet, mergedRanges);
        }
        else
        {
            rowCount = 0;
        }
        // Hidden top rows are skipped. If rows 0–2 have height 0, rowCount ends at 3.
        int index = rowCount;
        while (index <= lastBreakRow && sheet.Cells().GetRowHeight2(index) == 0d)
        {
            rowCount = index + 1;
            index++;
        }
        // Hidden bottom rows are dropped the same way. If every row is hidden, lastBreakRow falls
        // below rowCount.
        index = lastBreakRow;
        while (index >= rowCount && sheet.Cells().GetRowHeight2(index) == 0d)
        {
            lastBreakRow = index - 1;
            index--;
        }
        // Negative indices are stepped over so that a first column of -1 does not reach
        // GetColumnWidth.
        for (index = lastBreakColumn; index <= lastBreakIndex; index++)
        {
            if (index < 0)
            {
                continue;
            }
            if (sheet.Cells().GetColumnWidth(index) != 0d)
            {
                break;
            }
            lastBreakColumn = index + 1;
        }
        for (index = lastBreakIndex; index >= lastBreakColumn; index--)
        {
            if (index < 0)
            {
                continue;
            }
            if (sheet.Cells().GetColumnWidth(index) != 0d)
            {
                break;
            }
            lastBreakIndex = index - 1;
        }
    }

    /// <summary>
    /// Resets per-sheet state and reads the page setup. After the used area is found, it sets
    /// either a single whole-content print area (non-paginated export) or the parsed print areas.
    /// </summary>
    private void Initialize(SheetContext context)
    {
        sheet = context;
        printAreas = null;
        cells = context.Cells();
        titleRowStart = -1;
        titleRowEnd = -1;
        PageMargins2 setup = context.PageSetup();
        LayoutHelper.GetPaperSize(setup, out pageWidth, out pageHeight);
        // When the sheet has a calculator, every formula cell gets Weight 2 before layout.
        if (context.Calculator != null)
        {
            for (int b = 0; b < cells.GetCellStore().Count; b++)
            {
                Track track = cells.GetCellStore().GetRowAt(b);
                for (int d = 0; d < track.Count(); d++)
                {
                    Cell3 cell = track.GetItem(d);
                    if (cell.HasFormula())
                    {
                        cell.Weight((byte)2);
                    }
                }
            }
        }
        CollectBlocks(context);
        CellBoundsList merged = context.Cells().Grid;
        // The merged ranges are copied and sorted once here, so later reverse walks go from the
        // last range in sort order.
        mergedRanges = new ArrayList(merged.Count);
        for (int i = 0; i < merged.Count; i++)
        {
            mergedRanges.Add(new PageBounds2(merged[i]));
        }
        mergedRanges.Sort();
        LayoutHelper.GetPrintableSize(context, out printableWidth, out printableHeight, pageWidth, pageHeight);
        headerMargin = setup.HeaderMargin();
        footerMargin = setup.FooterMargin();
        leftMargin = setup.LeftMargin();
        rightMargin = setup.RightMargin();
        topMargin = setup.TopMargin();
        bottomMargin = setup.BottomMargin();
        // The used area is cleared to -1 so that a failed detection leaves no stale values from an
        // earlier sheet.
        rowCount = -1;
        lastBreakRow = -1;
        lastBreakColumn = -1;
        lastBreakIndex = -1;
        string printArea = setup.PrintArea();
        DetectUsedArea(context);
        // Non-paginated export: a single print area spans the used range, and the page grows to
        // fit the content, not the paper.
        if (exportSettings != null && !exportSettings.IsPaginated)
        {
            // The CellRange7 fields are read in ResolvePrintRange as StartRow = top row, EndRow =
            // left column, StartColumn = bottom row and EndColumn = right column. The loops below
            // use the same mapping.
            CellRange7 range = default(CellRange7);
            range.StartRow = cells.UsedRowCount;
            range.EndRow = cells.LastColumnIndex;
            range.StartColumn = cells.GetBlockRowCount(0);
            range.EndColumn = cells.ResolveBaseIndex((short)0);
            printAreas = new ArrayList();
            printAreas.Add(range);
            // Example: columns of 1.0 and 0.5 inches give printableWidth 108 pt. Margins of 2.54
            // cm each side add 2 inches, so pageWidth = 3.5 inches.
            double size = 0d;
            for (int r = range.EndRow; r <= range.EndColumn; r++)
            {
                size += cells.GetColumnWidthInches(r);
            }
            printableWidth = size * 72d;
            // The margins are divided by 2.54, so they are treated as centimetres and added to the
            // inch total.
            size += (leftMargin + rightMargin) / 2.54;
            pageWidth = size;
            size = 0d;
            for (int s = range.StartRow; s <= range.StartColumn; s++)
            {
                size += cells.GetRowHeightInches(s);
            }
            printableHeight = size * 72d;
            size += (topMargin + bottomMargin) / 2.54;
            pageHeight = size;
            return;
        }
        // This branch is reached only for paginated output, where a non-empty print area string
        // replaces the detected range.
        if (printArea != null && printArea != "")
        {
            printAreas = LayoutHelper.ParsePrintAreas(printArea, context);
        }
    }

    /// <summary>
    /// Decides whether a cell prints anything. A blank cell counts only if its style is visible. A
    /// non-blank cell counts if it has no style, a background that differs from the default, a
    /// non-zero Placement, or a ChildShapes colour other than white.
    /// </summary>
    private static bool IsCellVisible(Cell3 cell, SheetShape defaultStyle)
    {
        if (cell == null)
        {
            return false;
        }
        SheetShape style = cell.GetRoot();
        if (cell.ValueType() == CellType2.Blank)
        {
            if (style == null)
            {
                return false;
            }
            return LayoutHelper.IsStyleVisible(style, defaultStyle);
        }
        if (style == null)
        {
            return true;
        }
        if (style.BackgroundColor().ToArgb() != defaultStyle.BackgroundColor().ToArgb())
        {
            return true;
        }
        if (style.Placement() != 0)
        {
            return true;
        }
        return style.ChildShapes().Color().ToArgb() != Color.White.ToArgb();
    }

    /// <summary>
    /// Returns true at the first cell in the range that IsCellVisible accepts, skipping zero-height
    /// rows and zero-width columns.
    /// </summary>
    private bool HasVisibleCells(SheetContext context, PageBounds2 range, SheetShape style)
    {
        for (int row = range.FirstRow; row <= range.LastRow; row++)
        {
            if (context.Cells().GetRowHeight2(row) == 0d)
            {
                continue;
            }
            for (int col = range.FirstColumn; col <= range.LastColumn; col++)
            {
                if (context.Cells().GetColumnWidth(col) == 0d)
                {
                    continue;
                }
                if (IsCellVisible(context.Cells().GetCellAt(row, col), style))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the last row with printable content inside the window. It checks stored cells first,
    /// then merged ranges, then printable top-level shape blocks, and returns -1 if none is found.
    /// With includeAll, merges and blocks extend the result without the window test.
    /// </summary>
    private int FindLastRow(bool includeAll, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int result = -1;
        SheetDataWriter data = sheet.Cells();
        RowCollection2 rows = data.GetCellStore();
        // Rows are walked from the last stored row backwards, so the first printable cell found
        // gives the answer for the cell scan.
        for (int d = rows.Count - 1; d >= 0; d--)
        {
            Track track = rows.GetRowAt(d);
            // A row below firstRow ends the scan, because every row after it in this backward walk
            // is treated as lower still.
            if (track.ChannelNumber < firstRow)
            {
                break;
            }
            if (track.ChannelNumber > lastRow)
            {
                continue;
            }
            if (sheet.Cells().GetRowHeight2(track.ChannelNumber) == 0d)
            {
                continue;
            }
            // Cells are checked left to right. A cell past lastColumn ends the row, and hidden
            // columns are skipped.
            for (int g = 0; g < track.Count(); g++)
            {
                Cell3 cell = track.GetItem(g);
                if (cell.GetColumn() < firstColumn)
                {
                    continue;
                }
                if (cell.GetColumn() > lastColumn)
                {
                    break;
                }
                if (data.GetColumnWidth(cell.GetColumn()) == 0d)
                {
                    continue;
                }
                // A blank cell counts only when its style is visible against the default style.
                if (cell.ValueType() == CellType2.Blank)
                {
                    SheetShape style = cell.GetRoot();
                    if (style == null || !LayoutHelper.IsStyleVisible(style, defaultStyle))
                    {
                        continue;
                    }
                }
                result = cell.GetRow();
                break;
            }
            if (result != -1)
            {
                break;
            }
        }
        // Outside includeAll mode, a hit on lastRow cannot be beaten, so the merge and block
        // checks are skipped.
        if (!includeAll && result == lastRow)
        {
            return result;
        }
        if (mergedRanges != null && mergedRanges.Count > 0)
        {
            if (includeAll)
            {
                // With includeAll, the walk goes backwards through the sorted merges. The first
                // merge with visible cells that ends below the current result sets the result and
                // stops the walk.
                for (int n = mergedRanges.Count - 1; n >= 0; n--)
                {
                    PageBounds2 range = (PageBounds2)mergedRanges[n];
                    if (!this.HasVisibleCells(sheet, range, defaultStyle))
                    {
                        continue;
                    }
                    if (result >= range.LastRow)
                    {
                        continue;
                    }
                    result = range.LastRow;
                    break;
                }
            }
            else
            {
                // Otherwise every merge that intersects the window pushes the result to its
                // LastRow, even when that row lies past lastRow.
                for (int r = mergedRanges.Count - 1; r >= 0; r--)
                {
                    PageBounds2 range = (PageBounds2)mergedRanges[r];
                    if (range.FirstRow > lastRow || range.LastRow < firstRow || range.FirstColumn > lastColumn || range.LastColumn < firstColumn)
                    {
                        continue;
                    }
                    if (range.LastRow <= result)
                    {
                        continue;
                    }
                    result = range.LastRow;
                }
            }
        }
        // This also stores the sheet's block list in the blocks field for HasContent.
        blocks = (ArrayList)sheetBlocks[sheet];
        if (blocks == null || blocks.Count <= 0)
        {
            return result;
        }
        for (int w = 0; w < blocks.Count; w++)
        {
            Block block = (Block)blocks[w];
            // Wrapped, non-printable and grouped child shapes never affect the last row.
            if (block.Shape().Wrapped || !block.Shape().IsPrintable() || block.Shape().HasParentView())
            {
                continue;
            }
            int bottom = block.BottomRow();
            if (bottom <= result)
            {
                continue;
            }
            // With includeAll, a block simply extends the result to its bottom row.
            if (includeAll)
            {
                result = bottom;
                continue;
            }
            if (block.TopRow() > lastRow || block.BottomRow() < firstRow || block.LeftColumn() > lastColumn || block.RightColumn() < firstColumn)
            {
                continue;
            }
            // A block that intersects the window extends the result, capped at lastRow. Reaching
            // the cap returns at once.
            if (bottom < lastRow)
            {
                result = bottom;
                continue;
            }
            result = lastRow;
            return result;
        }
        return result;
    }

    /// <summary>
    /// Tells whether a page window holds anything to print: an intersecting merge or block, a
    /// non-blank cell, a visibly styled blank cell, or string text that overflows into the window
    /// from a neighbouring column.
    /// </summary>
    private bool HasContent(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        SheetDataWriter data = sheet.Cells();
        // A merge that touches the window in any way counts as content.
        if (mergedRanges.Count > 0)
        {
            for (int b = mergedRanges.Count - 1; b >= 0; b--)
            {
                PageBounds2 range = (PageBounds2)mergedRanges[b];
                if (range.FirstRow > lastRow || range.LastRow < firstRow || range.FirstColumn > lastColumn || range.LastColumn < firstColumn)
                {
                    continue;
                }
                return true;
            }
        }
        // This relies on blocks having been set by FindLastRow.
        if (blocks != null && blocks.Count > 0)
        {
            for (int d = 0; d < blocks.Count; d++)
            {
                Block block = (Block)blocks[d];
                if (block.TopRow() > lastRow || block.BottomRow() < firstRow || block.LeftColumn() > lastColumn || block.RightColumn() < firstColumn)
                {
                    continue;
                }
                return true;
            }
        }
        // Each row from firstRow to lastRow is read through the cell store's indexer. Cells
        // outside the window are kept only as possible overflow sources.
        for (int row = firstRow; row <= lastRow; row++)
        {
            Track track = data.GetCellStore()[row];
            for (int o = 0; o < track.Count(); o++)
            {
                Cell3 cell = track.GetItem(o);
                Cell3 leftCell = null;
                Cell3 rightCell = null;
                if (cell.GetColumn() > lastColumn)
                {
                    if (cell.ValueType() != CellType2.Blank)
                    {
                        rightCell = cell;
                    }
                }
                else if (cell.GetColumn() < firstColumn)
                {
                    if (cell.ValueType() != CellType2.Blank)
                    {
                        leftCell = cell;
                    }
                }
                else if (cell.ValueType() != CellType2.Blank)
                {
                    return true;
                }
                else
                {
                    SheetShape cellStyle = cell.GetRoot();
                    if (cellStyle != null && LayoutHelper.IsStyleVisible(cellStyle, defaultStyle))
                    {
                        return true;
                    }
                }
                // Left overflow test: a string to the left, not right-aligned, whose measured
                // width plus 2 exceeds the pixel width from its own column up to firstColumn - 1.
                // Example: text 150 px starting at column 2 with firstColumn 4 and columns 2–3 at
                // 64 px gives 128 < 152, so the window has content.
                if (leftCell != null && leftCell.ValueType() == CellType2.String && leftCell.GetRoot().Category() != Alignment7.Right)
                {
                    SheetShape leftStyle = leftCell.GetRoot();
                    if (!leftStyle.HasShadow())
                    {
                        double textWidth = LayoutHelper.MeasureText(leftCell.FormatLabel(0, false), leftStyle.ChildShapes(), 1d, leftStyle.Rotation());
                        int width = 0;
                        for (int col = leftCell.GetColumn(); col < firstColumn; col++)
                        {
                            width += cells.GetColumnWidthPixels(col);
                        }
                        if (width < textWidth + 2d)
                        {
                            return true;
                        }
                    }
                }
                // Right overflow test: a right-aligned string past the window, measured against
                // the columns from its own column down to lastColumn + 1.
                if (rightCell != null && rightCell.ValueType() == CellType2.String && rightCell.BuildNode().Category() == Alignment7.Right)
                {
                    SheetShape rightStyle = rightCell.GetRoot();
                    if (cell.ValueType() == CellType2.String && !rightStyle.HasShadow())
                    {
                        double textWidth = LayoutHelper.MeasureText(rightCell.FormatLabel(0, false), rightStyle.ChildShapes(), 1d, rightStyle.Rotation());
                        int width = 0;
                        for (int col = rightCell.GetColumn(); col > lastColumn; col--)
                        {
                            width += cells.GetColumnWidthPixels(col);
                        }
                        if (width < textWidth + 2d)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sets lastBreakIndex to the last printed column. It takes the rightmost visible cell of each
    /// row, widens that for left- or general-aligned text that spills over, and then widens further
    /// for visible merges and printable shapes.
    /// </summary>
    private void FindLastColumn()
    {
        lastBreakIndex = -1;
        int currentRow = -1;
        int mergeColumn = -1;
        // Cells are visited in reverse storage order, so the first cell met in a row is its
        // rightmost stored cell.
        for (int c = cells.CellCount() - 1; c >= 0; c--)
        {
            Cell3 cell = cells.GetCellByIndex(c);
            // When a merged cell is met and no merge is pending, the first column of its range is
            // remembered.
            if (cell.IsMerged() && sheet.Cells().Grid != null && mergeColumn == -1)
            {
                CellRange2 merged = sheet.Cells().Grid.FindMergedRange(cells, cell.GetRow(), cell.GetColumn());
                if (merged != null)
                {
                    mergeColumn = merged.FirstColumn();
                }
            }
            // Only the first cell per row, or the cell at the pending merge's first column, gets
            // past this test. Any other cell marks its row as handled and is skipped.
            if (currentRow == cell.GetRow() ? cell.GetColumn() != mergeColumn : mergeColumn != -1)
            {
                currentRow = cell.GetRow();
                continue;
            }
            // Reaching the merge's first column clears the pending merge.
            if (cell.GetColumn() <= mergeColumn)
            {
                mergeColumn = -1;
            }
            // Hidden cells, and blank cells below, are skipped without updating currentRow, so the
            // next cell to the left in the same row is still examined.
            if (cells.GetColumnWidthPixels(cell.GetColumn()) == 0 || cells.GetRowHeight2(cell.GetRow()) == 0d)
            {
                continue;
            }
            SheetShape style = cell.GetRoot();
            // A visibly styled blank cell counts at its own column. No text measuring is needed.
            if (cell.ValueType() == CellType2.Blank)
            {
                if (style == null || !LayoutHelper.IsStyleVisible(style, defaultStyle))
                {
                    continue;
                }
                currentRow = cell.GetRow();
                if (lastBreakIndex < cell.GetColumn())
                {
                    lastBreakIndex = cell.GetColumn();
                }
                continue;
            }
            // A non-blank cell ends the search in its row, even when IsCellVisible then rejects
            // it.
            currentRow = cell.GetRow();
            int lastColumn = cell.GetColumn();
            if (!IsCellVisible(cell, defaultStyle))
            {
                continue;
            }
            // Only strings that are not shadowed, not linked and are general- or left-aligned are
            // measured for spill to the right. Rich text is measured as the sum of its segments,
            // each in its own font.
            if (cell.ValueType() == CellType2.String && !style.HasShadow() && !style.IsLinked()
                && (style.Category() == Alignment7.General || style.Category() == Alignment7.Left))
            {
                int textWidth = 0;
                ArrayList parts = cell.BuildFormulaParts();
                if (parts == null)
                {
                    string text = cell.FormatLabel(0, false);
                    FontFormat font = defaultStyle.ChildShapes();
                    if (style != null && style.ExistingChildShapes() != null)
                    {
                        font = style.ExistingChildShapes();
                    }
                    textWidth = LayoutHelper.MeasureText(text, font, 1d, style.Rotation());
                }
                else
                {
                    foreach (SplitSegment segment in parts)
                    {
                        string segmentText = segment.Text;
                        FontFormat segmentFont = segment.Owner;
                        if (!string.IsNullOrEmpty(segmentText) && segmentFont != null)
                        {
                            textWidth += LayoutHelper.MeasureText(segmentText, segmentFont, 1d, style.Rotation());
                        }
                    }
                }
                // Converts the measured text width into the column where the text ends, starting
                // from the cell's own column.
                lastColumn = LayoutHelper.FindColumnForWidth(cells, cell.GetColumn(), textWidth, false);
            }
            if (lastBreakIndex < lastColumn)
            {
                lastBreakIndex = lastColumn;
            }
        }
        // A merge with visible cells widens the last column to its LastColumn, unless it ends at
        // MaxColumnIndex.
        for (int x = 0; x < mergedRanges.Count; x++)
        {
            PageBounds2 range = (PageBounds2)mergedRanges[x];
            if (lastBreakIndex >= range.LastColumn || range.LastColumn == MaxColumnIndex)
            {
                continue;
            }
            if (this.HasVisibleCells(sheet, range, defaultStyle))
            {
                lastBreakIndex = range.LastColumn;
            }
        }
        // Printable top-level shapes can widen the last column to the column value returned by
        // ComputeStartPixels().
        ArrayList sheetBlockList = (ArrayList)sheetBlocks[sheet];
        if (sheetBlockList == null || sheetBlockList.Count <= 0)
        {
            return;
        }
        for (int cr = 0; cr < sheetBlockList.Count; cr++)
        {
            CellStyle9 shape = ((Block)sheetBlockList[cr]).Shape();
            if (shape.Wrapped || !shape.IsPrintable() || shape.HasParentView())
            {
                continue;
            }
            int end = shape.ComputeStartPixels();
            if (end > lastBreakIndex)
            {
                lastBreakIndex = end;
            }
        }
    }

    /// <summary>
    /// Stores the export settings and the workbook's default style, then lays out the sheet's print
    /// target. The workbook field must already be set.
    /// </summary>
    public void Configure(SheetContext context, ConverterSetting setting)
    {
        exportSettings = setting;
        defaultStyle = workbook.StyleSheet();
        this.Layout(context.GetPrintTarget());
    }

    /// <summary>
    /// Returns the print area as a Rectangle with X and Width counted in columns and Y and Height
    /// counted in rows. It also loads the title rows and columns and computes the scale used by all
    /// later offsets and margins.
    /// </summary>
    private Rectangle ResolvePrintRange(CellRange7 range, bool useRange)
    {
        int top;
        int bottom;
        int left;
        int right;
        // With a given range, a -1 field falls back to the matching edge of the detected used
        // area.
        if (useRange)
        {
            top = range.StartRow == -1 ? rowCount : range.StartRow;
            left = range.EndRow == -1 ? lastBreakColumn : range.EndRow;
            bottom = range.StartColumn == -1 ? lastBreakRow : range.StartColumn;
            right = range.EndColumn == -1 ? lastBreakIndex : range.EndColumn;
        }
        else
        {
            top = rowCount;
            bottom = lastBreakRow;
            left = lastBreakColumn;
            right = lastBreakIndex;
        }
        LayoutHelper.GetTitleRows(sheet, mergedRanges, ref titleRowStart, ref titleRowEnd);
        LayoutHelper.GetTitleColumns(sheet, mergedRanges, ref titleColumnStart, ref titleColumnEnd);
        // Example: columns 2–5 and rows 0–9 give Rectangle(2, 0, 4, 10).
        Rectangle area = new Rectangle(left, top, right - left + 1, bottom - top + 1);
        // When row and column headings are printed, their measured size is taken out of the
        // printable area fields.
        if (sheet.PageSetup().PrintHeadings())
        {
            FontFormat font = workbook.StyleSheet().ChildShapes();
            double[] factors = new double[2];
            factors[0] = 1d;
            factors[1] = 1d;
            SizeF size = LayoutHelper.MeasureHeaderSize(bottom, font, factors);
            printableWidth -= size.Width;
            printableHeight -= size.Height;
        }
        // The scale is recomputed only without region clipping. Otherwise the previous factors
        // stay in use.
        if (!exportSettings.IsRegionClip)
        {
            scale = LayoutHelper.ComputeScale(sheet, printableWidth, printableHeight, left, right, top, bottom, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
        }
        return area;
    }

    /// <summary>
    /// Decides whether a page is kept under the PrintingPage setting. IgnoreBlank keeps pages with
    /// visible text or a non-null BuildNode, and IgnoreStyle keeps pages with any text in a visible
    /// row. If neither test succeeds, a printable shape that intersects the page keeps it.
    /// </summary>
    private bool IsPageNeeded(PageBounds2 page)
    {
        // Without settings, or with PrintingPage 0, every page is kept.
        if (exportSettings == null || exportSettings.PrintingPage == 0)
        {
            return true;
        }
        if (exportSettings.PrintingPage == PrintingPageType.IgnoreBlank)
        {
            for (int row = page.FirstRow; row <= page.LastRow; row++)
            {
                if (cells.GetRowHeightTwips(row) <= 0)
                {
                    continue;
                }
                for (int col = page.FirstColumn; col <= page.LastColumn; col++)
                {
                    if (cells.GetColumnWidthPixels(col) <= 0)
                    {
                        continue;
                    }
                    Cell3 cell = cells.GetCellAt(row, col);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.GetDisplayText() != null && cell.GetDisplayText().Length > 0)
                    {
                        return true;
                    }
                    if (cell.BuildNode() != null)
                    {
                        return true;
                    }
                }
            }
        }
        else if (exportSettings.PrintingPage == PrintingPageType.IgnoreStyle)
        {
            // This mode checks only row height, so cells in zero-width columns still count.
            for (int row = page.FirstRow; row <= page.LastRow; row++)
            {
                if (cells.GetRowHeightTwips(row) <= 0)
                {
                    continue;
                }
                for (int col = page.FirstColumn; col <= page.LastColumn; col++)
                {
                    Cell3 cell = cells.GetCellAt(row, col);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.GetDisplayText() != null && cell.GetDisplayText().Length > 0)
                    {
                        return true;
                    }
                }
            }
        }
        // Pages that pass neither cell test are kept only if a printable top-level shape overlaps
        // them.
        SheetContext2 shapes = sheet.Shapes();
        if (shapes == null || shapes.Count <= 0)
        {
            return false;
        }
        foreach (CellStyle9 shape in shapes)
        {
            if (shape.Wrapped || !shape.IsPrintable() || shape.HasParentView())
            {
                continue;
            }
            // Both rectangles use column and row indices. The shape's box comes from EndX/StartX
            // and its extent from ComputeStartPixels/ComputeTotalExtent.
            Rectangle shapeBounds = new Rectangle(shape.EndX(), shape.StartX(), shape.ComputeStartPixels() - shape.EndX(), shape.ComputeTotalExtent() - shape.StartX());
            Rectangle pageBounds = new Rectangle(page.FirstColumn, page.FirstRow, page.LastColumn - page.FirstColumn, page.LastRow - page.FirstRow);
            if (shapeBounds.IntersectsWith(pageBounds))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the pages for one area. It resolves the range and scale, splits rows and columns into
    /// break lists, turns the breaks into point offsets, and then emits pages in the setup's order.
    /// </summary>
    private void BuildPages(CellRange7 range, bool useRange)
    {
        Rectangle area = ResolvePrintRange(range, useRange);
        PageMargins2 setup = sheet.PageSetup();
        ArrayList rowBreaks = new ArrayList();
        ArrayList rowOffsets = new ArrayList();
        ArrayList columnBreaks = new ArrayList();
        ArrayList columnOffsets = new ArrayList();
        SplitRows(printableHeight, rowBreaks, area);
        SplitColumns(printableWidth, columnBreaks, area);
        AccumulateRowOffsets(rowBreaks, rowOffsets);
        AccumulateColumnOffsets(columnBreaks, columnOffsets);
        RectangleF pageArea = default(RectangleF);
        // Non-paginated output is one page whose area spans every accumulated row and column
        // offset. It is added only if IsPageNeeded accepts it.
        if (exportSettings != null && !exportSettings.IsPaginated)
        {
            pageArea = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1], (float)rowOffsets[rowOffsets.Count - 1]);
            if (this.IsPageNeeded(new PageBounds2(range)))
            {
                this.AddPage(new PageBounds2(range), pageArea);
            }
            return;
        }
        PageBounds2 page = default(PageBounds2);
        pageColRowMap = new Dictionary<int, PageColRow>();
        int pageIndex = 1;
        // When either break list is empty, a single page with default bounds and an empty area is
        // added.
        if (rowBreaks.Count <= 0 || columnBreaks.Count <= 0)
        {
            this.AddPage(page, default(RectangleF));
            return;
        }
        // Across then down: the outer loop walks row bands and the inner loop walks column bands.
        // Consecutive breaks define a band, so row breaks [0, 40, 75] give rows 0–39 and 40–74.
        if (setup.Order() == BorderMode.OverThenDown)
        {
            for (int o = 1; o < rowBreaks.Count; o++)
            {
                page.LastRow = (int)rowBreaks[o] - 1;
                page.FirstRow = (int)rowBreaks[o - 1];
                for (int r = 1; r < columnBreaks.Count; r++)
                {
                    page.LastColumn = (int)columnBreaks[r] - 1;
                    page.FirstColumn = (int)columnBreaks[r - 1];
                    // Only the last row band is checked for content, and only when no explicit
                    // range was given.
                    if (o == rowBreaks.Count - 1 && !useRange && !this.HasContent(page.FirstRow, page.FirstColumn, page.LastRow, page.LastColumn))
                    {
                        continue;
                    }
                    pageArea = new RectangleF((float)columnOffsets[r - 1], (float)rowOffsets[o - 1], (float)columnOffsets[r] - (float)columnOffsets[r - 1], (float)rowOffsets[o] - (float)rowOffsets[o - 1]);
                    // Skipped pages take no page number, so pageColRowMap stays numbered without
                    // gaps.
                    if (!useRange && !this.IsPageNeeded(page))
                    {
                        continue;
                    }
                    this.AddPage(page, pageArea);
                    this.RecordPageColRow(pageIndex++, page, pageColRowMap);
                }
            }
            return;
        }
        // Down then across: column bands are outer, so each column band is paged through all row
        // bands.
        for (int s = 1; s < columnBreaks.Count; s++)
        {
            page.LastColumn = (int)columnBreaks[s] - 1;
            page.FirstColumn = (int)columnBreaks[s - 1];
            // Equal neighbouring column breaks would form an empty band, so that band is skipped.
            if (page.FirstColumn > page.LastColumn)
            {
                continue;
            }
            for (int t = 1; t < rowBreaks.Count; t++)
            {
                page.LastRow = (int)rowBreaks[t] - 1;
                page.FirstRow = (int)rowBreaks[t - 1];
                // Only the last column band is checked for content, and only when no explicit
                // range was given.
                if (s == columnBreaks.Count - 1 && !useRange && !this.HasContent(page.FirstRow, page.FirstColumn, page.LastRow, page.LastColumn))
                {
                    continue;
                }
                pageArea = new RectangleF((float)columnOffsets[s - 1], (float)rowOffsets[t - 1], (float)columnOffsets[s] - (float)columnOffsets[s - 1], (float)rowOffsets[t] - (float)rowOffsets[t - 1]);
                if (!useRange && !this.IsPageNeeded(page))
                {
                    continue;
                }
                this.AddPage(page, pageArea);
                this.RecordPageColRow(pageIndex++, page, pageColRowMap);
            }
        }
    }

    /// <summary>
    /// Records the page's span as 1-based values: rows 0–39 are stored as 1–40. Dictionary.Add
    /// throws if the page number is already present.
    /// </summary>
    private void RecordPageColRow(int pageIndex, PageBounds2 page, Dictionary<int, PageColRow> map)
    {
        map.Add(pageIndex, new PageColRow
        {
            StartCol = page.FirstColumn + 1,
            EndCol = page.LastColumn + 1,
            StartRow = page.FirstRow + 1,
            EndRow = page.LastRow + 1
        });
    }

    /// <summary>
    /// Adds one blank page covering the full paper after PrepareSheet. It has default bounds and no
    /// used area.
    /// </summary>
    private void AddEmptyPage(SheetContext context)
    {
        PrepareSheet(context);
        PlotLayout layout = new PlotLayout();
        PageBounds2 bounds = default(PageBounds2);
        layout.Id = sheetIndex;
        layout.Data = bounds;
        // This page shares the engine's scale array itself, while AddPage stores a copy.
        layout.Samples = scale;
        layout.Count = 0;
        layout.Start = 0;
        layout.End = 0;
        layout.Step = 0;
        layout.MinValue = pageWidth;
        layout.MaxValue = pageHeight;
        layout.OffsetX = printableWidth;
        layout.OffsetY = printableHeight;
        layout.ScaleX = headerMargin;
        layout.ScaleY = footerMargin;
        layout.Items = mergedRanges;
        layout.Row = titleRowStart;
        layout.Column = titleRowEnd;
        layout.Width = titleColumnStart;
        layout.Height = titleColumnEnd;
        layout.Children = (ArrayList)sheetBlocks[sheet];
        double[] margins = new double[2];
        // With default bounds, the margin helpers measure column 0 and row 0, plus any title
        // columns or rows.
        ComputeHorizontalMargins(bounds.FirstColumn, bounds.LastColumn, layout.MinValue, margins);
        layout.Left = margins[0];
        layout.Right = margins[1];
        this.ComputeVerticalMargins(bounds.FirstRow, bounds.LastRow, layout.MaxValue, margins);
        layout.Top = margins[0];
        layout.Bottom = margins[1];
        // The bounds are the full paper in points.
        layout.Bounds = new RectangleF(0f, 0f, (float)pageWidth * 72f, (float)pageHeight * 72f);
        Pages.Add(layout);
    }

    /// <summary>
    /// Computes the left and right margins in centimetres. Centred pages split the spare width
    /// equally. Otherwise the setup margins are used, and negative values are clamped to 0.
    /// </summary>
    private void ComputeHorizontalMargins(int firstColumn, int lastColumn, double pageSize, double[] result)
    {
        double left = 0d;
        double right = 0d;
        PageMargins2 setup = sheet.PageSetup();
        double width = 0d;
        // The page size is converted from inches to centimetres to match the margin units.
        pageSize *= 2.54;
        bool hasTitle = false;
        for (int col = firstColumn; col <= lastColumn; col++)
        {
            if (col >= titleColumnStart && col <= titleColumnEnd)
            {
                hasTitle = true;
            }
            width += cells.GetColumnWidthInches(col) * 72d;
        }
        // Title columns outside the page's span are repeated on it, so their width is added.
        if (!hasTitle && titleColumnStart >= 0 && titleColumnEnd >= 0)
        {
            for (int i = titleColumnStart; i <= titleColumnEnd; i++)
            {
                width += cells.GetColumnWidthInches(i) * 72d;
            }
        }
        // Points are scaled, then converted to inches and centimetres. Example: 300 pt at scale 1
        // is 10.583 cm. On a 21.59 cm page, each centred margin is (21.59 - 10.583) / 2, which
        // rounds to 5.5.
        width = width * scale[0] / 72d * 2.54;
        if (setup.CenterHorizontally())
        {
            left = (pageSize - width) / 2d;
            left = Math.Round(left, 2);
        }
        else
        {
            left = setup.LeftMargin();
        }
        right = 0d;
        if (setup.CenterHorizontally())
        {
            right = (pageSize - width) / 2d;
            right = Math.Round(right, 2);
        }
        else
        {
            right = setup.RightMargin();
        }
        if (left < 0d)
        {
            left = 0d;
        }
        if (right < 0d)
        {
            right = 0d;
        }
        result[0] = left;
        result[1] = right;
    }

    /// <summary>
    /// Computes the top and bottom margins in centimetres. Row heights are summed in inches,
    /// repeated title rows are added, and the total is scaled. Centring splits the spare height,
    /// and the setup margins apply otherwise.
    /// </summary>
    private void ComputeVerticalMargins(int firstRow, int lastRow, double pageSize, double[] result)
    {
        double top = 0d;
        double bottom = 0d;
        PageMargins2 setup = sheet.PageSetup();
        double height = 0d;
        pageSize *= 2.54;
        bool hasTitle = false;
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (row >= titleRowStart && row <= titleRowEnd)
            {
                hasTitle = true;
            }
            height += sheet.Cells().GetRowHeightInches(row);
        }
        if (!hasTitle && titleRowStart >= 0 && titleRowEnd >= 0)
        {
            for (int i = titleRowStart; i <= titleRowEnd; i++)
            {
                height += sheet.Cells().GetRowHeightInches(i);
            }
        }
        // Heights are already in inches here, so they are only scaled and multiplied by 2.54.
        height = height * scale[1] * 2.54;
        // A centred top margin is rounded only when it is positive. The bottom copies it only when
        // it is positive and stays 0 otherwise.
        if (setup.CenterVertically())
        {
            top = (pageSize - height) / 2d;
            if (top > 0d)
            {
                top = Math.Round(top, 2);
            }
        }
        else
        {
            top = setup.TopMargin();
        }
        bottom = 0d;
        if (setup.CenterVertically())
        {
            if (top > 0d)
            {
                bottom = top;
            }
        }
        else
        {
            bottom = setup.BottomMargin();
        }
        if (top < 0d)
        {
            top = 0d;
        }
        if (bottom < 0d)
        {
            bottom = 0d;
        }
        result[0] = top;
        result[1] = bottom;
    }

    /// <summary>
    /// Turns one page span and its area into a PlotLayout, appends it to Pages and calls
    /// CheckProtection after each page.
    /// </summary>
    private void AddPage(PageBounds2 bounds, RectangleF area)
    {
        PlotLayout layout = new PlotLayout();
        layout.Id = sheetIndex;
        // The bounds and scale are copied, so later changes to the reused page struct or to scale
        // do not reach this layout.
        layout.Data = new PageBounds2(bounds.FirstRow, bounds.FirstColumn, bounds.LastRow, bounds.LastColumn);
        double[] factors = new double[2];
        // Reading scale here requires ResolvePrintRange to have set it.
        factors[0] = scale[0];
        factors[1] = scale[1];
        layout.Samples = factors;
        layout.Count = rowCount;
        layout.Start = lastBreakRow;
        layout.End = lastBreakColumn;
        layout.Step = lastBreakIndex;
        // With fit-to-page, the page size is the area in inches plus the margins, and the
        // printable size is the area itself. Example: 360 pt wide with 2 cm margins each side
        // gives 5 + 1.575 = 6.575 inches.
        if (exportSettings != null && exportSettings.SheetFitToPage)
        {
            layout.MinValue = area.Width / 72f + (leftMargin + rightMargin) / 2.54f;
            layout.MaxValue = area.Height / 72f + (topMargin + bottomMargin) / 2.54f;
            layout.OffsetX = area.Width;
            layout.OffsetY = area.Height;
        }
        else
        {
            layout.MinValue = pageWidth;
            layout.MaxValue = pageHeight;
            layout.OffsetX = printableWidth;
            layout.OffsetY = printableHeight;
        }
        // Layout fields carry this data: ScaleX/ScaleY hold the header and footer margins,
        // Row/Column the title rows, and Width/Height the title columns.
        layout.ScaleX = headerMargin;
        layout.ScaleY = footerMargin;
        layout.Items = mergedRanges;
        layout.Row = titleRowStart;
        layout.Column = titleRowEnd;
        layout.Width = titleColumnStart;
        layout.Height = titleColumnEnd;
        layout.Children = (ArrayList)sheetBlocks[sheet];
        double[] margins = new double[2];
        // With region clipping, margins are not computed and the margin fields keep their
        // defaults.
        if (!exportSettings.IsRegionClip)
        {
            ComputeHorizontalMargins(bounds.FirstColumn, bounds.LastColumn, layout.MinValue, margins);
            layout.Left = margins[0];
            layout.Right = margins[1];
            this.ComputeVerticalMargins(bounds.FirstRow, bounds.LastRow, layout.MaxValue, margins);
            layout.Top = margins[0];
            layout.Bottom = margins[1];
        }
        layout.Bounds = area;
        Pages.Add(layout);
        workbook.CheckProtection();
    }

    /// <summary>
    /// Inclusive range test. With start and end at -1, no row index of 0 or more is inside.
    /// </summary>
    private bool IsWithin(int value, int start, int end)
    {
        if (start > value)
        {
            return false;
        }
        if (end < value)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Chooses row break indices so that each page's scaled rows plus the repeated title height fit
    /// pageSize points. A break row starts the next page, and the final break is dropped when it
    /// only splits off a few trailing empty rows.
    /// </summary>
    private ArrayList ComputeRowBreaks(int firstRow, int lastRow, PageMargins2 setup, double pageSize)
    {
        ArrayList breaks = new ArrayList();
        double titleHeight = 0d;
        // Title rows are measured once in scaled points and taken from every page's space.
        if (titleRowStart != -1)
        {
            for (int c = titleRowStart; c <= titleRowEnd; c++)
            {
                titleHeight += cells.GetRowHeightInches(c) * 72d;
            }
            titleHeight *= scale[1];
        }
        double height = 0d;
        // Example: available 100 pt with 30 pt rows gives a running total of 30, 60, 90, then 120
        // at row 3. The break falls at row 3, and the total restarts at 30 because that row opens
        // the next page.
        double available = pageSize - titleHeight;
        for (int row = firstRow; row < lastRow; row++)
        {
            if (this.IsWithin(row, titleRowStart, titleRowEnd))
            {
                continue;
            }
            height += cells.GetRowHeightInches(row) * 72d * scale[1];
            // Title rows are never counted in the running height. The loop stops before lastRow.
            if (height >= available)
            {
                breaks.Add(row);
                height = cells.GetRowHeightInches(row) * 72d * scale[1];
            }
        }
        if (breaks.Count <= 0)
        {
            return breaks;
        }
        // Finds the last row in the range that has a stored row record, defaulting to lastRow - 1.
        int lastUsedRow = lastRow - 1;
        for (int l = lastRow - 1; l >= firstRow; l--)
        {
            if (cells.GetCellStore().IndexOfRow(l) != -1)
            {
                lastUsedRow = l;
                break;
            }
        }
        int lastBreak = (int)breaks[breaks.Count - 1];
        int usedRows = cells.GetUsedRange().RowCount();
        // The final break is kept when it falls at or before that stored row, when at least 5 rows
        // follow it, or when lastRow lies past the used range. Otherwise it is dropped, which
        // merges those trailing rows into the previous page.
        if (lastBreak <= lastUsedRow)
        {
            return breaks;
        }
        if (lastRow - lastBreak >= 5)
        {
            return breaks;
        }
        if (lastRow > usedRows)
        {
            return breaks;
        }
        breaks.RemoveAt(breaks.Count - 1);
        return breaks;
    }

    /// <summary>
    /// Returns the first break when there are exactly two, and the last break otherwise.
    /// </summary>
    private int GetLastBreak(ArrayList breaks, int index)
    {
        if (breaks.Count == 2)
        {
            return (int)breaks[0];
        }
        return (int)breaks[breaks.Count - 1];
    }

    /// <summary>
    /// Turns row breaks into cumulative scaled point offsets. The first entry is the height of
    /// every row before breaks[0], and each later entry adds the rows up to that break. Example:
    /// breaks [2, 5] with 0.25-inch rows at scale 1 give [36, 90].
    /// </summary>
    private void AccumulateRowOffsets(ArrayList breaks, ArrayList offsets)
    {
        float offset = 0f;
        int row = (int)breaks[0];
        // Rows before the first break still count, so page areas are placed relative to row 0.
        for (int c = 0; c < (int)breaks[0]; c++)
        {
            offset += (float)sheet.Cells().GetRowHeightInches(c) * (float)scale[1] * 72f;
        }
        offsets.Add(offset);
        // The row index carries over between breaks, so each row is added exactly once.
        for (int d = 1; d < breaks.Count; d++)
        {
            int end = (int)breaks[d];
            while (row < end)
            {
                offset += (float)sheet.Cells().GetRowHeightInches(row) * (float)scale[1] * 72f;
                row++;
            }
            offsets.Add(offset);
        }
    }

    /// <summary>
    /// Same accumulation for columns, using the horizontal factor scale[0] and starting from column
    /// 0.
    /// </summary>
    private void AccumulateColumnOffsets(ArrayList breaks, ArrayList offsets)
    {
        float offset = 0f;
        for (int b = 0; b < (int)breaks[0]; b++)
        {
            offset += (float)sheet.Cells().GetColumnWidthInches(b) * (float)scale[0] * 72f;
        }
        offsets.Add(offset);
        int column = (int)breaks[0];
        for (int d = 1; d < breaks.Count; d++)
        {
            int end = (int)breaks[d];
            while (column < end)
            {
                offset += (float)sheet.Cells().GetColumnWidthInches(column) * (float)scale[0] * 72f;
                column++;
            }
            offsets.Add(offset);
        }
    }
}
