using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Holds the font, owner and protection settings of a sheet item.
/// </summary>
internal class Cursor2
{
    #region Fields

    private Worksheet2 m_sheet;

    private FontFormat m_font;

    private CellStyle3 m_owner;

    private StyleSource2 m_shapes;

    private StyleFormat m_connectors;

    private int m_index = -1;

    private bool m_enabled = true;

    private bool m_locked = true;

    private bool m_hidden = true;

    private bool m_printable = true;

    private bool m_protected = true;
    #endregion

    internal Cursor2(Worksheet2 sheet)
    {
        m_sheet = sheet;
    }

    /// <summary>
    /// Copies the settings of another item.
    /// </summary>
    internal void CopyFrom(Cursor2 source)
    {
        m_enabled = source.m_enabled;
        // The copy never looks up a workbook font by index. It owns its own font, so the index is
        // reset to -1 and is not taken from the source.
        m_index = -1;
        m_owner = source.m_owner;

        // A font is copied when the source already has one or could build one from its index.
        // Calling GetLayer on the source creates the source's font in the second case.
        if (source.m_font != null || source.m_index != -1)
        {
            m_font = new FontFormat(m_sheet.Document().Sheets(), null, true);
            m_font.CopyFrom(source.GetLayer());
            // Column bounds are copied only while the source is enabled. They are cloned, so the
            // two items never share one bounds object.
            if (source.GetLayer().Tag() != null && source.m_enabled)
            {
                ColumnBounds sourceBounds = (ColumnBounds)source.GetLayer().Tag();
                ColumnBounds bounds = new ColumnBounds(m_sheet, 0, false);
                bounds.CopyFrom(sourceBounds);
                m_font.Tag(bounds);
            }
        }
        else
        {
            m_font = null;
        }

        m_locked = source.m_locked;
        m_printable = source.m_printable;
        m_hidden = source.m_hidden;
        m_protected = source.m_protected;

        if (source.m_shapes == null)
        {
            m_shapes = null;
        }
        else
        {
            m_shapes = new StyleSource2(m_sheet, this);
            m_shapes.CopyFrom(source.m_shapes);
        }

        if (source.m_connectors != null)
        {
            m_connectors = new StyleFormat(m_sheet, this, ConnectorKind.Cursor);
            m_connectors.CopyAll(source.m_connectors);
        }
        else
        {
            m_connectors = null;
        }
    }

    /// <summary>
    /// Gets the font, creating it when needed.
    /// </summary>
    public FontFormat GetLayer()
    {
        if (m_font != null)
        {
            return m_font;
        }

        m_font = new FontFormat(m_sheet.Document().Sheets(), null, true);
        // A new font starts at 10 points. When there is no index, that stays its size, and the
        // column bounds below are built from it.
        m_font.SetIntegerSize(10);

        // With no index, the default font is kept and nothing is read from the workbook list.
        if (m_index == -1)
        {
            if (IsEnabled())
            {
                m_font.Tag(new ColumnBounds(m_sheet, m_font.IntegerSize(), true));
            }
            return m_font;
        }

        ArrayList fonts = m_sheet.Document().fge();
        int fontIndex;
        // Indexes above 4 are shifted down by one when reading the list. For example, index 6
        // reads entry 5, while index 4 reads entry 4.
        if (m_index > 4)
        {
            fontIndex = m_index - 1;
        }
        else
        {
            fontIndex = m_index;
        }
        FontFormat sourceFont = (FontFormat)fonts[fontIndex];
        m_font.CopyFrom(sourceFont);
        m_font.formatData.IsThemeBased = true;

        // The sheet bounds for this index are cloned onto the font rather than shared.
        ColumnBounds sourceBounds = m_sheet.FindBounds(m_index);
        if (sourceBounds != null)
        {
            ColumnBounds bounds = new ColumnBounds(sourceBounds.host, 0, false);
            bounds.CopyFrom(sourceBounds);
            m_font.Tag(bounds);
        }
        return m_font;
    }

