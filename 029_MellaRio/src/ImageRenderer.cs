/*
 * Renders one worksheet page as vector drawing items. The constructor works out the page size,
 * first in inches and then in points, from the paper size or from the layout bounds, and picks a
 * default font. Render then builds a target canvas and fills it with row and column header groups,
 * optional print headings, the cell content shifted past margins and headers, and an evaluation
 * notice. At the end it either draws the target onto the given canvas or stores a cloned copy in
 * this renderer. Render reads PageDimensions and LeftMargin, so it relies on the values the
 * constructor sets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ImageRenderer : CanvasTarget
{
    internal const int MaxColumnIndex = 16383;
    internal const int MaxLevel = 8;

    /// <summary>
    /// When the resolved license type equals this value, AddEvaluationNotice draws no notice.
    /// </summary>
    private const LicenseType FullLicenseType = (LicenseType)2;

    /// <summary>
    /// Created once by the static constructor and shared by every instance.
    /// </summary>
    internal static ArrayList SharedEmptyList;
    internal Worksheet2 Book;
    internal Workbook2 Workbook;
    internal PageLayout Layout;
    internal int PageNumber;
    internal int PageColumn;
    private TableRenderer Margins;
    private float originY;
    private float originX;
    private double extraOffset;
    /// <summary>
    /// Despite their names, LeftMargin and TopMargin hold the page width and height in inches,
    /// since PageDimensions multiplies them by 72 and ContentWidth subtracts the sheet margins from
    /// them.
    /// </summary>
    internal double LeftMargin;
    internal double TopMargin;
    /// <summary>
    /// ContentWidth and ContentHeight are the printable width and height in points, that is, the
    /// page size minus the sheet's left plus right (or top plus bottom) margins.
    /// </summary>
    internal double ContentWidth;
    internal double ContentHeight;
    private CellFormat7 Format;
    private FormatBuilder formatBuilder;
    private ArrayList pages;
    public int Bottom;
    public int ClipEndColumn;
    private WorkbookContext pageMetrics;
    private Hashtable cellCache;
    private double standardHeight;
    private int headerOffset;
    private Allocator allocator;
    internal Hashtable Hyperlinks;
    internal Hashtable Labels;
    internal Hashtable LabelTexts;
    internal Hashtable LabelCells;
    internal Hashtable Anchors;
    private int layoutMode;
    private int layoutFlags;
    internal int RowOffset;
    internal int ColumnOffset;
    internal int StartColumn;
    internal int EndColumn;
    internal int StartRow;
    internal int EndRow;
    private ArrayList items;
    private CellRange5 range;
    internal FontInfo2 DefaultFont;
    internal ConverterSetting ConverterSettings;
    internal ChartCanvas Canvas;
    private InternalLicense license;
    private bool isSkipped;
    private CellLayout pageFrame;

    /// <summary>
    /// Horizontal scale in [0] and vertical in [1]; BuildHeadings multiplies column widths by [0]
    /// and row heights and font size by [1].
    /// </summary>
    private double[] pageScale = new double[2];
    public int FirstPage = -1;
    public int ClipStartColumn = -1;
    private ArrayList breaks = new ArrayList();
    private SizeF pageSize = new SizeF(0f, 0f);
    /// <summary>
    /// Page width and height in points, which the constructor derives from LeftMargin and
    /// TopMargin.
    /// </summary>
    internal double[] PageDimensions = new double[2];
    internal ImageFormat imageFormat = ImageFormat.Emf;
    private ParseSettings parseSettings = new ParseSettings();
    /// <summary>
    /// Combined makes Render clone its output into this renderer instead of drawing to the canvas.
    /// </summary>
    internal BuiltinFormat layoutMode2 = BuiltinFormat.Standard;

    internal InternalLicense License
    {
        get
        {
            return license;
        }
        set
        {
            license = value;
        }
    }

    static ImageRenderer()
    {
        SharedEmptyList = new ArrayList();
    }

    /// <summary>
    /// The base size is only a starting value, because SetPageSize below replaces it with the size
    /// computed here.
    /// </summary>
    internal ImageRenderer(Worksheet2 sheet, PageLayout layout, int pageNumber, int pageColumn, ArrayList pageItems, ConverterSetting settings, PageImageExporter exporter)
        : base(595.2756f, 841.8898f)
    {
        Book = sheet;
        Layout = layout;
        range = Layout.Options;
        PageNumber = pageNumber;
        PageColumn = pageColumn;
        Workbook = sheet.Document();
        pageMetrics = Workbook.Sheets();
        allocator = Book.Context();
        // Scale starts at 1 in both directions until Render takes Layout.Values.
        double[] scale = new double[2];
        scale[0] = 1d;
        scale[1] = 1d;
        pageScale = scale;
        standardHeight = Workbook.Sheets().rii();
        cellCache = new Hashtable();
        Format = Workbook.Sheets().rhx();
        cellCache = new Hashtable();
        pageSize = new SizeF(0f, 0f);
        StartRow = layout.RowStart;
        EndRow = layout.RowEnd;
        StartColumn = layout.ColumnStart;
        EndColumn = layout.ColumnEnd;
        // Stored as the negated sum of rig(), rif() and 2.
        headerOffset = -(Workbook.Sheets().rig() + Workbook.Sheets().rif() + 2);
        Margins = new TableRenderer(exporter);
        formatBuilder = new FormatBuilder(Workbook, Margins);
        items = pageItems;
        breaks = layout.Breaks;
        ConverterSettings = settings;
        // Fills LeftMargin and TopMargin with the paper width and height in inches.
        ColorConverter2.GetPaperSize(Book.ActiveCell(), out LeftMargin, out TopMargin);

        // Region clip makes the page exactly the layout bounds; bounds are in points, so dividing
        // by 72 gives inches, e.g. a width of 432 gives 6.
        if (ConverterSettings != null && ConverterSettings.IsRegionClip)
        {
            LeftMargin = layout.Bounds.Width / 72f;
            TopMargin = layout.Bounds.Height / 72f;
        }
        else if (ConverterSettings != null && ConverterSettings.SheetFitToPage)
        {
            LeftMargin = layout.Bounds.Width / 72f + (Book.ActiveCell().LeftMargin() + Book.ActiveCell().RightMargin());
            TopMargin = layout.Bounds.Height / 72f + (Book.ActiveCell().TopMargin() + Book.ActiveCell().BottomMargin());
        }

        PageDimensions[0] = LeftMargin * 72d;
        PageDimensions[1] = TopMargin * 72d;
        base.SetPageSize(new SizeF((float)PageDimensions[0], (float)PageDimensions[1]));
        ContentWidth = (LeftMargin - (Book.ActiveCell().LeftMargin() + Book.ActiveCell().RightMargin())) * 72d;
        ContentHeight = (TopMargin - (Book.ActiveCell().TopMargin() + Book.ActiveCell().BottomMargin())) * 72d;
        pages = Layout.Pages;
        DefaultFont = new FontInfo2((WorkbookContext)null, (object)null);

        // Only a non-empty fallback font name is used; a null or empty one falls back to
        // DefaultLabels.PrimaryLabel.
        if (Workbook.SaveOptions().fallbackFontName != null && Workbook.SaveOptions().fallbackFontName.Length > 0)
        {
            DefaultFont.FontName(Workbook.SaveOptions().fallbackFontName);
        }
        else
        {
            DefaultFont.FontName(DefaultLabels.PrimaryLabel);
        }

        // Writes the chosen name back, so the save options end up holding the font actually in
        // use.
        Workbook.SaveOptions().fallbackFontName = DefaultFont.FontName();
    }

    /// <summary>
    /// Resolves the license type from the assigned license if ValidateAssemblyList accepts it, and
    /// otherwise from LicenseManager for the Workbook type. It returns without drawing when the
    /// product name matches a string from RecordTableEnumerator.b or the type is full. Otherwise it
    /// adds red 10 pt text at (10, 20).
    /// </summary>
    private void AddEvaluationNotice(CanvasTarget target)
    {
        int num2 = 16;
        LicenseType licenseType;

        if (license != null && LicenseHelper.ValidateAssemblyList(license))
        {
            licenseType = FullLicenseType;
        }
        else
        {
            System.ComponentModel.License validated = null;
            LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out validated);
            licenseType = LicenseHelper.GetLicenseType(validated);
        }

        if (license != null && license.ProductName == RecordTableEnumerator.b("", num2))
        {
            return;
        }

        if (licenseType == FullLicenseType)
        {
            return;
        }

        TextElement2 value = new TextElement2(new FontCache(RecordTableEnumerator.b("", num2), 10f, FontStyle.Regular).ToDescriptor(), Color.Red, new PointF(10f, 20f), string.Concat(RecordTableEnumerator.b("", num2), SpreadsheetUtilities.GetDefaultSheetName()));
        ((PaintTarget)target).Add((ChartPageData)value);
    }

    /// <summary>
    /// Adds to target every non-null canvas record whose bounds intersect the canvas bounds; each
    /// record is cast to ShapeGroup, so any other record type throws an InvalidCastException.
    /// </summary>
    private static void CopyMatchingGroups(ChartCanvas canvas, ShapeGroup target)
    {
        ClipRegion region = canvas.Bounds;

        for (int index = 0; index < canvas.Records.Count; index++)
        {
            if (canvas.Records[index] == null)
            {
                continue;
            }

            ShapeGroup group = (ShapeGroup)canvas.Records[index];
            if (group != null && group.GetBounds().IntersectsWith(region))
            {
                ((PaintTarget)target).Add((ChartPageData)group);
            }
        }
    }

    /// <summary>
    /// Appends every column and row of Layout.Options to the canvas index lists, which Render
    /// clears first. It draws a corner box, then column-letter cells left to right and row-number
    /// cells top to bottom, and returns the group shifted by the given offset. The corner size goes
    /// into headerSize for callers to use.
    /// </summary>
    private ShapeGroup BuildHeadings(float offsetX, float offsetY, float[] headerSize)
    {
        for (int column = Layout.Options.StartCol; column <= Layout.Options.EndCol; column++)
        {
            Canvas.ColumnIndexes.Add(column);
        }

        for (int row = Layout.Options.StartRow; row <= Layout.Options.EndRow; row++)
        {
            Canvas.RowIndexes.Add(row);
        }

        ShapeGroup result = new ShapeGroup();
        // The corner is sized from the measured text of the last row number, so it is wide enough
        // for the longest row label.
        SizeF cornerSize = ColorConverter2.MeasureNumber(Layout.Options.EndRow, Workbook.Sheets().rid(), pageScale);
        float width = cornerSize.Width;
        float height = cornerSize.Height;
        headerSize[0] = width;
        headerSize[1] = height;
        ClipPath frame = ClipPath.CreateRectangle(new RectangleF(0f, 0f, width, height), true);
        frame.SetPen(new DashedPen(Color.Black, 1f));
        ((PaintTarget)result).Add((ChartPageData)frame);
        float x = width;
        // The font size is the base size times the vertical scale, truncated and at least 2; for
        // example 10 × 0.5 gives 5, while 10 × 0.1 gives 2.
        FontCache font = new FontCache(Workbook.Sheets().rid().FontName(), (int)Math.Max(Workbook.Sheets().rid().IntegerSize() * pageScale[1], 2d), Workbook.Sheets().rid().ToFontStyle());

        for (int index = 0; index < Canvas.ColumnIndexes.Count; index++)
        {
            int column = (int)Canvas.ColumnIndexes[index];
            string label = FormatDetector.ColumnNumberToLetters(column);
            width = (float)(allocator.GetColumnWidthInches(column) * 72d * pageScale[0]);
            // Hidden columns (width at or below 0.001) are skipped without advancing x, so the
            // next column takes their place.
            if (width <= 0.001f)
            {
                continue;
            }

            frame = ClipPath.CreateRectangle(new RectangleF(x, 0f, width, height), true);
            frame.SetPen(new DashedPen(Color.Black, 1f));
            ((PaintTarget)result).Add((ChartPageData)frame);
            float textWidth = ColorConverter2.MeasureRotatedText(label, Workbook.Sheets().rid(), pageScale[1], 0);
            // The label is centred horizontally, with its baseline raised from the cell bottom by
            // the scaled descent.
            TextElement2 text = new TextElement2(font.ToDescriptor(), Color.Black, new PointF(x + (width - textWidth) / 2f, (float)(height - font.Descent2 * pageScale[1])), label);
            ((PaintTarget)result).Add((ChartPageData)text);
            x += width;
        }

        // Row cells reuse the corner width so they line up under it.
        width = cornerSize.Width;
        float y = height;

        for (int index = 0; index < Canvas.RowIndexes.Count; index++)
        {
            int row = (int)Canvas.RowIndexes[index];
            // Labels are one-based: row index 0 is shown as "1".
            int rowNumber = row + 1;
            string label = rowNumber.ToString();
            float rowHeight = (float)(allocator.GetWidthInInches(row) * 72d * pageScale[1]);
            if (rowHeight <= 0.001f)
            {
                continue;
            }

            frame = ClipPath.CreateRectangle(new RectangleF(0f, y, width, rowHeight), true);
            frame.SetPen(new DashedPen(Color.Black, 1f));
            ((PaintTarget)result).Add((ChartPageData)frame);
            float textWidth = ColorConverter2.MeasureRotatedText(label, Workbook.Sheets().rid(), pageScale[1], 0);
            TextElement2 text = new TextElement2(font.ToDescriptor(), Color.Black, new PointF((width - textWidth) / 2f, (float)(y + rowHeight - font.Descent2 * pageScale[1])), label);
            ((PaintTarget)result).Add((ChartPageData)text);
            y += rowHeight;
        }

        result.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, offsetX, offsetY));
        return result;
    }

    /// <summary>
    /// Builds the page on a fresh target canvas in a fixed order: headers, headings, content, then
    /// notice. Content placement depends on the header sizes measured earlier.
    /// </summary>
    public override void Render(ChartCanvas canvas)
    {
        parseSettings.Parent = new AxisScale(Workbook, true);
        Canvas = canvas;

        // isSkipped is false only when the canvas is a PdfDocument.
        if (!(Canvas is PdfDocument))
        {
            isSkipped = true;
        }
        else
        {
            isSkipped = false;
        }

        CanvasTarget target = null;
        // Margins in centimetres are converted to points by × 72 / 2.54, e.g. 2.54 cm gives 72 pt.
        if (ConverterSettings != null && ConverterSettings.IsRegionClip)
        {
            target = new CanvasTarget((float)Layout.Bounds.Width, (float)Layout.Bounds.Height);
        }
        else if (ConverterSettings != null && ConverterSettings.SheetFitToPage)
        {
            target = new CanvasTarget((float)Layout.Bounds.Width + (float)Layout.LeftMarginCm * 72f / 2.54f + (float)Layout.RightMarginCm * 72f / 2.54f, (float)Layout.Bounds.Height + (float)Layout.TopMarginCm * 72f / 2.54f + (float)Layout.BottomMarginCm * 72f / 2.54f);
        }
        else
        {
            target = new CanvasTarget((float)PageDimensions[0], (float)PageDimensions[1]);
        }

        base.SetPageSize(target.GetPageSize());
        // These lists are cleared because BuildHeadings appends to them.
        canvas.ColumnIndexes.Clear();
        canvas.RowIndexes.Clear();

        // Writer output is added only when region clipping is off.
        if (ConverterSettings == null || !ConverterSettings.IsRegionClip)
        {
            ((PaintTarget)target).Add((ChartPageData)RenderWithLayoutWriter());
        }

        // Copies the layout's page count, page index, first page and last page into public fields,
        // as assigned here.
        ClipStartColumn = Layout.PageCount;
        ClipEndColumn = Layout.PageIndex;
        FirstPage = Layout.FirstPage;
        Bottom = Layout.LastPage;
        RectangleF rowBounds = default(RectangleF);
        RectangleF columnBounds = default(RectangleF);
        // Replaces the unit scale from the constructor; BuildHeadings below uses this value.
        pageScale = Layout.Values;

        ShapeGroup rowHeaders = LayoutRows(ref rowBounds);
        RectangleF clip = default(RectangleF);
        // The clip is grown by half a point on every side so strokes on the header edges are not
        // cut off.
        clip.X = rowBounds.X - 0.5f;
        clip.Y = rowBounds.Y - 0.5f;
        clip.Width = rowBounds.Width + 1f;
        clip.Height = rowBounds.Height + 1f;
        rowHeaders.SetClip(ClipPath.CreateClip(clip));
        ((PaintTarget)target).Add((ChartPageData)rowHeaders);

        ShapeGroup columnHeaders = LayoutColumns(ref columnBounds);
        clip.X = columnBounds.X - 0.5f;
        clip.Y = columnBounds.Y - 0.5f;
        clip.Width = columnBounds.Width + 1f;
        clip.Height = columnBounds.Height + 1f;
        columnHeaders.SetClip(ClipPath.CreateClip(clip));
        ((PaintTarget)target).Add((ChartPageData)columnHeaders);

        float[] headerSize = new float[2];
        ShapeGroup headings = null;

        if (Book.ActiveCell().PrintHeadings)
        {
            headings = BuildHeadings((float)Layout.LeftMarginCm * 72f / 2.54f, (float)Layout.TopMarginCm * 72f / 2.54f, headerSize);
        }

        // Headers are translated only if they contain items, placing them after the left and top
        // margins and the heading corner.
        if (((PaintTarget)rowHeaders).GetItems().Count > 0)
        {
            rowHeaders.SetTransform(new TransformMatrix());
            rowHeaders.GetTransform().Translate((float)Layout.LeftMarginCm * 72f / 2.54f + headerSize[0], (float)Layout.TopMarginCm * 72f / 2.54f + headerSize[1]);
        }

        if (((PaintTarget)columnHeaders).GetItems().Count > 0)
        {
            columnHeaders.SetTransform(new TransformMatrix());
            // Column headers are also shifted right by the row header width so they sit above the
            // cells.
            columnHeaders.GetTransform().Translate((float)Layout.LeftMarginCm * 72f / 2.54f + rowBounds.Width + headerSize[0], (float)Layout.TopMarginCm * 72f / 2.54f + headerSize[1]);
        }

        // Items already held by this renderer are reparented to the target and added to it.
        foreach (PaintTarget child in base.GetItems())
        {
            ((ChartPageData)child).SetParent((PaintTarget)target);
            ((PaintTarget)target).Add((ChartPageData)child);
        }

        canvas.Bounds = GetPageSize();

        ChartPainter2 painter = canvas as ChartPainter2;
        if (painter != null)
        {
            ((ChartCanvas)painter.Options).Bounds = GetPageSize();
        }

        // Content is clipped to the layout bounds grown by 1.5 pt on each side, with the width
        // capped at Layout.Scale and rounded up.
        ShapeGroup content = Render();
        CopyMatchingGroups(Canvas, content);
        content.SetClip(ClipPath.CreateClip(new RectangleF(Layout.Bounds.X - 1.5f, Layout.Bounds.Y - 1.5f, (float)Math.Ceiling(Math.Min((double)Layout.Bounds.Width, Layout.Scale)) + 3f, (float)Math.Ceiling((double)(Layout.Bounds.Height + 3f)))));
        content.SetTransform(new TransformMatrix());
        ((PaintTarget)target).Add((ChartPageData)content);

        // When IsGridShown is true, the offset is computed from the bounds' right edge and the
        // page width. Otherwise the left edge goes to the left margin plus the header widths; e.g.
        // X = 100, a 72 pt margin and a 20 pt row header give a shift of -8.
        if (Book.IsGridShown())
        {
            content.GetTransform().Translate(-Layout.Bounds.Right - (float)Layout.RightMarginCm * 72f / 2.54f + (float)LeftMargin * 72f + rowBounds.Width + headerSize[0], -Layout.Bounds.Y + (float)Layout.TopMarginCm * 72f / 2.54f + columnBounds.Height + headerSize[1]);
        }
        else
        {
            content.GetTransform().Translate(-Layout.Bounds.X + (float)Layout.LeftMarginCm * 72f / 2.54f + rowBounds.Width + headerSize[0], -Layout.Bounds.Y + (float)Layout.TopMarginCm * 72f / 2.54f + columnBounds.Height + headerSize[1]);
        }

        if (headings != null)
        {
            // The headings clip and border span the header sizes plus the rounded content size, so
            // the border frames the whole printed area.
            headings.SetClip(ClipPath.CreateClip(new RectangleF(-0.5f, -0.5f, rowBounds.Width + headerSize[0] + (float)Math.Ceiling(Math.Min((double)Layout.Bounds.Width, Layout.Scale)) + 1f, columnBounds.Height + (float)Math.Ceiling((double)(Layout.Bounds.Height + 1f)) + headerSize[1])));
            ClipPath border = ClipPath.CreateRectangle(new RectangleF(0f, 0f, rowBounds.Width + headerSize[0] + (float)Math.Ceiling(Math.Min((double)Layout.Bounds.Width, Layout.Scale)), columnBounds.Height + (float)Math.Ceiling((double)Layout.Bounds.Height) + headerSize[1]), true);
            border.SetPen(new DashedPen(Color.Black));
            ((PaintTarget)headings).Add((ChartPageData)border);
            ((PaintTarget)target).Add((ChartPageData)headings);
        }

        AddEvaluationNotice(target);

        // In Combined mode each child is cloned into a new group held by this renderer, and
        // nothing is drawn yet.
        if (layoutMode2 == BuiltinFormat.Combined)
        {
            ShapeGroup copy = new ShapeGroup();
            ArrayList children = ((PaintTarget)target).GetItems();
            for (int index = 0; index < children.Count; index++)
            {
                ChartPageData element = (ChartPageData)children[index];
                ((PaintTarget)copy).Insert(index, element.Clone());
            }

            base.Add((ChartPageData)copy);
        }
        else
        {
            target.Render(Canvas);
        }

        // Detaches the content from the clip and from the target after use.
        content.SetClip((ClipPath)null);
        ((ChartPageData)content).SetParent((PaintTarget)null);
    }

    /// <summary>
    /// Sets the origin used while drawing and gives Margins a new output group, so earlier ranges
    /// are not mixed into it.
    /// </summary>
    private void DrawRangeAt(CellRange5 cells, float x, float y)
    {
        originX = x;
        originY = y;
        Margins.OutputGroup = new ShapeGroup();
        DrawSheet(cells);
    }

    /// <summary>
    /// Inclusive at both ends, e.g. (5, 5, 5) is true and (6, 1, 5) is false; when start is greater
    /// than end, the result is false.
    /// </summary>
    private static bool IsInRange(int value, int start, int end)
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
}
