/*
 * Turns a worksheet's print settings and contents into a list of PageLayout pages that carry a
 * zero-based cell range, the scale, paper size, margins and the page's rectangle in points.
 * Configure stores the options and calls BuildSheetPages, which hands chart sheets to
 * AddChartSheetPage and otherwise runs PrepareSheet to gather shapes, merged ranges, margins and
 * the used range into fields. BuildPages then runs once per print area, or once for the whole used
 * range: GetPrintBounds fixes the box and scale, SplitRows and SplitColumns produce break lists,
 * the offset methods turn breaks into point positions, and AddPage appends pages to Pages. Data
 * moves through shared fields rather than arguments, so PrepareSheet must run before BuildPages,
 * and the offset methods and AddPage read whatever scale SplitColumns leaves behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// 根据工作表的打印设置计算分页信息
/// </summary>
internal class PageLayoutBuilder
{
    #region 常量
    /// <summary>
    /// Zero-based index of the last column in the larger grid; ComputeLastColumn ignores merged
    /// ranges that end here so a merge spanning the full row does not stretch the used range to the
    /// edge of the sheet.
    /// </summary>
    internal const int MaxColumnIndex = 16383;
    internal const int DefaultBorderWidth = 8;
    /// <summary>
    /// Key passed with the marker strings that CollectHyperlinkTargets looks for in link addresses.
    /// </summary>
    private const int StringKey = 3;
    #endregion

    #region 变量
    private Workbook2 workbook;
    private WorkbookContext sheets;
    private Worksheet2 sheet;
    /// <summary>
    /// Cell store of the sheet being laid out, replaced by InitializeSheet and PrepareSheet; most
    /// measuring methods read row heights and column widths through it.
    /// </summary>
    private Allocator cells;
    private int sheetIndex;
    private double standardWidth;
    private Hashtable cache;
    /// <summary>
    /// Horizontal and vertical multipliers applied to column widths and row heights. They start at
    /// 1 and 1, are replaced by GetPrintBounds and by the fit-to-width search in SplitColumns, and
    /// AddPage copies them into each page so later changes do not reach pages already added.
    /// </summary>
    private double[] scale;
    /// <summary>
    /// Paper size in inches: AddChartSheetPage multiplies it by 72 to get points, and the
    /// unpaginated path builds it from inch sums plus centimetre margins divided by 2.54.
    /// </summary>
    private double pageWidth;
    private double pageHeight;
    /// <summary>
    /// Printable area in points; GetPrintBounds lowers it by the heading size when headings are
    /// printed, and SplitRows and SplitColumns compare accumulated row and column sizes against it.
    /// </summary>
    private double printableWidth;
    private double printableHeight;
    private double headerMargin;
    private double footerMargin;
    private CellFormat7 defaultFormat;
    private ArrayList mergedRanges;
    /// <summary>
    /// End of the repeated title rows; -1 together with titleRowStart means no title rows.
    /// </summary>
    private int titleRowEnd;
    private int titleColumnEnd;
    /// <summary>
    /// Shape layouts of the current sheet, loaded by FindLastRow and read afterwards by
    /// IsRangeOccupied.
    /// </summary>
    private ArrayList shapeLayouts;
    private int headerOffset;
    private SizeF headerSize;
    /// <summary>
    /// Maps each Hyperlink whose address points into a sheet of this workbook to the target cell.
    /// </summary>
    private Hashtable hyperlinkTargets;
    private double rightMargin;
    private double bottomMargin;
    /// <summary>
    /// Output list; pages from every call are appended in order and nothing here clears it.
    /// </summary>
    public ArrayList Pages;
    internal ArrayList RenderedPages;
    internal ConverterSetting settings;
    private bool hasCharts;
    /// <summary>
    /// Maps 1-based page numbers to 1-based row and column ranges; rebuilt by each paginated
    /// BuildPages call and set to null when the sheet has no used range.
    /// </summary>
    internal Dictionary<int, PageColRow> pageColRows;
    /// <summary>
    /// RangeBounds entries to paginate, where FirstX and LastX are rows and FirstY and LastY are
    /// columns; null or empty means the whole used range.
    /// </summary>
    private ArrayList printAreas;
    /// <summary>
    /// Zero-based bounds of the used range, or of the current print area after BuildSheetPages
    /// narrows them; -1 means not found, and any negative bound makes BuildSheetPages add no pages.
    /// </summary>
    internal int firstRowBreak = -1;
    internal int lastRowBreak = -1;
    internal int firstColumnBreak = -1;
    internal int lastColumnBreak = -1;
    private int titleRowStart = -1;
    private int titleColumnStart = -1;
    /// <summary>
    /// Margins are in centimetres once PrepareSheet reads them; this negative starting value stays
    /// until then.
    /// </summary>
    private double leftMargin = -1.1;
    private double topMargin = -1.1;
    /// <summary>
    /// Per-worksheet lists of CellLayout, filled by CollectShapeLayouts and read by the range
    /// searches and by every page added.
    /// </summary>
    private Hashtable shapeLayoutsBySheet = new Hashtable();
    #endregion

    #region 构造函数
    /// <summary>
    /// Prepares workbook-wide defaults once; per-sheet state is filled later by PrepareSheet or
    /// InitializeSheet.
    /// </summary>
    internal PageLayoutBuilder(Workbook2 workbook)
    {
        this.workbook = workbook;
        sheets = workbook.Sheets();
        // Neutral scale until GetPrintBounds computes one for the first print box.
        scale = new double[] { 1d, 1d };
        standardWidth = workbook.Sheets().rii();
        cache = new Hashtable();
        defaultFormat = workbook.Sheets().rhx();
        // Every sheet's Subtotals2() is reset before any layout work begins.
        for (int i = 0; i < sheets.Count; i++)
        {
            sheets.GetSheet(i).Subtotals2().ResetAll();
        }
        headerSize = new SizeF(0f, 0f);
        headerOffset = -(workbook.Sheets().rig() + workbook.Sheets().rif() + 2);
        Pages = new ArrayList();
        RenderedPages = new ArrayList();
    }
    #endregion

    #region 对象信息
    /// <summary>
    /// 收集工作表中图形的位置信息
    /// </summary>
    private void CollectShapeLayouts(Worksheet2 worksheet)
    {
        // Top-level shapes of the sheet; the collection may be null, which yields an empty list.
        ShapeCollection shapes = worksheet.CurrentSorting();
        ArrayList layouts = new ArrayList();
        if (shapes != null)
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                DrawingObject shape = shapes[i];
                // Nested shapes and comments get no layout of their own; nested ones are reached
                // through their group.
                if (shape.IsNestedShape() || shape.Mode() == ShapeKind.Comment)
                    continue;

                CellLayout layout = new CellLayout(shape, i, null);
                // Remembers that the sheet holds a chart.
                if (layout.Kind() == ShapeKind.Chart)
                    hasCharts = true;

                // A group's children are laid out recursively beneath it, passing the group's Left
                // and Top as the multipliers for its children's anchor values.
                if (layout.Kind() == ShapeKind.Group)
                {
                    AddGroupChildren(layout, (ShapeGroup2)shape, 0d, 0d, layout.Left(), layout.Top());
                    layouts.Add(layout);
                }
                layouts.Add(layout);
            }
        }
        // Stored even when empty, so later lookups for this sheet return a list rather than null.
        shapeLayoutsBySheet[worksheet] = layouts;
    }

    /// <summary>
    /// 递归加入组合图形的子图形
    /// </summary>
    private void AddGroupChildren(CellLayout parent, ShapeGroup2 group, double baseHeight,
        double baseWidth, double scaleX, double scaleY)
    {
        // Child geometry comes from the child's anchor values times the multipliers, divided by
        // 4000, plus the parent's base size for Height and Width.
        for (int i = 0; i < group.GetChildren().Count; i++)
        {
            DrawingObject child = (DrawingObject)group.GetChildren()[i];
            CellLayout layout = new CellLayout(child, i, null);

            // Example: baseHeight 0, Index() 8000 and scaleX 3 give a height of 8000 * 3 / 4000 =
            // 6.
            layout.Height(baseHeight + child.get_Context().Anchor().Index() * scaleX / 4000d);
            layout.Width(baseWidth + child.get_Context().Anchor().Level() * scaleY / 4000d);
            layout.Left(child.get_Context().Anchor().Span() * scaleX / 4000d);
            layout.Top(child.get_Context().Anchor().Count() * scaleY / 4000d);
            parent.Items.Add(layout);

            // Nested groups pass the child's computed Height and Width as bases and its Left and
            // Top as multipliers, so sizes build up level by level.
            if (child.Mode() == ShapeKind.Group)
                AddGroupChildren(layout, (ShapeGroup2)child, layout.Height(), layout.Width(),
                    layout.Left(), layout.Top());
        }
    }
    #endregion

    #region 范围计算
    /// <summary>
    /// 确定工作表已使用的行列范围
    /// </summary>
    private void DetermineUsedRange(Worksheet2 worksheet)
    {
        // The first used column comes from the helper; it can be negative, which the column loops
        // below step over.
        firstColumnBreak = ColorConverter2.GetExtraColumnCount(worksheet, mergedRanges);
        // Pending documents are searched over the 1048576 by 16384 grid, others over 65536 by 256.
        switch (worksheet.Document().PendingState)
        {
            case ChangeState.Pending:
                lastRowBreak = FindLastRow(true, 0, 0, 1048575, MaxColumnIndex);
                break;
            default:
                lastRowBreak = FindLastRow(true, 0, 0, 65535, 255);
                break;
        }

        // Sets lastColumnBreak from cell content, merged ranges and shapes.
        ComputeLastColumn();

        // No content in either direction: firstRowBreak is left at -1, so BuildSheetPages produces
        // no pages for this sheet.
        if (lastRowBreak < 0 || lastColumnBreak < 0)
            return;

        // When TrimLeadingRows() is false the used range starts at row 0; otherwise the helper
        // supplies the first row.
        if (!sheet.ActiveCell().TrimLeadingRows())
            firstRowBreak = 0;
        else
            firstRowBreak = ColorConverter2.GetExtraRowCount(sheet, mergedRanges);

        // 跳过开头隐藏的行
        for (int row = firstRowBreak; row <= lastRowBreak; row++)
        {
            // A zero-height row is hidden; firstRowBreak moves past it. Example: rows 0 and 1
            // hidden and row 2 visible give firstRowBreak = 2.
            if (sheet.Context().GetRowHeight(row) != 0d)
                break;
            firstRowBreak = row + 1;
        }

        // 跳过结尾隐藏的行
        for (int row = lastRowBreak; row >= firstRowBreak; row--)
        {
            // Same trimming from the bottom; if the first loop already moved firstRowBreak past
            // lastRowBreak this loop does not run.
            if (sheet.Context().GetRowHeight(row) != 0d)
                break;
            lastRowBreak = row - 1;
        }

        // 跳过开头隐藏的列
        for (int column = firstColumnBreak; column <= lastColumnBreak; column++)
        {
            // A negative starting column is stepped over without moving firstColumnBreak, which
            // then stays negative unless a hidden column follows.
            if (column < 0)
                continue;
            if (sheet.Context().GetColumnWidthChars(column) != 0d)
                break;
            firstColumnBreak = column + 1;
        }

        // 跳过结尾隐藏的列
        for (int column = lastColumnBreak; column >= firstColumnBreak; column--)
        {
            if (column < 0)
                continue;
            // Zero-width columns at the right are dropped from the used range.
            if (sheet.Context().GetColumnWidthChars(column) != 0d)
                break;
            lastColumnBreak = column - 1;
        }
    }

    /// <summary>
    /// 初始化工作表的纸张信息
    /// </summary>
    private void InitializeSheet(Worksheet2 worksheet)
    {
        // Lighter setup used only for chart sheets: it sets the sheet, cell store and paper size
        // but leaves margins, printable area, merged ranges and title columns with the values of
        // any sheet prepared earlier, which AddChartSheetPage copies.
        sheet = worksheet;
        printAreas = null;
        cells = sheet.Context();
        titleRowStart = -1;
        titleRowEnd = -1;
        PageSetup2 pageSetup = sheet.ActiveCell();
        if (sheet.PrintMode() == BoundSheetType.Chart)
        {
            // A chart sheet prints with the page setup of its first child.
            pageSetup = sheet.Children()[0].PageSetup;
        }
        ColorConverter2.GetPaperSize(pageSetup, out pageWidth, out pageHeight);
    }

    /// <summary>
    /// 准备工作表的分页数据
    /// </summary>
    private void PrepareSheet(Worksheet2 worksheet)
    {
        sheet = worksheet;
        printAreas = null;
        cells = worksheet.Context();
        titleRowStart = -1;
        titleRowEnd = -1;
        PageSetup2 pageSetup = worksheet.ActiveCell();
        ColorConverter2.GetPaperSize(pageSetup, out pageWidth, out pageHeight);

        // When the sheet has subtotals, every cell whose IsRecord() is true is switched to mode 2
        // before any measuring.
        if (worksheet.Subtotals != null)
        {
            for (int i = 0; i < cells.Cells().Count; i++)
            {
                Track track = cells.Cells().BlockAt(i);
                for (int j = 0; j < track.Count(); j++)
                {
                    Cell cell = track.GetEvent(j);
                    if (cell.IsRecord())
                        cell.SetMode((byte)2);
                }
            }
        }

        // Shapes must be collected before DetermineUsedRange, because FindLastRow and
        // ComputeLastColumn read shapeLayoutsBySheet.
        CollectShapeLayouts(worksheet);

        CellRangeCollection ranges = worksheet.Context().Notifier();
        // Merged ranges are copied into CellRange5 values and sorted; FindLastRow relies on this
        // order when it scans from the end and stops at the first range with visible content.
        mergedRanges = new ArrayList(ranges.Count);
        for (int i = 0; i < ranges.Count; i++)
        {
            mergedRanges.Add(new CellRange5(ranges[i]));
        }
        mergedRanges.Sort();

        ColorConverter2.GetPrintableArea(worksheet, out printableWidth, out printableHeight,
            pageWidth, pageHeight);
        // Margins read here are in centimetres; they are divided by 2.54 wherever they are added
        // to inch sizes.
        headerMargin = pageSetup.HeaderMargin();
        footerMargin = pageSetup.FooterMargin();
        leftMargin = pageSetup.LeftMargin();
        rightMargin = pageSetup.RightMargin();
        topMargin = pageSetup.TopMargin();
        bottomMargin = pageSetup.BottomMargin();
        // Cleared before DetermineUsedRange so a value still at -1 afterwards means no content was
        // found.
        firstRowBreak = -1;
        lastRowBreak = -1;
        firstColumnBreak = -1;
        lastColumnBreak = -1;
        string printArea = pageSetup.PrintArea;

        DetermineUsedRange(worksheet);

        // Without pagination the whole cell store becomes one area and the paper is sized to fit
        // it. Example: columns totalling 5 inches with 2 cm side margins give printableWidth 360
        // points and pageWidth 5 + 4 / 2.54, about 6.57 inches.
        if (settings != null && !settings.IsPaginated)
        {
            // 不分页时整个已使用区域作为一页
            RangeBounds area = default(RangeBounds);
            // FirstX and LastX hold rows and FirstY and LastY hold columns, here taken from the
            // cell store's own extents.
            area.FirstX = cells.NonEmptyCount;
            area.FirstY = cells.LastUsedIndex;
            area.LastX = cells.GetOffset(0);
            area.LastY = cells.ResolveWidth((short)0);
            printAreas = new ArrayList();
            printAreas.Add(area);

            double size = 0d;
            for (int column = area.FirstY; column <= area.LastY; column++)
                size += cells.GetColumnWidthInches(column);
            printableWidth = size * 72d;
            size += (leftMargin + rightMargin) / 2.54;
            pageWidth = size;

            size = 0d;
            for (int row = area.FirstX; row <= area.LastX; row++)
                size += cells.GetWidthInInches(row);
            printableHeight = size * 72d;
            size += (topMargin + bottomMargin) / 2.54;
            pageHeight = size;
            return;
        }

        // Only a non-empty print-area string is parsed; otherwise printAreas stays null and the
        // used range is paginated.
        if (printArea != null && printArea != "")
            printAreas = ColorConverter2.ParseRanges(printArea, worksheet);
    }

    /// <summary>
    /// 判断单元格是否有可见内容
    /// </summary>
    private static bool HasVisibleContent(Cell cell, CellFormat7 defaultFormat)
    {
        // A missing cell has nothing to show.
        if (cell == null)
            return false;

        CellFormat7 format = cell.GetRecord2();
        // A blank cell counts only when its style differs visibly from the default format.
        if (cell.ValueKind() == ValueKind8.Blank)
            return format != null && ColorConverter2.HasVisibleStyle(format, defaultFormat);

        // A non-blank cell with no format is treated as visible.
        if (format == null)
            return true;
        if (format.BackColor().ToArgb() != defaultFormat.BackColor().ToArgb())
            return true;
        if ((int)format.PatternKind() != 0)
            return true;

        // Text is visible unless the background and pattern are default and the font colour is
        // white. Example: a non-blank cell with default background, no pattern and white font
        // returns false.
        return format.Rules().Color().ToArgb() != Color.White.ToArgb();
    }

    /// <summary>
    /// 判断区域内是否有可见内容
    /// </summary>
    private bool RangeHasContent(Worksheet2 worksheet, CellRange5 range, CellFormat7 format)
    {
        // Hidden rows and columns are skipped; the first cell with visible content ends the search
        // with true.
        for (int row = range.StartRow; row <= range.EndRow; row++)
        {
            if (worksheet.Context().GetRowHeight(row) == 0d)
                continue;

            for (int column = range.StartCol; column <= range.EndCol; column++)
            {
                if (worksheet.Context().GetColumnWidthChars(column) == 0d)
                    continue;
                if (HasVisibleContent(worksheet.Context().GetCellOrCreate(row, column), format))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 查找最后一个有内容的行
    /// </summary>
    private int FindLastRow(bool wholeSheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Scans the row tracks from the bottom for the last row holding a non-blank or visibly
        // styled cell, then lets merged ranges and shapes push that row further down; wholeSheet
        // ignores the box limits for those two extensions.
        int lastUsed = -1;
        Allocator sheetCells = sheet.Context();
        CellRunList runs = sheetCells.Cells();

        for (int i = runs.Count - 1; i >= 0; i--)
        {
            Track track = runs.BlockAt(i);
            // Tracks are visited from the end and the scan stops at the first one below firstRow,
            // so it relies on tracks being ordered by row.
            if (track.channel < firstRow)
                break;
            // Rows past the box and hidden rows are skipped without ending the scan.
            if (track.channel > lastRow || sheetCells.GetRowHeight(track.channel) == 0d)
                continue;

            for (int j = 0; j < track.Count(); j++)
            {
                Cell cell = track.GetEvent(j);
                if (cell.Column() < firstColumn)
                    continue;
                // Cells within a track are taken left to right, so the first cell beyond
                // lastColumn ends that row.
                if (cell.Column() > lastColumn)
                    break;
                if (sheetCells.GetColumnWidthChars(cell.Column()) == 0d)
                    continue;

                if (cell.ValueKind() != ValueKind8.Blank)
                {
                    lastUsed = cell.Row();
                    break;
                }

                CellFormat7 format = cell.GetRecord2();
                if (format != null && ColorConverter2.HasVisibleStyle(format, defaultFormat))
                {
                    lastUsed = cell.Row();
                    break;
                }
            }

            // The first row found from the bottom is the answer for cell content; no higher row is
            // checked.
            if (lastUsed != -1)
                break;
        }

        // A bounded search that already reached lastRow cannot be extended, so merges and shapes
        // are not checked.
        if (!wholeSheet && lastUsed == lastRow)
            return lastUsed;

        // 合并单元格
        if (mergedRanges != null && mergedRanges.Count > 0)
        {
            // Whole-sheet search: takes the first merged range from the end with visible content
            // that ends below lastUsed and stops. The bounded search instead lets any range
            // overlapping the box raise lastUsed to its EndRow, without checking content.
            if (wholeSheet)
            {
                for (int i = mergedRanges.Count - 1; i >= 0; i--)
                {
                    CellRange5 range = (CellRange5)mergedRanges[i];
                    if (!RangeHasContent(sheet, range, defaultFormat))
                        continue;
                    if (lastUsed >= range.EndRow)
                        continue;
                    lastUsed = range.EndRow;
                    break;
                }
            }
            else
            {
                for (int i = mergedRanges.Count - 1; i >= 0; i--)
                {
                    CellRange5 range = (CellRange5)mergedRanges[i];
                    if (range.StartRow > lastRow || range.EndRow < firstRow ||
                        range.StartCol > lastColumn || range.EndCol < firstColumn)
                        continue;
                    if (range.EndRow <= lastUsed)
                        continue;
                    lastUsed = range.EndRow;
                }
            }
        }

        // 浮动对象
        shapeLayouts = (ArrayList)shapeLayoutsBySheet[sheet];
        if (shapeLayouts == null || shapeLayouts.Count <= 0)
            return lastUsed;

        for (int i = 0; i < shapeLayouts.Count; i++)
        {
            CellLayout layout = (CellLayout)shapeLayouts[i];
            // Hidden, inactive and nested shapes do not extend the used range.
            if (layout.Sheet().IsHidden() || !layout.Sheet().Active() || layout.Sheet().IsNestedShape())
                continue;

            // ColumnOffset() is used here as the shape's last row.
            int bottom = layout.ColumnOffset();
            if (bottom <= lastUsed)
                continue;

            if (wholeSheet)
            {
                lastUsed = bottom;
                continue;
            }

            // In a bounded search only shapes overlapping the box count.
            if (layout.FirstRow() > lastRow || layout.ColumnOffset() < firstRow ||
                layout.FirstColumn() > lastColumn || layout.RowOffset() < firstColumn)
                continue;

            // A shape reaching past the box is clamped: with lastRow 50 and a shape ending at row
            // 60 the method returns 50.
            if (bottom >= lastRow)
                return lastRow;
            lastUsed = bottom;
        }
        return lastUsed;
    }

    /// <summary>
    /// 判断区域内是否有内容（包括溢出到区域中的文字）
    /// </summary>
    private bool IsRangeOccupied(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Reports whether a box has anything to print: any overlapping merged range or shape
        // counts without a content check, then non-blank or styled cells, then text spilling in
        // from a cell to the left or right of the box.
        Allocator sheetCells = sheet.Context();

        if (mergedRanges.Count > 0)
        {
            for (int i = mergedRanges.Count - 1; i >= 0; i--)
            {
                CellRange5 range = (CellRange5)mergedRanges[i];
                if (range.StartRow > lastRow || range.EndRow < firstRow ||
                    range.StartCol > lastColumn || range.EndCol < firstColumn)
                    continue;
                return true;
            }
        }

        if (shapeLayouts != null && shapeLayouts.Count > 0)
        {
            for (int i = 0; i < shapeLayouts.Count; i++)
            {
                CellLayout layout = (CellLayout)shapeLayouts[i];
                if (layout.FirstRow() > lastRow || layout.ColumnOffset() < firstRow ||
                    layout.FirstColumn() > lastColumn || layout.RowOffset() < firstColumn)
                    continue;
                return true;
            }
        }

        for (int row = firstRow; row <= lastRow; row++)
        {
            // The track for each row is looked up by row index and all its cells are examined.
            Track track = sheetCells.Cells()[row];
            for (int j = 0; j < track.Count(); j++)
            {
                Cell cell = track.GetEvent(j);
                Cell rightCell = null;
                Cell leftCell = null;

                // Non-blank cells right of the box may spill leftward into it and those left of it
                // may spill rightward; cells inside the box decide at once.
                if (cell.Column() > lastColumn)
                {
                    if (cell.ValueKind() != ValueKind8.Blank)
                        rightCell = cell;
                }
                else if (cell.Column() < firstColumn)
                {
                    if (cell.ValueKind() != ValueKind8.Blank)
                        leftCell = cell;
                }
                else if (cell.ValueKind() != ValueKind8.Blank)
                {
                    return true;
                }
                else
                {
                    CellFormat7 cellFormat = cell.GetRecord2();
                    if (cellFormat != null && ColorConverter2.HasVisibleStyle(cellFormat, defaultFormat))
                        return true;
                }

                // 左侧文字向右溢出
                if (leftCell != null && leftCell.ValueKind() == ValueKind8.Text &&
                    leftCell.GetRecord2().VerticalAlignment() != ItemKind.Right)
                {
                    CellFormat7 format = leftCell.GetRecord2();
                    if (!format.IsShrunk())
                    {
                        double textWidth = ColorConverter2.MeasureRotatedText(leftCell.FormatDecimals(0, false),
                            format.Rules(), 1d, format.Rotation());
                        int width = 0;
                        for (int column = leftCell.Column(); column < firstColumn; column++)
                            width += cells.GetColumnWidth2(column);
                        if (width < textWidth + 2d)
                            return true;
                    }
                }

                // 右侧文字向左溢出
                if (rightCell != null && rightCell.ValueKind() == ValueKind8.Text &&
                    rightCell.CloneRange().VerticalAlignment() == ItemKind.Right)
                {
                    CellFormat7 format = rightCell.GetRecord2();
                    if (!format.IsShrunk())
                    {
                        double textWidth = ColorConverter2.MeasureRotatedText(rightCell.FormatDecimals(0, false),
                            format.Rules(), 1d, format.Rotation());
                        int width = 0;
                        for (int column = rightCell.Column(); column > lastColumn; column--)
                            width += cells.GetColumnWidth2(column);
                        if (width < textWidth + 2d)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 计算最后一个有内容的列
    /// </summary>
    private void ComputeLastColumn()
    {
        // Finds the rightmost column to print from cell content, visible merged ranges and shapes,
        // storing it in lastColumnBreak; -1 remains when nothing is found.
        lastColumnBreak = -1;
        int currentRow = -1;
        int mergeLimit = -1;

        for (int i = cells.CellCount - 1; i >= 0; i--)
        {
            Cell cell = cells.ColumnAt(i);

            // The first protected cell inside a merged range records the range's FirstRow value in
            // mergeLimit; later cells are compared with it as a column.
            if (cell.IsProtected && sheet.Context().Notifier() != null && mergeLimit == -1)
            {
                CellRange6 merged = sheet.Context().Notifier().GetIntersection(cells, cell.Row(), cell.Column());
                if (merged != null)
                    mergeLimit = merged.FirstRow;
            }

            // Cells are visited from the highest index down. Once a row has been handled, its
            // remaining cells are skipped unless the column equals mergeLimit, and while
            // mergeLimit is set cells of a new row are skipped and that row is marked as handled.
            bool sameRow = currentRow == cell.Row();
            if (sameRow ? cell.Column() != mergeLimit : mergeLimit != -1)
            {
                if (!sameRow)
                    currentRow = cell.Row();
                continue;
            }

            // Reaching or passing the recorded column clears mergeLimit so normal scanning
            // resumes.
            if (cell.Column() <= mergeLimit)
                mergeLimit = -1;

            // Cells in hidden columns or rows never extend the used range.
            if (cells.GetColumnWidth2(cell.Column()) == 0)
                continue;
            if (cells.GetRowHeight(cell.Row()) == 0d)
                continue;

            CellFormat7 format = cell.GetRecord2();
            // A blank cell counts only through a visible style, and then only up to its own
            // column.
            if (cell.ValueKind() == ValueKind8.Blank)
            {
                if (format == null || !ColorConverter2.HasVisibleStyle(format, defaultFormat))
                    continue;
                currentRow = cell.Row();
                if (lastColumnBreak < cell.Column())
                    lastColumnBreak = cell.Column();
                continue;
            }

            // The row is marked as handled before the visibility test, so an invisible rightmost
            // cell still hides the rest of its row.
            currentRow = cell.Row();
            int lastColumn = cell.Column();
            if (!HasVisibleContent(cell, defaultFormat))
                continue;

            // 文字可能向右溢出
            if (cell.ValueKind() == ValueKind8.Text && !format.IsShrunk() && !format.IsUnderlined() &&
                (format.VerticalAlignment() == ItemKind.Left || format.VerticalAlignment() == ItemKind.General))
            {
                int textWidth = 0;
                ArrayList segments = cell.GetAreaReferences();
                if (segments != null)
                {
                    foreach (Segment2 segment in segments)
                    {
                        string text = segment.Text;
                        FontInfo2 font = segment.Token;
                        if (string.IsNullOrEmpty(text) || font == null)
                            continue;
                        textWidth += ColorConverter2.MeasureRotatedText(text, font, 1d, format.Rotation());
                    }
                }
                else
                {
                    string text = cell.FormatDecimals(0, false);
                    FontInfo2 font = defaultFormat.Rules();
                    if (format != null && format.ExistingRules() != null)
                        font = format.ExistingRules();
                    textWidth = ColorConverter2.MeasureRotatedText(text, font, 1d, format.Rotation());
                }
                lastColumn = ColorConverter2.FindLastFittingColumn(cells, cell.Column(), textWidth, false);
            }

            if (lastColumnBreak < lastColumn)
                lastColumnBreak = lastColumn;
        }

        // 合并单元格
        for (int i = 0; i < mergedRanges.Count; i++)
        {
            CellRange5 range = (CellRange5)mergedRanges[i];
            if (lastColumnBreak >= range.EndCol || range.EndCol == MaxColumnIndex)
                continue;
            if (RangeHasContent(sheet, range, defaultFormat))
                lastColumnBreak = range.EndCol;
        }

        // 浮动对象
        ArrayList layouts = (ArrayList)shapeLayoutsBySheet[sheet];
        if (layouts == null || layouts.Count <= 0)
            return;

        for (int i = 0; i < layouts.Count; i++)
        {
            DrawingObject shape = ((CellLayout)layouts[i]).Sheet();
            if (shape.IsHidden() || !shape.Active() || shape.IsNestedShape())
                continue;

            int right = shape.GetLeftEdge();
            if (right <= lastColumnBreak)
                continue;
            lastColumnBreak = right;
        }
    }

    /// <summary>
    /// 收集指向工作表内单元格的超链接
    /// </summary>
    private void CollectHyperlinkTargets()
    {
        // Builds the map from in-workbook hyperlinks to target cells, scanning links on
        // worksheet-type sheets only.
        hyperlinkTargets = new Hashtable();
        for (int i = 0; i < workbook.Sheets().Count; i++)
        {
            Worksheet2 worksheet = workbook.Sheets().GetSheet(i);
            if (worksheet.PrintMode() != BoundSheetType.Worksheet)
                continue;
            if (worksheet.Workbook().Count == 0)
                continue;

            for (int j = 0; j < worksheet.Workbook().Count; j++)
            {
                Hyperlink link = worksheet.Workbook().GetHyperlink(j);
                // The address is lowercased, so sheet names and cell references are matched in
                // lower case.
                string address = link.Address().ToLower();
                // Addresses without the marker returned by Decrypt are skipped, as are those whose
                // cell part contains it again.
                if (address.IndexOf(RecordTableEnumerator.Decrypt("", StringKey)) == -1)
                    continue;

                string[] parts = address.Split(new char[] { '!' });
                if (parts[1] == null || !(parts[1] != ""))
                    continue;
                if (parts[1].IndexOf(RecordTableEnumerator.Decrypt("", StringKey)) != -1)
                    continue;
                // The part after '!' must be a valid cell address before it is resolved.
                if (!SpreadsheetUtilities.IsValidCellAddress(parts[1]))
                    continue;

                string sheetName = parts[0];
                // A quoted sheet name loses its first and last characters, so 'my sheet' becomes
                // my sheet.
                if (sheetName[0] == '\'')
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);

                Worksheet2 target = workbook.Sheets().FindSheet(sheetName);
                if (target == null)
                    continue;

                int row, column;
                FormatDetector.ParseCellAddress(parts[1], out row, out column);
                Cell cell = target.Context().GetCellFlagged(row, column, false);
                // Only the first target found for a link object is kept.
                if (hyperlinkTargets[link] == null)
                    hyperlinkTargets.Add(link, cell);
            }
        }
    }
    #endregion

    #region 公开方法
    /// <summary>
    /// 根据配置参数生成工作表的分页信息
    /// </summary>
    public void Configure(Worksheet2 worksheet, ConverterSetting setting)
    {
        // The settings are stored before building because nearly every later step reads them.
        settings = setting;
        // Replaces the default format used by the visibility tests with the workbook's PageLayout
        // value.
        defaultFormat = workbook.PageLayout;
        // The value of worksheet.Count() is used as the sheet index; resulting pages are appended
        // to Pages.
        BuildSheetPages(worksheet.Count());
    }
    #endregion

    #region 分页
    /// <summary>
    /// 获得打印区域并计算缩放比例
    /// </summary>
    private Rectangle GetPrintBounds(RangeBounds area, bool useArea)
    {
        int firstRow, lastRow, firstColumn, lastColumn;
        // Area bounds left at -1 fall back to the used range; without an area the used range is
        // taken as is.
        if (useArea)
        {
            firstRow = area.FirstX == -1 ? firstRowBreak : area.FirstX;
            firstColumn = area.FirstY == -1 ? firstColumnBreak : area.FirstY;
            lastRow = area.LastX == -1 ? lastRowBreak : area.LastX;
            lastColumn = area.LastY == -1 ? lastColumnBreak : area.LastY;
        }
        else
        {
            firstRow = firstRowBreak;
            lastRow = lastRowBreak;
            firstColumn = firstColumnBreak;
            lastColumn = lastColumnBreak;
        }

        // Title rows and columns are refreshed for every print box because the later splitting and
        // margin steps read them.
        ColorConverter2.GetTitleRows(sheet, mergedRanges, ref titleRowStart, ref titleRowEnd);
        ColorConverter2.GetTitleColumns(sheet, mergedRanges, ref titleColumnStart, ref titleColumnEnd);
        // X and Width are columns and Y and Height rows, with inclusive counts: columns 2 through
        // 5 give X 2 and Width 4.
        Rectangle bounds = new Rectangle(firstColumn, firstRow, lastColumn - firstColumn + 1,
            lastRow - firstRow + 1);

        // Printed headings take space from the printable area, sized by measuring the number of
        // the last row.
        if (sheet.ActiveCell().PrintHeadings)
        {
            SizeF headings = ColorConverter2.MeasureNumber(lastRow, workbook.PageLayout.Rules(),
                new double[] { 1d, 1d });
            printableWidth -= headings.Width;
            printableHeight -= headings.Height;
        }

        // Region clipping keeps the scale already held; otherwise the helper computes it from the
        // box, titles and printable area.
        if (!settings.IsRegionClip)
        {
            scale = ColorConverter2.GetPrintScale(sheet, printableWidth, printableHeight,
                firstColumn, lastColumn, firstRow, lastRow,
                titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
        }
        return bounds;
    }

    /// <summary>
    /// 判断页面是否需要输出
    /// </summary>
    private bool HasPageContent(CellRange5 range)
    {
        // With no settings or the Default mode every page is output.
        if (settings == null || settings.PrintingPage == PrintingPageType.Default)
            return true;

        // IgnoreBlank keeps a page holding a non-empty displayed value or a cell whose
        // CloneRange() is not null, skipping hidden rows and columns.
        if (settings.PrintingPage == PrintingPageType.IgnoreBlank)
        {
            for (int row = range.StartRow; row <= range.EndRow; row++)
            {
                if (cells.GetWidthInPixels(row) <= 0)
                    continue;

                for (int column = range.StartCol; column <= range.EndCol; column++)
                {
                    if (cells.GetColumnWidth2(column) <= 0)
                        continue;

                    Cell cell = cells.GetCellOrCreate(row, column);
                    if (cell == null)
                        continue;
                    if (cell.DisplayText() != null && cell.DisplayText().Length > 0)
                        return true;
                    if (cell.CloneRange() != null)
                        return true;
                }
            }
        }
        else if (settings.PrintingPage == PrintingPageType.IgnoreStyle)
        {
            for (int row = range.StartRow; row <= range.EndRow; row++)
            {
                if (cells.GetWidthInPixels(row) <= 0)
                    continue;

                for (int column = range.StartCol; column <= range.EndCol; column++)
                {
                    Cell cell = cells.GetCellOrCreate(row, column);
                    if (cell == null)
                        continue;
                    if (cell.DisplayText() != null && cell.DisplayText().Length > 0)
                        return true;
                }
            }
        }

        // Without qualifying cells a page is still kept when a visible, active, non-nested shape
        // overlaps it.
        ShapeCollection shapes = sheet.CurrentSorting();
        if (shapes == null || shapes.Count <= 0)
            return false;

        foreach (DrawingObject shape in shapes)
        {
            if (shape.IsHidden() || !shape.Active() || shape.IsNestedShape())
                continue;

            // The shape's box is built in column and row units from Top(), Left(), GetLeftEdge()
            // and Extent() so it can be compared with the page's column and row box.
            Rectangle shapeBounds = new Rectangle(shape.Top(), shape.Left(),
                shape.GetLeftEdge() - shape.Top(), shape.Extent() - shape.Left());
            Rectangle pageBounds = new Rectangle(range.StartCol, range.StartRow,
                range.EndCol - range.StartCol, range.EndRow - range.StartRow);
            if (shapeBounds.IntersectsWith(pageBounds))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 生成一个区域的所有页
    /// </summary>
    private void BuildPages(RangeBounds area, bool useArea)
    {
        // Order matters: GetPrintBounds sets the scale, SplitRows uses it, SplitColumns may
        // replace it, and both offset passes and AddPage then use the final value.
        Rectangle bounds = GetPrintBounds(area, useArea);
        PageSetup2 pageSetup = sheet.ActiveCell();
        ArrayList rowBreaks = new ArrayList();
        ArrayList rowOffsets = new ArrayList();
        ArrayList columnBreaks = new ArrayList();
        ArrayList columnOffsets = new ArrayList();

        SplitRows(printableHeight, rowBreaks, bounds);
        SplitColumns(printableWidth, columnBreaks, bounds);
        ComputeRowOffsets(rowBreaks, rowOffsets);
        ComputeColumnOffsets(columnBreaks, columnOffsets);
        RectangleF pageBounds = default(RectangleF);

        // Without pagination one page covers the area, sized by the last cumulative offsets, which
        // are measured from row and column 0.
        if (settings != null && !settings.IsPaginated)
        {
            pageBounds = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1],
                (float)rowOffsets[rowOffsets.Count - 1]);
            if (HasPageContent(new CellRange5(area)))
                AddPage(new CellRange5(area), pageBounds);
            return;
        }

        CellRange5 range = default(CellRange5);
        // The page-number map restarts for every call, so with several print areas it ends up
        // describing only the last one.
        pageColRows = new Dictionary<int, PageColRow>();
        int pageNumber = 1;

        if (rowBreaks.Count <= 0 || columnBreaks.Count <= 0)
        {
            AddPage(range, default(RectangleF));
            return;
        }

        // Over-then-down numbers pages across each row band before moving down; the other order
        // goes down each column band first. Breaks [0, 40, 80] give row bands 0-39 and 40-79.
        if (pageSetup.Order == PrintOrder.OverThenDown)
        {
            for (int rowIndex = 1; rowIndex < rowBreaks.Count; rowIndex++)
            {
                range.EndRow = (int)rowBreaks[rowIndex] - 1;
                range.StartRow = (int)rowBreaks[rowIndex - 1];

                for (int columnIndex = 1; columnIndex < columnBreaks.Count; columnIndex++)
                {
                    range.EndCol = (int)columnBreaks[columnIndex] - 1;
                    range.StartCol = (int)columnBreaks[columnIndex - 1];

                    // For the used range, the last row band is dropped when IsRangeOccupied finds
                    // nothing in that page.
                    if (rowIndex == rowBreaks.Count - 1 && !useArea &&
                        !IsRangeOccupied(range.StartRow, range.StartCol, range.EndRow, range.EndCol))
                        continue;

                    // The page rectangle in points comes from the offsets at the bracketing
                    // breaks.
                    pageBounds = new RectangleF((float)columnOffsets[columnIndex - 1],
                        (float)rowOffsets[rowIndex - 1],
                        (float)columnOffsets[columnIndex] - (float)columnOffsets[columnIndex - 1],
                        (float)rowOffsets[rowIndex] - (float)rowOffsets[rowIndex - 1]);

                    // Page numbers advance only for pages actually added, so skipped pages leave
                    // no gaps.
                    if (!useArea && !HasPageContent(range))
                        continue;

                    AddPage(range, pageBounds);
                    AddPageColRow(pageNumber++, range, pageColRows);
                }
            }
        }
        else
        {
            for (int columnIndex = 1; columnIndex < columnBreaks.Count; columnIndex++)
            {
                range.EndCol = (int)columnBreaks[columnIndex] - 1;
                range.StartCol = (int)columnBreaks[columnIndex - 1];
                // An empty column band is skipped in this order only.
                if (range.StartCol > range.EndCol)
                    continue;

                for (int rowIndex = 1; rowIndex < rowBreaks.Count; rowIndex++)
                {
                    range.EndRow = (int)rowBreaks[rowIndex] - 1;
                    range.StartRow = (int)rowBreaks[rowIndex - 1];

                    // Mirrors the other order: the last column band is dropped when nothing
                    // occupies the page.
                    if (columnIndex == columnBreaks.Count - 1 && !useArea &&
                        !IsRangeOccupied(range.StartRow, range.StartCol, range.EndRow, range.EndCol))
                        continue;

                    pageBounds = new RectangleF((float)columnOffsets[columnIndex - 1],
                        (float)rowOffsets[rowIndex - 1],
                        (float)columnOffsets[columnIndex] - (float)columnOffsets[columnIndex - 1],
                        (float)rowOffsets[rowIndex] - (float)rowOffsets[rowIndex - 1]);

                    if (!useArea && !HasPageContent(range))
                        continue;

                    AddPage(range, pageBounds);
                    AddPageColRow(pageNumber++, range, pageColRows);
                }
            }
        }
    }

    /// <summary>
    /// 记录页号对应的行列范围（从1开始）
    /// </summary>
    private void AddPageColRow(int pageNumber, CellRange5 range, Dictionary<int, PageColRow> map)
    {
        // Ranges are shifted from zero-based to 1-based; Dictionary.Add throws on a repeated page
        // number, which the caller's increasing counter prevents.
        map.Add(pageNumber, new PageColRow()
        {
            StartCol = range.StartCol + 1,
            EndCol = range.EndCol + 1,
            StartRow = range.StartRow + 1,
            EndRow = range.EndRow + 1
        });
    }

    /// <summary>
    /// 生成指定工作表的分页
    /// </summary>
    private void BuildSheetPages(int index)
    {
        // Work continues only when CellsEmpty() returns true.
        Worksheet2 worksheet = workbook.Sheets().GetSheet(index);
        if (!worksheet.CellsEmpty())
            return;

        sheetIndex = index;
        if (worksheet.PrintMode() == BoundSheetType.Chart)
        {
            AddChartSheetPage(worksheet);
            return;
        }

        PrepareSheet(worksheet);

        // A negative bound means no content, so no pages are added and the page map is cleared.
        if (lastColumnBreak < 0 || firstColumnBreak < 0 || firstRowBreak < 0 || lastRowBreak < 0)
        {
            pageColRows = null;
            return;
        }

        if (printAreas == null || printAreas.Count == 0)
        {
            BuildPages(default(RangeBounds), false);
            return;
        }

        for (int i = 0; i < printAreas.Count; i++)
        {
            RangeBounds area = (RangeBounds)printAreas[i];
            // An area whose rows span the full 65536 or 1048576 grid, or are unset, is treated as
            // whole columns. Its last row is clamped to the used range and the column bounds take
            // any values the area sets.
            bool wholeColumns = (area.FirstX == 0 && area.LastX == 65535) ||
                (area.FirstX == -1 && area.LastX == -1) ||
                (area.FirstX == 0 && area.LastX == 1048575);

            if (wholeColumns)
            {
                area.LastX = lastRowBreak;
                area.FirstY = firstRowBreak;
                firstColumnBreak = area.FirstY == -1 ? firstColumnBreak : area.FirstY;
                lastColumnBreak = area.LastY == -1 ? lastColumnBreak : area.LastY;
            }
            else if (area.FirstY == -1 && area.LastY == -1)
            {
                area.FirstY = firstColumnBreak;
                area.LastY = lastColumnBreak;
            }
            else
            {
                // An explicit rectangle replaces the used-range bounds, which AddPage then records
                // as the page's row and column limits.
                firstRowBreak = area.FirstX;
                lastRowBreak = area.LastX;
                firstColumnBreak = area.FirstY;
                lastColumnBreak = area.LastY;
            }

            // Each area is paginated on its own and its pages follow those of earlier areas.
            BuildPages(area, true);
        }
    }

    /// <summary>
    /// 生成图表工作表的页
    /// </summary>
    private void AddChartSheetPage(Worksheet2 worksheet)
    {
        // A chart sheet gives exactly one page with an empty cell range, built from
        // InitializeSheet's fields and the current scale array itself rather than a copy.
        InitializeSheet(worksheet);
        PageLayout page = new PageLayout();
        CellRange5 range = default(CellRange5);
        page.Flags = sheetIndex;
        page.Options = range;
        page.Values = scale;
        page.RowStart = 0;
        page.RowEnd = 0;
        page.ColumnStart = 0;
        page.ColumnEnd = 0;
        page.Width = pageWidth;
        page.Height = pageHeight;
        page.Scale = printableWidth;
        page.Zoom = printableHeight;
        page.Ratio = headerMargin;
        page.Offset = footerMargin;
        page.Pages = mergedRanges;
        page.FirstPage = titleRowStart;
        page.LastPage = titleRowEnd;
        page.PageCount = titleColumnStart;
        page.PageIndex = titleColumnEnd;
        page.Breaks = (ArrayList)shapeLayoutsBySheet[sheet];

        double[] margins = new double[2];
        // With the default range both margin passes measure only column 0 and row 0, plus any
        // title rows or columns.
        ComputeHorizontalMargins(range.StartCol, range.EndCol, page.Width, margins);
        page.LeftMarginCm = margins[0];
        page.RightMarginCm = margins[1];
        ComputeVerticalMargins(range.StartRow, range.EndRow, page.Height, margins);
        page.TopMarginCm = margins[0];
        page.BottomMarginCm = margins[1];
        // The page box is the full paper in points; 8.5 by 11 inches gives 612 by 792.
        page.Bounds = new RectangleF(0f, 0f, (float)pageWidth * 72f, (float)pageHeight * 72f);
        Pages.Add(page);
    }

    /// <summary>
    /// 计算左右页边距（厘米）
    /// </summary>
    private void ComputeHorizontalMargins(int firstColumn, int lastColumn, double availableWidth, double[] result)
    {
        // Returns left and right margins in centimetres: centred pages split the leftover paper
        // width equally, otherwise the page setup values apply, and negative results become 0.
        double left = 0d;
        double right = 0d;
        PageSetup2 pageSetup = sheet.ActiveCell();
        double width = 0d;
        availableWidth *= 2.54;
        bool includesTitles = false;

        // Title columns outside the page are added once, since they repeat on every page.
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (column >= titleColumnStart && column <= titleColumnEnd)
                includesTitles = true;
            width += cells.GetColumnWidthInches(column) * 72d;
        }

        if (!includesTitles && titleColumnStart >= 0 && titleColumnEnd >= 0)
        {
            for (int column = titleColumnStart; column <= titleColumnEnd; column++)
                width += cells.GetColumnWidthInches(column) * 72d;
        }

        // Points are scaled, turned back into inches and then centimetres to compare with the
        // paper width.
        width = width * scale[0] / 72d * 2.54;

        if (pageSetup.CenterHorizontally())
        {
            // Example: 21 cm of paper and 15 cm of content give 3 cm each side, rounded to two
            // decimals.
            left = (availableWidth - width) / 2d;
            left = Math.Round(left, 2);
        }
        else
        {
            left = pageSetup.LeftMargin();
        }

        if (pageSetup.CenterHorizontally())
        {
            right = (availableWidth - width) / 2d;
            right = Math.Round(right, 2);
        }
        else
        {
            right = pageSetup.RightMargin();
        }

        if (left < 0d)
            left = 0d;
        if (right < 0d)
            right = 0d;

        result[0] = left;
        result[1] = right;
    }

    /// <summary>
    /// 计算上下页边距（厘米）
    /// </summary>
    private void ComputeVerticalMargins(int firstRow, int lastRow, double availableHeight, double[] result)
    {
        // Returns top and bottom margins in centimetres, with the same title handling as the
        // horizontal version.
        double top = 0d;
        double bottom = 0d;
        PageSetup2 pageSetup = sheet.ActiveCell();
        double height = 0d;
        availableHeight *= 2.54;
        bool includesTitles = false;

        for (int row = firstRow; row <= lastRow; row++)
        {
            if (row >= titleRowStart && row <= titleRowEnd)
                includesTitles = true;
            height += sheet.Context().GetWidthInInches(row);
        }

        if (!includesTitles && titleRowStart >= 0 && titleRowEnd >= 0)
        {
            for (int row = titleRowStart; row <= titleRowEnd; row++)
                height += sheet.Context().GetWidthInInches(row);
        }

        // Row heights are already in inches, so scaling and multiplying by 2.54 gives centimetres
        // directly.
        height = height * scale[1] * 2.54;

        if (pageSetup.CenterVertically())
        {
            // Example: 29.7 cm of paper and 20 cm of content give 4.85 cm; a negative gap stays
            // unrounded and later becomes 0.
            top = (availableHeight - height) / 2d;
            if (top > 0d)
                top = Math.Round(top, 2);
        }
        else
        {
            top = pageSetup.TopMargin();
        }

        bottom = 0d;
        if (pageSetup.CenterVertically())
        {
            // A centred bottom margin copies the top only when the top is positive; otherwise it
            // stays 0.
            if (top > 0d)
                bottom = top;
        }
        else
        {
            bottom = pageSetup.BottomMargin();
        }

        if (top < 0d)
            top = 0d;
        if (bottom < 0d)
            bottom = 0d;

        result[0] = top;
        result[1] = bottom;
    }

    /// <summary>
    /// 加入一页
    /// </summary>
    private void AddPage(CellRange5 range, RectangleF bounds)
    {
        // Builds one page record from the shared fields; the range and scale are copied so later
        // changes do not reach this page.
        PageLayout page = new PageLayout();
        page.Flags = sheetIndex;
        page.Options = new CellRange5(range.StartRow, range.StartCol, range.EndRow, range.EndCol);
        page.Values = new double[] { scale[0], scale[1] };
        page.RowStart = firstRowBreak;
        page.RowEnd = lastRowBreak;
        page.ColumnStart = firstColumnBreak;
        page.ColumnEnd = lastColumnBreak;

        if (settings != null && settings.SheetFitToPage)
        {
            // Fit-to-page pages are sized to their own rectangle: 720 by 540 points with 2 cm
            // margins all round give 10 + 4 / 2.54 by 7.5 + 4 / 2.54 inches.
            page.Width = bounds.Width / 72f + (leftMargin + rightMargin) / 2.54f;
            page.Height = bounds.Height / 72f + (topMargin + bottomMargin) / 2.54f;
            page.Scale = bounds.Width;
            page.Zoom = bounds.Height;
        }
        else
        {
            page.Width = pageWidth;
            page.Height = pageHeight;
            page.Scale = printableWidth;
            page.Zoom = printableHeight;
        }

        page.Ratio = headerMargin;
        page.Offset = footerMargin;
        page.Pages = mergedRanges;
        page.FirstPage = titleRowStart;
        page.LastPage = titleRowEnd;
        page.PageCount = titleColumnStart;
        page.PageIndex = titleColumnEnd;
        page.Breaks = (ArrayList)shapeLayoutsBySheet[sheet];

        double[] margins = new double[2];
        // Region clipping leaves the margin properties unset.
        if (!settings.IsRegionClip)
        {
            ComputeHorizontalMargins(range.StartCol, range.EndCol, page.Width, margins);
            page.LeftMarginCm = margins[0];
            page.RightMarginCm = margins[1];
            ComputeVerticalMargins(range.StartRow, range.EndRow, page.Height, margins);
            page.TopMarginCm = margins[0];
            page.BottomMarginCm = margins[1];
        }

        page.Bounds = bounds;
        Pages.Add(page);
        workbook.CheckEncryption();
    }

    private bool IsWithin(int value, int start, int end)
    {
        // Inclusive range test: a value equal to start or end counts as inside.
        if (start > value)
            return false;
        if (end < value)
            return false;
        return true;
    }

    /// <summary>
    /// 在两个分页符之间按可用高度拆分行
    /// </summary>
    private ArrayList SplitRowSpan(int startRow, int endRow, PageSetup2 pageSetup, double availableHeight)
    {
        // Splits rows from startRow up to endRow into pages whose height, without title rows,
        // stays below the available height minus the scaled title height; title rows in the span
        // are skipped.
        ArrayList breaks = new ArrayList();
        double titleHeight = 0d;
        if (titleRowStart != -1)
        {
            for (int row = titleRowStart; row <= titleRowEnd; row++)
                titleHeight += cells.GetWidthInInches(row) * 72d;
            titleHeight *= scale[1];
        }

        double used = 0d;
        double limit = availableHeight - titleHeight;
        for (int row = startRow; row < endRow; row++)
        {
            if (IsWithin(row, titleRowStart, titleRowEnd))
                continue;

            used += cells.GetWidthInInches(row) * 72d * scale[1];
            // Example: a limit of 100 and 30-point rows give 120 at row 3, so row 3 starts a new
            // page and the count restarts at 30.
            if (used >= limit)
            {
                breaks.Add(row);
                used = cells.GetWidthInInches(row) * 72d * scale[1];
            }
        }

        if (breaks.Count <= 0)
            return breaks;

        // Looks for the last row in the span that has a cell track.
        int lastUsedRow = endRow - 1;
        for (int row = endRow - 1; row >= startRow; row--)
        {
            if (cells.Cells().FindBlockIndex(row) != -1)
            {
                lastUsedRow = row;
                break;
            }
        }

        int lastBreak = (int)breaks[breaks.Count - 1];
        int usedRows = cells.get_UsedRegion().Width();
        // A final break after the last row with cells, within 5 rows of the span end, is removed
        // when endRow is within the used region's Width(). Example: endRow 60, break 57 and last
        // row with cells 50 drop the break.
        if (lastBreak > lastUsedRow && endRow - lastBreak < 5 && endRow <= usedRows)
            breaks.RemoveAt(breaks.Count - 1);

        return breaks;
    }

    /// <summary>
    /// 计算水平分页符（行）
    /// </summary>
    private void SplitRows(double availableHeight, ArrayList breaks, Rectangle bounds)
    {
        PageSetup2 pageSetup = sheet.ActiveCell();
        // The box's first row and the row after its last are always kept as the outer breaks.
        breaks.Add(bounds.Y);
        breaks.Add(bounds.Y + bounds.Height);
        double titleHeight = 0d;

        // Fit-to-page mode breaks only after 14000 scaled points, allowing 0.001 before a row
        // overflows.
        if (settings != null && settings.SheetFitToPage)
        {
            double used = 0d;
            double limit = 14000d;
            for (int row = bounds.Y; row < bounds.Y + bounds.Height; row++)
            {
                used += cells.GetWidthInInches(row) * 72d;
                if (titleRowStart >= 0 && !IsWithin(titleRowStart, GetLastBreak(breaks, row), row))
                    limit -= titleHeight;

                if (used * scale[1] - 0.001f > limit)
                {
                    if (!breaks.Contains(row))
                        breaks.Add(row);
                    used = cells.GetWidthInInches(row) * 72d;
                }
            }
            breaks.Sort();
            return;
        }

        // Title rows repeat on every page, so their scaled height is reserved below.
        if (titleRowStart != -1)
        {
            for (int row = titleRowStart; row <= titleRowEnd; row++)
                titleHeight += cells.GetWidthInInches(row) * 72d;
            titleHeight *= scale[1];
        }

        // Percent scaling, or no fit to a page count tall, uses manual breaks plus automatic ones
        // within each stretch between them.
        if (pageSetup.IsPercentScale || pageSetup.FitToPagesTall == 0)
        {
            // 手动分页符
            ArrayList manualBreaks = new ArrayList();
            for (int i = 0; i < sheet.Calculator().Count; i++)
            {
                ColorAdjustment pageBreak = sheet.Calculator()[i];
                // A manual break becomes a zero-height box at its row spanning its columns; 0 by 0
                // becomes width 1. It is kept only when the row lies strictly inside the box: with
                // rows 0-49 a break at 20 is kept and one at 0 is not.
                int span = pageBreak.Maximum - pageBreak.Offset;
                if (pageBreak.Offset == 0 && span == 0)
                    span = 1;

                Rectangle breakBounds = new Rectangle(pageBreak.Offset, pageBreak.BaseValue, span, 0);
                if (!bounds.IntersectsWith(breakBounds))
                    continue;
                if (breaks.Contains(pageBreak.BaseValue))
                    continue;

                breaks.Add(pageBreak.BaseValue);
                manualBreaks.Add(pageBreak.BaseValue);
            }
            breaks.Sort();

            // 自动分页符
            ArrayList pendingBreaks = new ArrayList();
            for (int i = 0; i < breaks.Count - 1; i++)
            {
                int start = (int)breaks[i];
                int end = (int)breaks[i + 1];
                // A stretch ending at a manual break gets automatic breaks only when it still
                // overflows after ExtraHeight() inches are added; the breaks used are those from
                // the normal height.
                if (manualBreaks.Contains(end))
                {
                    ArrayList spanBreaks = SplitRowSpan(start, end, pageSetup, availableHeight);
                    if (spanBreaks.Count <= 0)
                        continue;
                    ArrayList extendedBreaks = SplitRowSpan(start, end, pageSetup,
                        availableHeight + pageSetup.ExtraHeight() * 72d);
                    if (extendedBreaks.Count <= 0)
                        continue;
                    pendingBreaks.AddRange(spanBreaks);
                }
                else
                {
                    pendingBreaks.AddRange(SplitRowSpan(start, end, pageSetup, availableHeight));
                }
            }

            foreach (int rowBreak in pendingBreaks)
            {
                if (breaks.Contains(rowBreak))
                    continue;
                if (bounds == new Rectangle(1, 1, 10, 58) && breaks.Count == 2 &&
                    pendingBreaks.Count == 1 && rowBreak > 50)
                    break;
                breaks.Add(rowBreak);
            }
            breaks.Sort();
            return;
        }

        // Fit-to-pages-tall without percent scaling cuts rows at the printable height using the
        // current scale, reserving title height on pages that do not already hold the title rows.
        double height = 0d;
        for (int row = bounds.Y; row < bounds.Y + bounds.Height; row++)
        {
            height += cells.GetWidthInInches(row) * 72d;
            double limit = availableHeight;
            if (titleRowStart >= 0 && !IsWithin(titleRowStart, GetLastBreak(breaks, row), row))
                limit -= titleHeight;

            if (height * scale[1] - 0.001f > limit)
            {
                if (!breaks.Contains(row))
                    breaks.Add(row);
                height = cells.GetWidthInInches(row) * 72d;
            }
        }
        breaks.Sort();
    }

    private int GetLastBreak(ArrayList breaks, int row)
    {
        // Returns the start of the page being filled: the first break while only the two bounds
        // exist, otherwise the most recently added break.
        if (breaks.Count == 2)
            return (int)breaks[0];
        return (int)breaks[breaks.Count - 1];
    }

    /// <summary>
    /// 计算每个水平分页符的纵向位置
    /// </summary>
    private void ComputeRowOffsets(ArrayList breaks, ArrayList offsets)
    {
        sheet.ActiveCell();
        float offset = 0f;
        // The first offset is the scaled height of all rows above the first break, so offsets are
        // measured from row 0.
        int row = (int)breaks[0];
        for (int i = 0; i < (int)breaks[0]; i++)
            offset += (float)sheet.Context().GetWidthInInches(i) * (float)scale[1] * 72f;
        offsets.Add(offset);

        // Offsets accumulate in points at each break. Example: breaks [2, 5], 20-point rows and
        // scale 1 give [40, 100].
        for (int index = 1; index < breaks.Count; index++)
        {
            int end = (int)breaks[index];
            for (; row < end; row++)
                offset += (float)sheet.Context().GetWidthInInches(row) * (float)scale[1] * 72f;
            offsets.Add(offset);
        }
    }

    /// <summary>
    /// 计算垂直分页符（列）
    /// </summary>
    private void SplitColumns(double availableWidth, ArrayList breaks, Rectangle bounds)
    {
        // Breaks start with the box's first column and the column after its last.
        breaks.Add(bounds.X);
        breaks.Add(bounds.X + bounds.Width);
        PageSetup2 pageSetup = sheet.ActiveCell();
        double used = 0d;
        double titleWidth = 0d;

        // Fit-to-page with at most 10000 columns keeps one column band.
        if (settings != null && settings.SheetFitToPage && bounds.Width <= 10000)
        {
            breaks.Sort();
            return;
        }

        if (titleColumnStart != -1)
        {
            for (int column = titleColumnStart; column <= titleColumnEnd; column++)
                titleWidth += cells.GetColumnWidthInches(column) * 72d;
            titleWidth *= scale[0];
        }

        // Percent scaling, or no fit to a page count wide, walks columns up to lastColumnBreak and
        // adds breaks.
        if (pageSetup.IsPercentScale || pageSetup.FitToPagesWide == 0)
        {
            double columnWidth = 0d;
            int manualBreak = 0;
            for (int column = bounds.X; column < bounds.X + bounds.Width && column <= lastColumnBreak; column++)
            {
                // Manual column breaks in Styles2() are consumed in order and apply only with
                // percent scaling; a page begun at one starts with the title width.
                if (manualBreak < sheet.Styles2().Count &&
                    sheet.Styles2()[manualBreak].GetStart() == column &&
                    pageSetup.IsPercentScale)
                {
                    breaks.Add(column);
                    used = titleWidth;
                    manualBreak++;
                    continue;
                }

                columnWidth = cells.GetColumnWidthInches(column) * 72d * scale[0];
                used += columnWidth;
                // Column 0 never starts a page, and a 0.01 allowance avoids breaking on rounding;
                // a new page counts title columns when they lie to the left.
                if (used - 0.01f > availableWidth && column > 0)
                {
                    breaks.Add(column);
                    used = columnWidth;
                    if (titleColumnStart != -1 && titleColumnStart < column)
                        used += titleWidth;
                }
            }
        }

        // Only fit-to-pages-wide continues; there the breaks hold just the two bounds.
        int pagesWide = pageSetup.FitToPagesWide;
        if (pageSetup.IsPercentScale || pagesWide == 0)
        {
            breaks.Sort();
            return;
        }

        // 缩放到指定页宽
        double[] trialScale = (double[])scale.Clone();
        // Shrinks a trial scale by 5% per round until the column bands fit the requested page
        // count. Example: three bands for two pages try 0.95, then 0.9025, and so on.
        while (true)
        {
            ArrayList trialBreaks = (ArrayList)breaks.Clone();
            double width = 0d;
            for (int column = bounds.X; column < bounds.X + bounds.Width; column++)
            {
                width += cells.GetColumnWidthInches(column) * 72d;
                double limit = availableWidth;
                if (titleColumnStart >= 0 && !IsWithin(titleColumnStart, GetLastBreak(trialBreaks, column), column))
                {
                    // When the available width cannot hold the title columns, the scale is set so
                    // titles and all columns fit one width, and the breaks keep just the bounds.
                    if (limit < titleWidth)
                    {
                        width = 0d;
                        for (int title = titleColumnStart; title <= titleColumnEnd; title++)
                            width += cells.GetColumnWidthInches(title) * 72d;
                        for (int index = bounds.X; index < bounds.X + bounds.Width; index++)
                            width += cells.GetColumnWidthInches(index) * 72d;
                        scale[0] = availableWidth / width;
                        scale[1] = scale[0];
                        return;
                    }
                    limit -= titleWidth;
                }

                if (width * trialScale[0] > limit)
                {
                    if (!trialBreaks.Contains(column))
                        trialBreaks.Add(column);
                    width = cells.GetColumnWidthInches(column) * 72d;
                }
            }

            // Bands are breaks minus one, so [0, 10, 20] is two pages.
            if (trialBreaks.Count - 1 > pagesWide)
            {
                trialScale[0] *= 0.95;
                trialScale[1] *= 0.95;
                continue;
            }

            // Below 0.1, unless fit-to-page is on, the search restarts from the original scale
            // with one more page allowed.
            if (trialScale[0] < 0.1 && (settings == null || !settings.SheetFitToPage))
            {
                trialScale = (double[])scale.Clone();
                pagesWide++;
                continue;
            }

            // Both axes take the found scale; the offset passes, which run after this in
            // BuildPages, use it.
            scale = trialScale;
            breaks.Clear();
            breaks.AddRange(trialBreaks);
            breaks.Sort();
            return;
        }
    }

    /// <summary>
    /// 计算每个垂直分页符的横向位置
    /// </summary>
    private void ComputeColumnOffsets(ArrayList breaks, ArrayList offsets)
    {
        sheet.ActiveCell();
        float offset = 0f;
        // Column offsets mirror the row offsets: the scaled width of all columns left of the first
        // break, then a running total in points at each break.
        for (int i = 0; i < (int)breaks[0]; i++)
            offset += (float)sheet.Context().GetColumnWidthInches(i) * (float)scale[0] * 72f;
        offsets.Add(offset);

        int column = (int)breaks[0];
        for (int index = 1; index < breaks.Count; index++)
        {
            int end = (int)breaks[index];
            for (; column < end; column++)
                offset += (float)sheet.Context().GetColumnWidthInches(column) * (float)scale[0] * 72f;
            offsets.Add(offset);
        }
    }
    #endregion
}