    /// <summary>
    /// Gets the font without creating it.
    /// </summary>
    internal FontFormat FindLayer()
    {
        if (m_font != null)
        {
            return m_font;
        }
        // This returns null when there is neither a font nor an index. Unlike GetLayer, it never
        // creates anything.
        if (m_index == -1)
        {
            return m_font;
        }
        return m_sheet.Document().FontAtRecordIndex(m_index);
    }

    internal int GetIndex()
    {
        return m_index;
    }

    internal void SetIndex(int index)
    {
        m_index = index;
    }

    internal void SetEnabled(bool value)
    {
        m_enabled = value;
    }

    public bool IsEnabled()
    {
        return m_enabled;
    }

    public void ApplyEnabled(bool value)
    {
        // Enabling re-tags only a font that already exists. Disabling goes through GetLayer, so it
        // may create the font just to clear its tag.
        if (value)
        {
            if (m_font != null)
            {
                ColumnBounds bounds = new ColumnBounds(m_sheet, m_font.IntegerSize(), true);
                m_font.Tag(bounds);
            }
        }
        else
        {
            GetLayer().Tag(null);
        }
        m_enabled = value;
    }

    public CellStyle3 GetOwner()
    {
        return m_owner;
    }

    public void SetOwner(CellStyle3 value)
    {
        m_owner = value;
    }

    public CellStyle3 GetParent()
    {
        return m_owner;
    }

    public void SetParent(CellStyle3 value)
    {
        m_owner = value;
    }

    public bool IsLocked()
    {
        return m_locked;
    }

    public void SetLocked(bool value)
    {
        m_locked = value;
    }

    public bool IsHidden()
    {
        return m_hidden;
    }

    public void SetHidden(bool value)
    {
        m_hidden = value;
    }

    public bool IsPrintable()
    {
        return m_printable;
    }

    public void SetPrintable(bool value)
    {
        m_printable = value;
    }

    public bool IsProtected()
    {
        return m_protected;
    }

    public void SetProtected(bool value)
    {
        m_protected = value;
    }

    public StyleSource2 GetShapes()
    {
        if (m_shapes == null)
        {
            m_shapes = new StyleSource2(m_sheet, this);
        }
        return m_shapes;
    }

    internal StyleSource2 GetShapeList()
    {
        return m_shapes;
    }

    internal StyleFormat GetConnectors()
    {
        if (m_connectors == null)
        {
            m_connectors = new StyleFormat(m_sheet, this, ConnectorKind.Cursor);
        }
        return m_connectors;
    }
}

#if AUTOFILTER_B
// Out: the B autofilter's custom-filter matcher over SheetCellState; named only by IntegerRecord (out, named by no file)
// and by the B readers (SheetReader3.4, SheetRecordReader.2, out). A keeps this content in StyleEntry2's CriteriaCollection.
/// <summary>
/// Checks whether the fill of a cell matches a row style.
/// </summary>
internal class CellBorderMatcher
{
    #region Fields

    private SheetCellState m_state;

    private int m_rowIndex;

    private bool m_useDefault = true;

    private ColorValue2 m_brush = new ColorValue2(false);
    #endregion

    internal CellBorderMatcher(SheetCellState state)
    {
        m_state = state;
    }

    internal bool MatchesCell(Cell3 cell, int row, int column)
    {
        SheetContext context = m_state.Context.aolm().aecd();
        Workbook2 workbook = context.jsn();

        // A negative row index matches every cell.
        if (m_rowIndex < 0)
        {
            return true;
        }
        if (m_rowIndex >= workbook.DifferentialFormats().Count)
        {
            return true;
        }

        SheetShape expected = workbook.DifferentialFormats()[m_rowIndex];
        SheetShape actual;
        // When the lookup returns -1, the workbook's default shape stands in for the cell's own.
        int found = context.jsq().aeao(cell, 0, 0);
        if (found != -1)
        {
            actual = workbook.rek(found);
        }
        else
        {
            actual = workbook.rfh();
        }

        // When the default is not used, a relative colour is checked only for black. The low 24
        // bits must be zero and alpha is ignored, so both 0xFF000000 and 0x00000000 match.
        if (!m_useDefault)
        {
            if (!expected.amfi.IsSystem())
            {
                return actual.ChildShapes().formatData.IsEqualTo(expected.amfi, workbook.rdq(), workbook.rdq());
            }
            Color color = actual.ChildShapes().Color();
            return (color.ToArgb() & 0xFFFFFF) == 0;
        }

        // None and Solid placements compare only the primary colour. Any other placement must also
        // match the foreground fill.
        switch (expected.Placement())
        {
            case AlignmentCode.None:
                return actual.Placement() == AlignmentCode.None;
            case AlignmentCode.Solid:
                if (actual.Placement() != AlignmentCode.Solid)
                {
                    return false;
                }
                return actual.amfi.IsEqualTo(expected.amfi, workbook.rdq(), workbook.rdq());
        }

        if (actual.Placement() != expected.Placement())
        {
            return false;
        }
        if (!actual.amfi.IsEqualTo(expected.amfi, workbook.rdq(), workbook.rdq()))
        {
            return false;
        }
        return actual.ForegroundFill.IsEqualTo(expected.ForegroundFill, workbook.rdq(), workbook.rdq());
    }

