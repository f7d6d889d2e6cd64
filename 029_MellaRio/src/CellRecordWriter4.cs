internal partial class CellRecordWriter4 : CanvasTarget
{
    /// <summary>
    /// Zero-based index of the final sheet column, so 16384 columns in all.
    /// </summary>
    internal const int LastColumnIndex = 16383;
    internal const int MaxOutlineLevel = 8;
    /// <summary>
    /// Created once by the static constructor, so this one list is shared by every instance of the
    /// class.
    /// </summary>
    internal static System.Collections.ArrayList SharedItems;
    internal SheetContext sheet;
    internal Workbook3 workbook;
    internal PlotLayout layout;
    internal int startIndex;
    internal int endIndex;
    /// <summary>
    /// Canvas built from the page exporter in the constructor and passed to the ValueFormatter
    /// there; ResetOrigin replaces its Content with an empty group.
    /// </summary>
    private Canvas3 Bounds;
    private float topOffset;
    private float leftOffset;
    private double zoom;
    /// <summary>
    /// Paper width and height are held in inches, since every use multiplies them by 72 to get
    /// points; contentWidth and contentHeight are already in points.
    /// </summary>
    internal double paperWidth;
    internal double paperHeight;
    internal double contentWidth;
    internal double contentHeight;
    private SheetShape sheetShape;
    private ValueFormatter layoutEngine;
    private System.Collections.ArrayList layoutItems;
    public int PageColumn;
    public int PageHeight;
    private Workbook2 innerBook;
    private System.Collections.Hashtable cellCache;
    private double standardWidth;
    /// <summary>
    /// Negative of the row and column outline levels plus 2; for example, levels 1 and 2 give -5.
    /// </summary>
    private int headerOffset;
    private SheetDataWriter metrics;
    internal System.Collections.Hashtable RecordsByCell;
    internal System.Collections.Hashtable ShapeByItem;
    internal System.Collections.Hashtable ExtraItems;
    internal System.Collections.Hashtable RenderedImages;
    internal System.Collections.Hashtable PendingItems;
    private int mode;
    private int counter;
    internal int currentRow;
    internal int currentColumn;
    internal int leftMargin;
    internal int MaxColumn;
    internal int rightMargin;
    internal int bottomMargin;
    private System.Collections.ArrayList rowIndexes;
    private PageBounds2 bounds;
    internal FontFormat DefaultFont;
    internal MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ConverterSettings;
    internal ChartCanvas Markers;
    private Spire.License.InternalLicense license;
    private bool isSheetRender;
    private Block currentBlock;

    /// <summary>
    /// Returns the license object that DrawPage consults; when it is null, DrawPage falls back to
    /// the component license manager.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Spire.License.InternalLicense GetLicense()
    {
        return license;
    }

    /// <summary>
    /// Stores the license object that DrawPage reads on each Render.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLicense(Spire.License.InternalLicense value)
    {
        license = value;
    }

    /// <summary>
    /// Runs once before the first use of the class, so SharedItems exists before any constructor
    /// runs.
    /// </summary>
    static CellRecordWriter4()
    {
        SharedItems = new System.Collections.ArrayList();
    }

    /// <summary>
    /// The base size passed here is only a starting value; SetPageSize later in this constructor
    /// replaces it with the computed paper size.
    /// </summary>
    internal CellRecordWriter4(SheetContext sheetContext, PlotLayout plotLayout, int start, int end, System.Collections.ArrayList indexes, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings, PageImageExporter exporter) : base(595.2756f, 841.8898f)
    {
        // Gives defaults to the fields declared after the constructor; PageRow and PageWidth stay
        // at -1 until Render copies them from the layout.
        scaleFactors = new double[2];
        PageRow = -1;
        PageWidth = -1;
        children = new System.Collections.ArrayList();
        extent = new System.Drawing.SizeF(0f, 0f);
        pageSize = new double[2];
        imageFormat = System.Drawing.Imaging.ImageFormat.Emf;
        formatContext = new FormatContext();
        outputKind = TokenKind4.Picture;
        sheet = sheetContext;
        layout = plotLayout;
        bounds = layout.Data;
        startIndex = start;
        endIndex = end;
        workbook = sheetContext.GetWorkbook();
        innerBook = workbook.GetInnerBook();
        metrics = sheet.GetDataWriter();
        // Resets both scale factors to 1, so measuring done before Render uses unscaled sizes;
        // Render later swaps in layout.Samples.
        double[] factors = new double[2];
        factors[0] = 1f;
        factors[1] = 1f;
        scaleFactors = factors;
        standardWidth = workbook.GetInnerBook().GetStandardWidth();
        cellCache = new System.Collections.Hashtable();
        sheetShape = workbook.GetInnerBook().GetSheetShape();
        cellCache = new System.Collections.Hashtable();
        extent = new System.Drawing.SizeF(0f, 0f);
        rightMargin = plotLayout.Count;
        bottomMargin = plotLayout.Start;
        leftMargin = plotLayout.End;
        MaxColumn = plotLayout.Step;
        // Example: row outline level 0 and column outline level 3 give -(0 + 3 + 2) = -5.
        headerOffset = -(workbook.GetInnerBook().GetRowOutlineLevel() + workbook.GetInnerBook().GetColumnOutlineLevel() + 2);
        // The same canvas instance goes to the formatter, so what the formatter lays out and what
        // ResetOrigin clears share one Content.
        Bounds = new Canvas3(exporter);
        layoutEngine = new ValueFormatter(workbook, Bounds);
        rowIndexes = indexes;
        children = plotLayout.Children;
        ConverterSettings = settings;
        // Starts from the page setup's paper size in inches; the settings below may override it.
        LayoutHelper.GetPaperSize(sheet.GetPageSetup(), out paperWidth, out paperHeight);
        if (ConverterSettings != null)
        {
            // Region clip: the page is exactly the region, converted from points to inches with
            // margins ignored; a region 360 points wide gives 5 inches.
            if (ConverterSettings.IsRegionClip)
            {
                paperWidth = plotLayout.Bounds.Width / 72f;
                paperHeight = plotLayout.Bounds.Height / 72f;
            }
            else
                if (ConverterSettings.SheetFitToPage)
            {
                // Fit to page: the region plus both margins, so the region fills the printable
                // area; 432 points with 0.75-inch margins gives 6 + 1.5 = 7.5 inches.
                paperWidth = plotLayout.Bounds.Width / 72f + (sheet.GetPageSetup().GetLeftMargin() + sheet.GetPageSetup().GetRightMargin());
                paperHeight = plotLayout.Bounds.Height / 72f + (sheet.GetPageSetup().GetTopMargin() + sheet.GetPageSetup().GetBottomMargin());
            }
        }

        // Converts the inch sizes back to points for the base page size.
        pageSize[0] = paperWidth * 72;
        pageSize[1] = paperHeight * 72;
        base.SetPageSize(new System.Drawing.SizeF((float)pageSize[0], (float)pageSize[1]));
        // Printable area in points after both margins; for example, 8.5 inches with 0.7-inch
        // margins gives (8.5 - 1.4) * 72 = 511.2.
        contentWidth = (paperWidth - (sheet.GetPageSetup().GetLeftMargin() + sheet.GetPageSetup().GetRightMargin())) * 72d;
        contentHeight = (paperHeight - (sheet.GetPageSetup().GetTopMargin() + sheet.GetPageSetup().GetBottomMargin())) * 72d;
        layoutItems = layout.Items;
        DefaultFont = new FontFormat((Workbook2)null, (object)null);
        // A null or empty workbook default font name both fall back to the library default.
        if (workbook.DocumentProperties().DefaultFontName != null && workbook.DocumentProperties().DefaultFontName.Length > 0)
        {
            DefaultFont.FontName(workbook.DocumentProperties().DefaultFontName);
        }
        else
        {
            DefaultFont.FontName(Defaults.DefaultFontName);
        }

        // Writes the resolved name back, so later readers of the document properties see a
        // non-empty name.
        workbook.DocumentProperties().DefaultFontName = DefaultFont.FontName();
    }

    private double[] scaleFactors;
    public int PageRow;
    public int PageWidth;
    private System.Collections.ArrayList children;
    private System.Drawing.SizeF extent;
    internal double[] pageSize;
    internal System.Drawing.Imaging.ImageFormat imageFormat;
    private FormatContext formatContext;
    internal TokenKind4 outputKind;

    /// <summary>
    /// Works out the license type and, unless it is Standard, adds a red 10-point text element at
    /// (10, 20) to the page. A missing license, or one whose assembly list fails validation, is
    /// resolved through the component license manager for the Workbook type; otherwise the type is
    /// Standard. A license whose product name matches the decoded string returns before any text is
    /// added.
    /// </summary>
    private void DrawPage(CanvasTarget page)
    {
        Spire.License.LicenseType licenseType = Spire.License.LicenseType.Free;
        if (license == null || !LicenseHelper.ValidateAssemblyList(license))
        {
            System.ComponentModel.License componentLicense = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out componentLicense);
            licenseType = LicenseHelper.GetLicenseType(componentLicense);
        }
        else
        {
            licenseType = Spire.License.LicenseType.Standard;
        }

        if (license != null && license.ProductName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
        {
            return;
        }

        if (licenseType != Spire.License.LicenseType.Standard)
        {
            TextElement2 watermark = new TextElement2(new FontCache(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 10, System.Drawing.FontStyle.Regular).ToDescriptor(), System.Drawing.Color.Red, new System.Drawing.PointF(10, 20), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + TextHelper.GetEvaluationText());
            page.Add(watermark);
        }
    }

    /// <summary>
    /// Appends to target, in list order, each record of options.Records whose bounds intersect
    /// options.Bounds, skipping null entries. Any entry that is not a ShapeGroup makes the cast
    /// throw InvalidCastException.
    /// </summary>
    private static void CopyRecords(ChartCanvas options, ShapeGroup target)
    {
        for (int i = 0; i < options.Records.Count; i++)
        {
            if (options.Records[i] == null)
            {
                continue;
            }

            ShapeGroup record = (ShapeGroup)options.Records[i];
            if (record == null)
            {
                continue;
            }

            if (record.GetBounds().IntersectsWith(options.Bounds) == false)
            {
                continue;
            }

            target.Add(record);
        }
    }

    /// <summary>
    /// Builds the printed row and column headings. It first appends the visible column and row
    /// ranges of layout.Data to the Markers index lists, so Markers must already be set, as Render
    /// does. Next it draws the corner cell, the column-letter cells left to right, and the
    /// row-number cells top to bottom. Columns or rows of near-zero size are skipped without moving
    /// x or y. The corner size is returned through headerSize, and the whole group is moved to
    /// (left, top).
    /// </summary>
    private ShapeGroup BuildSheetContent(float left, float top, float[] headerSize)
    {
        for (int column = layout.Data.FirstColumn; column <= layout.Data.LastColumn; column++)
        {
            Markers.ColumnIndexes.Add(column);
        }

        for (int row = layout.Data.FirstRow; row <= layout.Data.LastRow; row++)
        {
            Markers.RowIndexes.Add(row);
        }

        ShapeGroup content = new ShapeGroup();
        // The corner is measured from the last row number, so its width fits the longest row
        // label, and that width is reused for every row cell.
        System.Drawing.SizeF headerCell = LayoutHelper.MeasureHeader(layout.Data.LastRow, workbook.GetInnerBook().GetStandardFont(), scaleFactors);
        float width = headerCell.Width, height = headerCell.Height;
        headerSize[0] = width;
        headerSize[1] = height;
        ClipPath cell = ClipPath.CreateRectangle(new System.Drawing.RectangleF(0, 0, width, height), true);
        cell.SetPen(new DashedPen(System.Drawing.Color.Black, 1f));
        content.Add(cell);
        float x = width;
        // The font size is scaled and then held at 2 or more before truncation; 11 points at scale
        // 0.5 gives 5.5, which becomes 5, and scale 0.1 gives 2.
        FontCache font = new FontCache(workbook.GetInnerBook().GetStandardFont().FontName(), (int)System.Math.Max(workbook.GetInnerBook().GetStandardFont().FontSizePoints() * scaleFactors[1], 2), workbook.GetInnerBook().GetStandardFont().Style());
        for (int index = 0; index < Markers.ColumnIndexes.Count; index++)
        {
            int columnIndex = (int)Markers.ColumnIndexes[index];
            string columnName = DateConverter.GetColumnName(columnIndex);
            // Column width in points at the current scale; for example, 0.5 inch at scale 1 gives
            // 36.
            width = (float)(metrics.GetColumnWidthInches(columnIndex) * 72 * scaleFactors[0]);
            if (width <= 0.001f)
            {
                continue;
            }

            cell = ClipPath.CreateRectangle(new System.Drawing.RectangleF(x, 0, width, height), true);
            cell.SetPen(new DashedPen(System.Drawing.Color.Black, 1f));
            content.Add(cell);
            float textWidth = LayoutHelper.MeasureText(columnName, workbook.GetInnerBook().GetStandardFont(), scaleFactors[1], 0);
            // Centers the label horizontally in its cell and puts the baseline one scaled descent
            // above the cell bottom.
            TextElement2 label = new TextElement2(font.ToDescriptor(), System.Drawing.Color.Black, new System.Drawing.PointF(x + (width - textWidth) / 2, (float)(height - font.Descent2 * scaleFactors[1])), columnName);
            content.Add(label);
            x += width;
        }

        width = headerCell.Width;
        float y = height;
        for (int index = 0; index < Markers.RowIndexes.Count; index++)
        {
            int rowIndex = (int)Markers.RowIndexes[index];
            // Labels are one-based, so row index 0 prints as "1".
            int rowNumber = (rowIndex + 1);
            string rowName = rowNumber.ToString();
            float rowHeight = (float)(metrics.GetRowHeightInches(rowIndex) * 72 * scaleFactors[1]);
            if (rowHeight <= 0.001f)
            {
                continue;
            }

            cell = ClipPath.CreateRectangle(new System.Drawing.RectangleF(0, y, width, rowHeight), true);
            cell.SetPen(new DashedPen(System.Drawing.Color.Black, 1f));
            content.Add(cell);
            float textWidth = LayoutHelper.MeasureText(rowName, workbook.GetInnerBook().GetStandardFont(), scaleFactors[1], 0);
            TextElement2 label = new TextElement2(font.ToDescriptor(), System.Drawing.Color.Black, new System.Drawing.PointF((width - textWidth) / 2, (float)(y + rowHeight - font.Descent2 * scaleFactors[1])), rowName);
            content.Add(label);
            y += rowHeight;
        }

        content.SetTransform(new TransformMatrix(1, 0, 0, 1, left, top));
        return content;
    }

    /// <summary>
    /// Lays out one page and sends it to Markers, or adds it to this target when outputKind is
    /// Group. It picks the page size from the converter settings and lays out the row and column
    /// content. When printing headings is on, it builds the headings. Each part is offset by the
    /// margins, which layout gives in centimetres and which are converted with 72 / 2.54, and by
    /// the heading size. The clipped sheet picture is placed after them, and DrawPage adds any
    /// evaluation text last. Any ChartCanvas other than a ChartExporter is treated as a sheet
    /// render.
    /// </summary>
    public override void Render(ChartCanvas options)
    {
        formatContext.SetCriteria(new SeriesCalculator(workbook, true));
        Markers = options;
        if (Markers is ChartExporter)
        {
            isSheetRender = false;
        }
        else
        {
            isSheetRender = true;
        }

        CanvasTarget page = null;
        if (ConverterSettings != null && ConverterSettings.IsRegionClip)
        {
            page = new CanvasTarget((float)layout.Bounds.Width, (float)layout.Bounds.Height);
        }
        else if (ConverterSettings != null && ConverterSettings.SheetFitToPage)
        {
            // Example: 2 cm margins add 2 * 72 / 2.54, about 56.7 points, on each side.
            page = new CanvasTarget(layout.Bounds.Width + (float)layout.Left * 72 / 2.54f + (float)layout.Right * 72 / 2.54f, layout.Bounds.Height + (float)layout.Top * 72 / 2.54f + (float)layout.Bottom * 72 / 2.54f);
        }
        else
        {
            page = new CanvasTarget((float)pageSize[0], (float)pageSize[1]);
        }

        base.SetPageSize(page.GetPageSize());
        // The index lists are emptied here because BuildSheetContent appends to them on every
        // call.
        options.ColumnIndexes.Clear();
        options.RowIndexes.Clear();
        if (ConverterSettings == null || !ConverterSettings.IsRegionClip)
        {
            page.Add(CreateDrawing());
        }

        PageWidth = layout.Width;
        PageHeight = layout.Height;
        PageRow = layout.Row;
        PageColumn = layout.Column;
        System.Drawing.RectangleF rowArea = default(System.Drawing.RectangleF);
        System.Drawing.RectangleF columnArea = default(System.Drawing.RectangleF);
        // BuildSheetContent below measures with these factors, so this assignment must come before
        // it.
        scaleFactors = layout.Samples;
        ShapeGroup rowContent = LayoutRows(ref rowArea);
        System.Drawing.RectangleF clip = default(System.Drawing.RectangleF);
        // The clip is half a point larger on every side; an area at x 10 that is 100 wide is
        // clipped from 9.5 with width 101.
        clip.X = rowArea.X - 0.5f;
        clip.Y = rowArea.Y - 0.5f;
        clip.Width = rowArea.Width + 1;
        clip.Height = rowArea.Height + 1;
        rowContent.SetClip(ClipPath.CreateClip(clip));
        page.Add(rowContent);
        ShapeGroup columnContent = LayoutColumns(ref columnArea);
        clip.X = columnArea.X - 0.5f;
        clip.Y = columnArea.Y - 0.5f;
        clip.Width = columnArea.Width + 1;
        clip.Height = columnArea.Height + 1;
        columnContent.SetClip(ClipPath.CreateClip(clip));
        page.Add(columnContent);
        float[] headerSize = new float[2];
        ShapeGroup headings = null;
        if (sheet.GetPageSetup().IsPrintHeadings())
        {
            headings = this.BuildSheetContent((float)layout.Left * 72 / 2.54f, (float)layout.Top * 72 / 2.54f, headerSize);
        }

        // headerSize stays at zero when headings are off, so then the rows start right at the
        // margin corner.
        if (rowContent.GetItems().Count > 0)
        {
            rowContent.SetTransform(new TransformMatrix());
            rowContent.GetTransform().Translate((float)layout.Left * 72 / 2.54f + headerSize[0], (float)layout.Top * 72 / 2.54f + headerSize[1]);
        }

        if (columnContent.GetItems().Count > 0)
        {
            columnContent.SetTransform(new TransformMatrix());
            // Column content sits to the right of the row area, at the same top edge as the rows.
            columnContent.GetTransform().Translate((float)layout.Left * 72 / 2.54f + rowArea.Width + headerSize[0], (float)layout.Top * 72 / 2.54f + headerSize[1]);
        }

        System.Collections.IEnumerator shapes = null;
        try
        {
            // Moves every item already on this target onto the page and makes the page its parent;
            // the finally block disposes the enumerator the way foreach would.
            for (shapes = base.GetItems().GetEnumerator(); shapes.MoveNext();)
            {
                PaintTarget shape = (PaintTarget)shapes.Current;
                shape.SetParent(page);
                page.Add(shape);
            }
        }
        finally
        {
            System.IDisposable disposable = shapes as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // CreateCursor is called again for a ChartPainter2, so its Options get the result of a
        // second call.
        options.Bounds = CreateCursor();
        if ((options as ChartPainter2) != null)
        {
            ((ChartPainter2)options).Options.Bounds = CreateCursor();
        }

        ShapeGroup picture = CreatePicture();
        CopyRecords(Markers, picture);
        // Clip width is the smaller of the region width and OffsetX, rounded up, with 1.5 points
        // of slack on each side; a width of 400.2 with OffsetX 380 gives 383.
        picture.SetClip(ClipPath.CreateClip(new System.Drawing.RectangleF(layout.Bounds.X - 1.5f, layout.Bounds.Y - 1.5f, (float)System.Math.Ceiling(System.Math.Min(layout.Bounds.Width, layout.OffsetX)) + 3, (float)System.Math.Ceiling(layout.Bounds.Height + 3))));
        picture.SetTransform(new TransformMatrix());
        page.Add(picture);
        if (sheet.IsRightToLeft())
        {
            // Right to left: the shift is paperWidth*72 - Bounds.Right - right margin + row area
            // width + header width, so the region's right edge lines up with the right margin.
            picture.GetTransform().Translate(-layout.Bounds.Right - (float)layout.Right * 72 / 2.54f + (float)paperWidth * 72 + rowArea.Width + headerSize[0], -layout.Bounds.Y + (float)layout.Top * 72 / 2.54f + columnArea.Height + headerSize[1]);
        }
        else
        {
            // Left to right: subtracting Bounds.X moves the region's left edge to the left margin,
            // then past the row area and the heading column.
            picture.GetTransform().Translate(-layout.Bounds.X + (float)layout.Left * 72 / 2.54f + rowArea.Width + headerSize[0], -layout.Bounds.Y + (float)layout.Top * 72 / 2.54f + columnArea.Height + headerSize[1]);
        }

        if (headings != null)
        {
            // The clip spans the heading, row area and picture, starting half a point before the
            // origin and one point wider and taller.
            headings.SetClip(ClipPath.CreateClip(new System.Drawing.RectangleF(-0.5f, -0.5f, rowArea.Width + headerSize[0] + (float)System.Math.Ceiling(System.Math.Min(layout.Bounds.Width, layout.OffsetX)) + 1, columnArea.Height + (float)System.Math.Ceiling(layout.Bounds.Height + 1) + headerSize[1])));
            // The dashed border has the same size as the clip without its one-point slack.
            ClipPath border = ClipPath.CreateRectangle(new System.Drawing.RectangleF(0, 0, rowArea.Width + headerSize[0] + (float)System.Math.Ceiling(System.Math.Min(layout.Bounds.Width, layout.OffsetX)), columnArea.Height + (float)System.Math.Ceiling(layout.Bounds.Height) + headerSize[1]), true);
            border.SetPen(new DashedPen(System.Drawing.Color.Black));
            headings.Add(border);
            page.Add(headings);
        }

        // Called after all content has been added, so any evaluation text comes last in the page's
        // item list.
        this.DrawPage(page);
        // Group output clones each page item into a new group at the same index, keeping the
        // original order; every item must be a ChartPageData or the cast throws.
        if (outputKind == TokenKind4.Group)
        {
            ShapeGroup copy = new ShapeGroup();
            System.Collections.ArrayList items = page.GetItems();
            for (int index = 0; index < items.Count; index++)
            {
                ChartPageData item = (ChartPageData)items[index];
                copy.Insert(index, item.Clone());
            }

            base.Add(copy);
        }
        else
        {
            page.Render(Markers);
        }

        // Detaching the picture's clip and parent drops the links between the picture and the
        // finished page.
        headings = null;
        picture.SetClip((ClipPath)null);
        picture.SetParent(null);
        picture = null;
        page = null;
    }

    /// <summary>
    /// Sets the offsets and gives the canvas an empty content group before LayoutPage runs, so the
    /// layout starts from the new origin with nothing left over.
    /// </summary>
    private void ResetOrigin(PageBounds2 pageBounds, float left, float top)
    {
        leftOffset = left;
        topOffset = top;
        Bounds.Content = new ShapeGroup();
        this.LayoutPage(pageBounds);
    }

    /// <summary>
    /// Inclusive at both ends: 5 is in [5, 10], 11 is not; when min is greater than max, every
    /// value returns false.
    /// </summary>
    private static bool IsInRange(int value, int min, int max)
    {
        if (min > value)
        {
            return false;
        }

        if (max < value)
        {
            return false;
        }

        return true;
    }
}
