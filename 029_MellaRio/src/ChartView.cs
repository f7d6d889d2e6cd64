/*
 * Holds the settings and parts of one chart and draws it onto a canvas supplied from outside.
 * Initialize builds every owned part (chart and plot areas, axes, title, legend, data labels,
 * palettes, series list, child views) with default values, and the accessors hand these parts out,
 * often once as the concrete type for internal use and once as an interface. The canvas set
 * through SetRenderContext is read by Render: Render paints the frame, lays the chart out through
 * AxisScaleSolver or ChartLabelLayout depending on IsMultiSeriesType, runs the layout engine, and
 * last draws each child view as an EMF image. RenderPreview runs only the layout step. Dispose
 * releases the owned parts, the series groups and the child views, recursing into each child.
 */
using MellaRio;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ChartView : IRecordReader
{
    #region 字段

    /// <summary>
    /// Read through IsDirty and written through set_IsExporting; Initialize resets it to false.
    /// </summary>
    internal bool isExporting;

    /// <summary>
    /// Not assigned by Initialize, so it stays null until SetRenderContext is called; Render,
    /// ExportSeriesImages and GetCanvas all draw onto whatever is stored here.
    /// </summary>
    private Canvas renderContext;
    private ChartLayout xAxis;
    private ChartLayout yAxis;
    private ChartLayout titleBox;
    private ChartLayout legend;
    private StrokeContext seriesFactory;
    private PatternKind2 chartType;
    private ElementList dataSeries;
    private TextBoxLayout chartArea;
    private TextBoxLayout plotArea;
    private CaptionLabel renderOptions;
    private bool isPrinting;
    private bool gridVisible;
    private bool allowZoom;
    private ShapeLayout chartBorder;
    /// <summary>
    /// Both palettes are filled with the same colors by SetPalette and differ only in the
    /// true/false flag passed to their constructor and to SetColors; GetPalette(bool) chooses
    /// between them.
    /// </summary>
    private ColorPalette4 palette;
    private ColorPalette4 invertedPalette;
    private bool autoFit;
    private string title;
    private PlotItemList childViews;
    private ChartLayout dataLabels;
    private int plotWidth;
    private int plotHeight;
    private int seriesDepth;
    private int legendWidth;
    /// <summary>
    /// Stored as given; ShadowSize reduces it modulo 360 on every read.
    /// </summary>
    private int rotation;
    private int borderWidth;
    private ViewRenderer gridStyle;
    private StrokeHolder legendStyle;
    private bool showTitle;
    private bool showLegend;
    private int offsetX;
    private int spacing;
    private FormatContext formatter;
    private ShapeCollection3 layoutEngine;
    private int exportWidth;
    private int exportHeight;
    private int exportScale;
    private RectangleF bounds;
    private float zoomFactor;
    /// <summary>
    /// Kept in the units it was set in; GetSelectionBounds may rescale it on the way out.
    /// </summary>
    private Rectangle selectionBounds = Rectangle.Empty;

    internal Rectangle ClipBounds = Rectangle.Empty;
    internal bool IsInitialized;
    internal ChartLayout ActiveAxis;
    internal double MinimumX;
    internal double MaximumX;
    internal bool IsLocked;

    /// <summary>
    /// True only while RenderPreview runs its layout step, and readable through get_IsRedrawPending
    /// during that call.
    /// </summary>
    private bool redrawPending;
    private bool disposed;

    #endregion 字段

    /// <summary>
    /// Unlike the parameterless constructor, this one leaves the plot area line color as the plot
    /// area sets it.
    /// </summary>
    public ChartView(Font font, Color color)
    {
        Initialize(font, color);
    }

    public ChartView()
    {
        this.selectionBounds = Rectangle.Empty;
        this.ClipBounds = Rectangle.Empty;
        Initialize(null, Color.Empty);
        // Runs after Initialize because the plot area and palette are created there; the line
        // color is entry 55 of the non-inverted palette.
        plotArea.GetFormatSettings().LineColor(GetPalette(false).GetColor(55));
    }

    /// <summary>
    /// Builds every part this view owns and sets the defaults; both constructors call it, so
    /// anything created here exists before any accessor can run.
    /// </summary>
    private void Initialize(Font font, Color color)
    {
        #region 属性初始化

        this.palette = new ColorPalette4(null, false);
        this.invertedPalette = new ColorPalette4(null, true);
        this.chartArea = new TextBoxLayout(this, this, (0));
        this.chartArea.BoundsWidth(533);
        this.chartArea.BoundsHeight(400);
        this.chartArea.ApplyFont(font);
        // The parameterless constructor passes Color.Empty, so in that case the chart area keeps
        // its own font color.
        if (!color.IsEmpty)
        {
            this.chartArea.FontColor(color);
        }

        // The five ChartLayout parts differ only in the element kind passed in (0 to 4); the y
        // axis and legend start hidden.
        this.xAxis = new ChartLayout(this, (0));

        this.yAxis = new ChartLayout(this, (ElementKind)(2));
        this.yAxis.IsVisible(false);

        this.titleBox = new ChartLayout(this, (ElementKind)(1));
        this.legend = new ChartLayout(this, (ElementKind)(3));
        this.legend.IsVisible(false);
        this.dataLabels = new ChartLayout(this, ((ElementKind)(4)));
        // chartType is still 0 here, because it is assigned later in this method, and 0 is not one
        // of the EMF-exportable types, so the data labels start hidden on a new view.
        this.dataLabels.IsVisible(IsEmfExportable());
        this.renderOptions = new CaptionLabel(this);
        this.isPrinting = false;
        this.gridVisible = true;
        this.allowZoom = true;
        this.chartBorder = new ShapeLayout(this, this, ((AreaKind)(10)));
        this.dataSeries = new ElementList(this);
        this.plotArea = new TextBoxLayout(this, this, ((AreaKind)(1)));
        this.seriesFactory = new StrokeContext(this, this, ((AreaKind)(8)));
        // Type 14 is outside the IsMultiSeriesType list, so a new view lays out through
        // AxisScaleSolver.
        this.chartType = ((PatternKind2)(14));
        isExporting = false;
        title = "";
        showLegend = true;
        showTitle = true;
        childViews = new PlotItemList();
        autoFit = true;

        // Every default lies inside the range its setter accepts: plot width 100 in 20..2000, plot
        // height 150 and series depth 150 in 0..500; the series depth is not pushed to series
        // groups here, because only ApplyScale does that.
        plotWidth = 100;
        plotHeight = 150;
        seriesDepth = 150;
        borderWidth = 100;
        legendWidth = 15;
        rotation = 20;

        gridStyle = new ViewRenderer(this);
        legendStyle = new StrokeHolder(this);
        layoutEngine = new ShapeCollection3(this);
        formatter = new FormatContext();

        #endregion 属性初始化
    }

    /// <summary>
    /// A stored width of 0 reads back as 1; the setter rejects anything below 1 with an exception,
    /// so only a width set directly on the chart area can be 0.
    /// </summary>
    public int Width
    {
        get
        {
            if (this.chartArea.BoundsWidth() == 0)
                return 1;
            return (this.chartArea.BoundsWidth());
        }
        set
        {
            if (value < 1)
            {
                throw new Exception("宽度设置错误");
            }
            this.chartArea.BoundsWidth(value);
        }

    }

    /// <summary>
    /// Mirrors Width: a stored height of 0 reads as 1, and SetHeight throws for values below 1.
    /// </summary>
    public int get_Height()
    {
        if (this.chartArea.BoundsHeight() == 0)
            return 1;
        return (this.chartArea.BoundsHeight());
    }

    public void SetHeight(int height)
    {
        if (height < 1)
        {
            throw new Exception("高度设置错误");
        }
        this.chartArea.BoundsHeight(height);
    }

    /// <summary>
    /// ExportSeriesImages uses a child view's OffsetX and GetSpacing as the top-left corner where
    /// that child's image is drawn on the parent canvas.
    /// </summary>
    public virtual int OffsetX()
    {
        return this.offsetX;
    }

    public virtual void set_Margin(int value)
    {
        offsetX = value;
    }

    public virtual int GetSpacing()
    {
        return spacing;
    }

    public virtual void set_Spacing(int value)
    {
        spacing = value;
    }

    internal ChartLayout GetXAxis()
    {
        return this.xAxis;
    }

    public CellWriter2 HorizontalBarView()
    {
        return this.xAxis;
    }

    internal ChartLayout GetYAxis()
    {
        return this.yAxis;
    }

    public CellWriter2 GetYAxisView()
    {
        return this.yAxis;
    }

    internal TextBoxLayout GetChartArea()
    {
        return this.chartArea;
    }

    public ITextLayout GetChartAreaView()
    {
        return this.chartArea;
    }

    internal CaptionLabel GetRenderOptions()
    {
        return this.renderOptions;
    }

    public ControlBase GetRenderOptionsView()
    {
        return this.renderOptions;
    }

    public int ZoomWidth()
    {
        return plotWidth;
    }

    /// <summary>
    /// Values outside 20..2000 are ignored without an error, e.g. 10 or 2500 leave plotWidth at its
    /// old value.
    /// </summary>
    public void SetZoomWidth(int value)
    {
        if (value < 20)
        {
            return;
        }
        if (value > 2000)
        {
            return;
        }

        plotWidth = value;
    }

    public int ZoomHeight()
    {
        return plotHeight;
    }

    /// <summary>
    /// Accepts 0..500 inclusive and ignores anything else without an error.
    /// </summary>
    public void SetZoomHeight(int value)
    {
        if (value < 0)
        {
            return;
        }
        if (value > 500)
        {
            return;
        }
        plotHeight = value;
    }

    public int GetSeriesDepth()
    {
        return seriesDepth;
    }

    /// <summary>
    /// Uses the same 0..500 range as SetZoomHeight; an accepted value is stored and pushed as the
    /// gap width to each series group already in dataSeries, so groups added afterwards do not
    /// receive it from here.
    /// </summary>
    public void ApplyScale(int value)
    {
        if (value < 0)
        {
            return;
        }
        if (value > 500)
        {
            return;
        }
        seriesDepth = value;
        foreach (ChartSeriesGroup series in dataSeries)
        {
            series.GapWidth(value);
        }
    }

    public int GetLegendWidth()
    {
        return legendWidth;
    }

    public void set_LegendWidth(int value)
    {
        legendWidth = value;
    }

    public int PageSpacing()
    {
        return borderWidth;
    }

    public void set_BorderWidth(int value)
    {
        borderWidth = value;
    }

    /// <summary>
    /// ShowGuides reads showTitle and IsScrollable reads showLegend; their setters are
    /// set_ShowTitle and set_ShowLegend.
    /// </summary>
    public bool ShowGuides()
    {
        return showTitle;
    }

    public void set_ShowTitle(bool value)
    {
        showTitle = value;
    }

    public bool IsScrollable()
    {
        return showLegend;
    }

    public void set_ShowLegend(bool value)
    {
        showLegend = value;
    }

    internal StrokeHolder GetLegendStyle()
    {
        return this.legendStyle;
    }

    public IWorkbookPart GetLegendStyleBase()
    {
        return this.legendStyle;
    }

    /// <summary>
    /// Paired with set_IsDirty, which is the only writer of isPrinting.
    /// </summary>
    public bool IsPrinting()
    {
        return isPrinting;
    }

    public void set_IsDirty(bool value)
    {
        isPrinting = value;
    }

    /// <summary>
    /// Paired with set_IsEnabled, which writes gridVisible.
    /// </summary>
    public bool IsGridVisible()
    {
        return gridVisible;
    }

    public void set_IsEnabled(bool value)
    {
        gridVisible = value;
    }

    public bool AllowZoom()
    {
        return allowZoom;
    }

    public void SetAllowZoom(bool value)
    {
        allowZoom = value;
    }

    internal ShapeLayout GetChartBorder()
    {
        return this.chartBorder;
    }

    public IPropertyHolder GetChartBorderView()
    {
        return this.chartBorder;
    }

    internal ElementList GetDataSeries()
    {
        return this.dataSeries;
    }

    public IRecordCollection PageListView()
    {
        return this.dataSeries;
    }

    internal TextBoxLayout GetPlotArea()
    {
        return this.plotArea;
    }

    public ITextLayout OverlayView()
    {
        return this.plotArea;
    }

    /// <summary>
    /// C# remainder keeps the sign, so a rotation of 380 reads as 20 and -30 reads as -30.
    /// </summary>
    public int ShadowSize()
    {
        return rotation % 360;
    }

    public void SetRotation(int value)
    {
        rotation = value;
    }

    internal ChartLayout GetTitleBox()
    {
        return this.titleBox;
    }

    public CellWriter2 GetTitleBoxView()
    {
        return this.titleBox;
    }

    internal ChartLayout GetLegend()
    {
        return this.legend;
    }

    public CellWriter2 GetLegendView()
    {
        return this.legend;
    }

    internal ChartLayout GetDataLabels()
    {
        return this.dataLabels;
    }

    public CellWriter2 GetDataLabelsView()
    {
        return this.dataLabels;
    }

    internal StrokeContext GetSeriesFactory()
    {
        return this.seriesFactory;
    }

    public IDocumentSession GetSeriesFactoryView()
    {
        return this.seriesFactory;
    }

    /// <summary>
    /// 获取图表类型。
    /// </summary>
    public PatternKind2 GetChartType()
    {
        return this.chartType;
    }

    /// <summary>
    /// 设置图表类型。
    /// </summary>
    public void SetChartType(PatternKind2 value)
    {
        this.chartType = value;
    }

    internal ViewRenderer GetGridStyle()
    {
        return this.gridStyle;
    }

    /// <summary>
    /// GetAxisHost, BodyBandView and FooterBandView all return the same gridStyle instance.
    /// </summary>
    public ISessionHost GetAxisHost()
    {
        return this.gridStyle;
    }

    public ISessionHost BodyBandView()
    {
        return this.gridStyle;
    }

    public ISessionHost FooterBandView()
    {
        return this.gridStyle;
    }

    /// <summary>
    /// Always returns 0, and SetIgnoredValue discards its argument.
    /// </summary>
    public int GetIgnoredValue()
    {
        return 0;
    }

    public void SetIgnoredValue(int value)
    {
    }

    /// <summary>
    /// Always reports true, and SetReadOnly has no effect.
    /// </summary>
    public bool IsReadOnly()
    {
        return true;
    }

    public void SetReadOnly(bool value)
    {
        return;
    }

    internal ColorPalette4 GetPalette(bool inverted)
    {
        if (inverted)
        {
            return (this.invertedPalette);
        }
        else
        {
            return (this.palette);
        }
    }

    /// <summary>
    /// Both palettes receive the same array, so they always stay in step.
    /// </summary>
    public void SetPalette(Color[] colors)
    {
        this.palette.SetColors(colors, false);
        this.invertedPalette.SetColors(colors, true);
    }

    public bool IsDirty()
    {
        return isExporting;
    }

    public void set_IsExporting(bool value)
    {
        isExporting = value;
    }

    public string StatusText()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    /// <summary>
    /// 获取推荐的图像像素值。
    /// </summary>
    public Size GetImageSize()
    {
        int extra = (int)GetChartArea().GetFormatSettings().GetSegments().Width();
        if (extra <= 1)
        {
            return new Size(Width, get_Height());
        }
        return new Size(Width + extra, get_Height() + extra);
    }

    /// <summary>
    /// Decides the layout path for Render and RenderPreview: true sends the chart to
    /// ChartLabelLayout, false to AxisScaleSolver; every type IsEmfExportable accepts is also in
    /// this list.
    /// </summary>
    internal bool IsMultiSeriesType()
    {
        int type = (int)(this.GetChartType());
        switch (type)
        {
            case 3:
            case 4:
            case 5:
            case 9:
            case 10:
            case 11:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 43:
            case 45:
            case 48:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 69:
            case 70:
            case 71:
            case 72:
                return (true);

            default:
                return (false);
        }
    }

    public ShapeCollection3 GetLayoutEngine()
    {
        return this.layoutEngine;
    }

    /// <summary>
    /// Render calls RenderAll on whatever engine is stored here, so a replacement takes effect at
    /// the next Render.
    /// </summary>
    public void SetLayoutEngine(ShapeCollection3 value)
    {
        this.layoutEngine = value;
    }

    public ICellCollection PageCollection()
    {
        return this.childViews;
    }

    /// <summary>
    /// Reads autoFit, which SetAutoFit writes.
    /// </summary>
    public bool IsEnabled()
    {
        return this.autoFit;
    }

    public void SetAutoFit(bool value)
    {
        this.autoFit = value;
    }

    /// <summary>
    /// For each child view, exports it to EMF in memory at its padded GetImageSize size, then draws
    /// the result onto this view's canvas in the child's unpadded Width x get_Height rectangle.
    /// </summary>
    internal void ExportSeriesImages()
    {
        for (int i = 0; i < this.PageCollection().Count; i++)
        {
            ChartView childView;
            childView = childViews.GetItem(i);

            using (MemoryStream ms = new MemoryStream())
            {
                // A fresh canvas is built per child over its own stream, so no child's output
                // mixes with another's.
                int outputType = EmfExportFactory.ExportModeFlag;
                Canvas canvas = EmfExportFactory.CreateExport(outputType, childView.GetImageSize().Width,
                    childView.GetImageSize().Height, ImageFormat.Emf,
                    null, ms, childView);
                // Prepare is what renders the child into ms; if nothing was written the child is
                // skipped.
                canvas.Prepare();

                // An empty stream is skipped because Image.FromStream cannot load an image from no
                // data.
                if (ms.Length != 0)
                {
                    // Writing leaves the position at the end, so the stream is rewound to let the
                    // image be read from its first byte.
                    ms.Seek(0, SeekOrigin.Begin);
                    Image image = Image.FromStream(ms);
                    // The image is disposed in finally, inside the using block, so it is released
                    // even if DrawImage throws and before ms is closed, which GDI+ needs for an
                    // image loaded from a stream.
                    try
                    {
                        this.GetRenderContext().DrawImage(image, childView.OffsetX(), childView.GetSpacing(), childView.Width, childView.get_Height());
                    }
                    finally { if (image != null) image.Dispose(); }
                }
            }
        }
    }

    #region 内部属性

    /// <summary>
    /// Font and color are read from the chart area on every call rather than cached.
    /// </summary>
    internal Font GetChartFont()
    {
        return this.chartArea.CellFont();
    }

    internal Color GetChartColor()
    {
        return this.chartArea.FontColor();
    }

    internal int ExportWidth
    {
        get { return exportWidth; }
        set { exportWidth = value; }
    }

    internal int ExportHeight
    {
        get { return exportHeight; }
        set { exportHeight = value; }
    }

    internal int ExportScale
    {
        get { return exportScale; }
        set { exportScale = value; }
    }

    internal RectangleF GetBounds()
    {
        return bounds;
    }

    internal void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    internal float get_ZoomFactor()
    {
        return zoomFactor;
    }

    internal void SetZoomFactor(float value)
    {
        zoomFactor = value;
    }

    /// <summary>
    /// While the plot area is not enabled, the stored rectangle is returned as is; otherwise each
    /// coordinate is mapped onto a 0..4000 scale of the chart area minus LargeGap on both sides,
    /// rounded by adding 0.5. For example, with 400 pixels left across, an X of 100 becomes
    /// (int)(100 * 4000 / 400 + 0.5) = 1000.
    /// </summary>
    internal Rectangle GetSelectionBounds()
    {
        if (!OverlayView().IsEnabled())
        {
            return (this.selectionBounds);
        }

        int width = chartArea.BoundsWidth() - 2 * AxisScaleSolver.LargeGap;
        int height = chartArea.BoundsHeight() - 2 * AxisScaleSolver.LargeGap;
        Rectangle scaled = new Rectangle((int)(selectionBounds.X * 4000f / width + 0.5), (int)(selectionBounds.Y * 4000f / height + 0.5), (int)(selectionBounds.Width * 4000f / width + 0.5), (int)(selectionBounds.Height * 4000f / height + 0.5));

        return scaled;
    }

    internal void SetSelectionBounds(Rectangle value)
    {
        selectionBounds = value;
    }

    /// <summary>
    /// Accepts six chart types, all of which also count as multi-series types.
    /// </summary>
    internal bool IsEmfExportable()
    {
        switch ((int)this.chartType)
        {
            case 3:
            case 17:
            case 27:
            case 34:
            case 43:
            case 56:
                return true;

            default:
                return false;
        }
    }

    public FormatContext RendererHost()
    {
        return formatter;
    }

    public void SetFormatter(FormatContext value)
    {
        formatter = value;
    }
    #endregion 内部属性

    /// <summary>
    /// Runs only the layout step that Render also runs, without the frame, the layout engine or
    /// child images, and marks redrawPending for the duration.
    /// </summary>
    public void RenderPreview()
    {
        redrawPending = true;
        if (!IsMultiSeriesType())
        {
            AxisScaleSolver.RenderLayout(this);
        }
        else
        {
            ChartLabelLayout.RenderChart(this);
        }

        redrawPending = false;
    }

    internal bool get_IsRedrawPending()
    {
        return redrawPending;
    }

    /// <summary>
    /// Steps run in drawing order on one canvas, so the frame is painted first, then the layout,
    /// then the layout engine's shapes, and the child images last, above everything else; the
    /// render context must already be set.
    /// </summary>
    public void Render()
    {
        RoundedPainter.PaintControlFrame(GetRenderContext(), this);

        if (!IsMultiSeriesType())
        {
            AxisScaleSolver.RenderLayout(this);
        }
        else
        {
            ChartLabelLayout.RenderChart(this);
        }

        this.GetLayoutEngine().RenderAll(GetRenderContext());
        this.ExportSeriesImages();
    }

    /// <summary>
    /// 返回设置了生成时指定的渲染引擎。
    /// </summary>
    public Canvas GetRenderContext()
    {
        return this.renderContext;
    }

    public void SetRenderContext(Canvas value)
    {
        this.renderContext = value;
    }

    // The names the renderers give the render canvas and the width.
    internal Canvas GetCanvas() { return this.renderContext; }

    /// <summary>
    /// Goes through Width, so a zero chart area width is reported as 1.
    /// </summary>
    internal int GetWidth() { return Width; }

    #region IDisposable 成员

    /// <summary>
    /// Calls Dispose(false), which releases no parts and only marks the view as disposed.
    /// </summary>
    ~ChartView()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        // GC.SuppressFinalize stops the finalizer from running Dispose(false) again after the
        // parts are released.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing, so a part is never disposed twice
        // through this view.
        if (!disposed)
        {
            if (disposing)
            {
                if (seriesFactory != null)
                    seriesFactory.Dispose();
                if (plotArea != null)
                    plotArea.Dispose();
                if (chartArea != null)
                    chartArea.Dispose();
                if (chartBorder != null)
                    chartBorder.Dispose();
                if (legendStyle != null)
                    legendStyle.Dispose();
                if (gridStyle != null)
                    gridStyle.Dispose();
                if (renderOptions != null)
                    renderOptions.Dispose();
                if (xAxis != null)
                    xAxis.Dispose();
                if (yAxis != null)
                    yAxis.Dispose();
                if (titleBox != null)
                    titleBox.Dispose();
                if (legend != null)
                    legend.Dispose();
                if (dataLabels != null)
                    dataLabels.Dispose();

                // Series groups are fetched by index, and null entries are skipped.
                if (dataSeries != null)
                    for (int i = 0; i < dataSeries.Count; i++)
                    {
                        ChartSeriesGroup series;
                        series = dataSeries.ElementAt(i);
                        if (series != null)
                            series.Dispose();
                    }

                // Each child's Dispose in turn releases that child's own series and child views,
                // so a whole tree of views is released from the root.
                if (childViews != null)
                    for (int i = 0; i < childViews.Count; i++)
                    {
                        ChartView childView;
                        childView = childViews.GetItem(i);
                        if (childView != null)
                            childView.Dispose();
                    }
            }
            disposed = true;
        }
    }

    #endregion IDisposable 成员
}