    /// <summary>
    /// Only the default flag and the row index are copied. The brush keeps its current value until
    /// ApplyBrush sets it.
    /// </summary>
    internal void CopyFrom(CellBorderMatcher source, bool deep)
    {
        m_useDefault = source.m_useDefault;
        m_rowIndex = source.m_rowIndex;
    }

    public bool GetUseDefault()
    {
        return m_useDefault;
    }

    public void SetUseDefault(bool value)
    {
        m_useDefault = value;
    }

    internal int GetRowIndex()
    {
        return m_rowIndex;
    }

    internal void SetRowIndex(int value)
    {
        m_rowIndex = value;
    }

    internal ColorValue2 GetBrush()
    {
        return m_brush;
    }

    internal void SetBrush(ColorValue2 value)
    {
        m_brush = value;
    }

    public Color GetColor(Workbook2 workbook)
    {
        return m_brush.ResolveColor(workbook.rdq());
    }

    /// <summary>
    /// A row index of 1, or any index of 0 or below, counts as a single row.
    /// </summary>
    internal bool IsSingleRow()
    {
        if (m_rowIndex > 0)
        {
            return m_rowIndex == 1;
        }
        return true;
    }

    internal void ApplyBrush(Workbook2 workbook)
    {
        // For a single row, the brush is left unchanged.
        if (IsSingleRow())
        {
            return;
        }
        SheetShape shape = workbook.DifferentialFormats()[m_rowIndex];
        if (m_useDefault)
        {
            // The brush takes the shape's colour object itself rather than a copy of it.
            m_brush = shape.amfi;
            return;
        }
        m_brush = shape.ForegroundFill;
    }
}
#endif

#if MELLARIO_RANGEIMAGE_A
// Out: the A sparkline image job over RangeImage; made only by RangeImageExporter (out). The built job is ExportJob.
/// <summary>
/// Exports a chart with the renderer matching its kind.
/// </summary>
internal partial class EmfExportJob : IObjectReference
{
    #region Fields

    private ConverterSetting m_setting;

    private SheetContext2 m_chart;

    private RangeImage m_image;

    private int m_width;

    private int m_height;

    private Stream m_stream;

    private Canvas m_context;

    private string m_fileName = "";
    #endregion

    internal EmfExportJob(string fileName, ConverterSetting setting, SheetContext2 chart, RangeImage image, int width, int height)
    {
        m_fileName = fileName;
        m_setting = setting;
        m_chart = chart;
        m_image = image;
        m_width = width;
        m_height = height;
    }

    internal EmfExportJob(ConverterSetting setting, SheetContext2 chart, RangeImage image, int width, int height)
    {
        m_setting = setting;
        m_chart = chart;
        m_image = image;
        m_width = width;
        m_height = height;
    }

    internal EmfExportJob(string fileName, SheetContext2 chart, RangeImage image, int width, int height)
    {
        m_fileName = fileName;
        m_chart = chart;
        m_image = image;
        m_width = width;
        m_height = height;
    }

    internal EmfExportJob(Stream stream, ConverterSetting setting, SheetContext2 chart, RangeImage image, int width, int height)
    {
        m_stream = stream;
        m_setting = setting;
        m_chart = chart;
        m_image = image;
        m_width = width;
        m_height = height;
    }

    public Canvas GetContext()
    {
        return m_context;
    }

    public void SetContext(Canvas context)
    {
        m_context = context;
    }

    /// <summary>
    /// Only Trend, Standard and Bar charts are rendered. Any other kind returns without output.
    /// Each renderer gets the current context and null in the same argument position.
    /// </summary>
    public void Export()
    {
        if (m_chart.GetMode() == ConverterMode.Trend)
        {
            TrendChartRenderer trendRenderer = new TrendChartRenderer(m_chart, m_image.GetRecords(), m_width, m_height, null, GetContext());
            trendRenderer.Render();
            return;
        }
        if (m_chart.GetMode() == ConverterMode.Chart)
        {
            ChartRenderer3 chartRenderer = new ChartRenderer3(m_chart, m_image.GetRecords(), m_width, m_height, null, GetContext());
            chartRenderer.Render();
            return;
        }
        if (m_chart.GetMode() == ConverterMode.Bar)
        {
            BarChartRenderer2 barRenderer = new BarChartRenderer2(m_chart, m_image.GetRecords(), m_width, m_height, null, GetContext());
            barRenderer.Render();
        }
    }
}
#endif

/// <summary>
/// Draws the outline line of a border shape.
/// </summary>
internal class BorderOutline : ShapeRenderer3
{
    internal BorderOutline(Canvas context, float x, float y, LayoutItem item)
        : base(context, x, y, item)
    {
    }

    internal override GraphicsPath CreateShapePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        // When this check holds, an empty path is returned and nothing is drawn.
        if (Shape.PaddingCalc().aiey())
        {
            return path;
        }

        // A shape no wider than the padding value collapses to a vertical line at half of
        // bounds.Right. For example, Right 20 puts it 10 units right of OffsetX.
        if (Shape.ContentWidth() <= Shape.PaddingCalc().aiff())
        {
            PointF start = new PointF(Shape.OffsetX() + bounds.Right / 2f, Shape.OffsetY());
            PointF end = new PointF(Shape.OffsetX() + bounds.Right / 2f, Shape.OffsetY() + Shape.ContentHeight());
            // Values 1 and 4 draw the line top to bottom. All others draw it bottom to top.
            if (Shape.aoop == 1 || Shape.aoop == 4)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        // A shape no taller than the padding value collapses to a horizontal line at half of
        // bounds.Bottom.
        if (Shape.ContentHeight() <= Shape.PaddingCalc().aiff())
        {
            PointF start = new PointF(Shape.OffsetX(), Shape.OffsetY() + bounds.Bottom / 2f);
            PointF end = new PointF(Shape.OffsetX() + Shape.ContentWidth(), Shape.OffsetY() + bounds.Bottom / 2f);
            // Values 1 and 2 draw the line left to right. All others draw it right to left.
            if (Shape.aoop == 1 || Shape.aoop == 2)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        // The far corners use Width and Height directly as coordinates, not Right and Bottom.
        PointF topLeft = new PointF(bounds.X, bounds.Y);
        PointF bottomLeft = new PointF(bounds.X, bounds.Height);
        PointF bottomRight = new PointF(bounds.Width, bounds.Height);
        PointF topRight = new PointF(bounds.Width, bounds.Y);
        // Each value picks a diagonal and its direction. Any value outside 1 to 4 leaves the path
        // empty.
        switch (Shape.aoop)
        {
            case 1:
                path.AddLine(topLeft, bottomRight);
                break;
            case 2:
                path.AddLine(bottomLeft, topRight);
                break;
            case 3:
                path.AddLine(bottomRight, topLeft);
                break;
            case 4:
                path.AddLine(topRight, bottomLeft);
                break;
        }
        return path;
    }

    internal override void RenderShape()
    {
        if (Shape.PaddingCalc().aiey())
        {
            return;
        }
        RectangleF widthBounds = Shape.ResolveDrawBounds();
        RectangleF heightBounds = Shape.ResolveDrawBounds();
        // The outline is drawn 18 units below PosY.
        DrawOutline(Target, PosX, PosY + 18f, widthBounds.Width, heightBounds.Height);
    }
}
