/*
 * Holds the settings of one chart element, which is a title, a legend or an axis as chosen by the
 * ElementKind passed to the constructor. Each setting is exposed as a pair of same-named methods:
 * a getter with no parameters and a setter with one argument. The constructor fills in defaults
 * and creates the style, stroke and text helpers the layout owns, and Dispose releases the three
 * disposable helpers. Several setters also change a second field, so call order matters: a later
 * direct setter can overwrite a flag that an earlier one cleared. While IsUpdating is true, the
 * Effective readers pass stored limits through DrawingUtils.Log10Value, and per-kind lookups go
 * through the owning ChartView.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayout : CellWriter2
{
    /// <summary>
    /// The owning view is set once in the constructor and is used by HasNoItems and
    /// ResolveSeriesLayout to reach data series and sibling layouts.
    /// </summary>
    private ChartView chartView;
    internal ArrayList tickValues = new ArrayList();
    private ElementKind kind;
    private bool visible;
    private ElementStyle primaryAxis;
    private ValueRange primaryUnit;
    private Orientation2 primaryScale;
    private double zoomLevel;
    private AlignMode updateStatus;
    private bool isUpdating;
    private bool fitToPage;
    private bool showGridlines;
    private ElementStyle secondaryAxis;
    private ElementStyle tertiaryAxis;
    private PaneKind fill;
    private double lowerBound;
    private ValueRange lowerUnit;
    private double lowerLimit;
    private PaneKind lowerFillMode;
    private double upperBound;
    private ValueRange upperUnit;
    private double upperLimit;
    private Alignment6 direction;
    private TextStyle renderer;
    private int copies;
    private bool centerHorizontally;
    private int maxSegments;
    private StrokeContext scroller;
    private bool printComments;
    private bool centerVertically;
    private bool printGridlines;
    private bool draftQuality;
    private TextFormat legendPanel;
    internal double leftMargin;
    internal double topMargin;
    internal double rightMargin;
    internal double bottomMargin;
    private int labelPrecision;
    private int labelDigits;
    internal float tickWidth;
    internal float tickHeight;
    internal float gapX;
    internal float gapY;
    internal float padX;
    internal float padY;
    internal ArrayList segments;
    internal int selectedIndex;
    internal bool needsRefresh;
    private AnchorKind2 palette;
    private bool isCalibrated;
    internal bool isPrinting;
    internal bool isClipped;
    private bool disposed;
    /// <summary>
    /// Starts true, and PrimaryUnit clears it; only an explicit IsInitialized(true) call sets it
    /// again.
    /// </summary>
    private bool isInitialized = true;
    internal ArrayList entries = new ArrayList();
    internal bool isInteractive = true;
    private ResultKind2 display = ResultKind2.Auto;
    /// <summary>
    /// The default is 10, and the Zoom setter stores any value without a range check.
    /// </summary>
    private double zoom = 10d;
    private string caption = "";
    private PointF anchorPoint = PointF.Empty;
    private PointF centerPoint = PointF.Empty;

    internal AnchorKind2 Palette()
    {
        return palette;
    }

    internal void Palette(AnchorKind2 value)
    {
        palette = value;
    }

    internal bool IsConnectionValid()
    {
        // True only for Title or Legend, while IsConnectionPending covers XAxis and YAxis, so a
        // ZAxis layout satisfies neither test.
        return Connection() == ElementKind.Title || Connection() == ElementKind.Legend;
    }

    internal bool IsConnectionPending()
    {
        return Connection() == ElementKind.XAxis || Connection() == ElementKind.YAxis;
    }

    internal bool IsCalibrated()
    {
        return isCalibrated;
    }

    internal void IsCalibrated(bool value)
    {
        isCalibrated = value;
    }

    internal ChartLayout(ChartView view, ElementKind elementKind)
    {
        chartView = view;
        kind = elementKind;
        visible = true;
        // All three ElementStyle instances are bound to the same view and are returned by the axis
        // accessors under both their concrete and their BorderWriter types.
        primaryAxis = new ElementStyle(view);
        primaryUnit = ValueRange.Auto;
        primaryScale = Orientation2.Horizontal;
        updateStatus = AlignMode.None;
        secondaryAxis = new ElementStyle(view);
        tertiaryAxis = new ElementStyle(view);
        // The tertiary style loses its alignment for every kind, whereas the secondary style loses
        // it only for the kinds listed below.
        tertiaryAxis.SetAlignment(TextAlign.None);
        // XAxis and any unlisted kind keep the secondary style's default alignment.
        switch (elementKind)
        {
            case ElementKind.Title:
            case ElementKind.Legend:
            case ElementKind.YAxis:
            case ElementKind.ZAxis:
                secondaryAxis.SetAlignment(TextAlign.None);
                break;
        }
        scroller = new StrokeContext(view, this, AreaKind.Line);
        isUpdating = false;
        fitToPage = false;
        showGridlines = true;
        fill = PaneKind.Auto;
        lowerBound = 0d;
        lowerUnit = ValueRange.Auto;
        lowerLimit = 0d;
        // The two fill modes start differently: the general fill is Auto, while the lower fill
        // mode is Fixed.
        lowerFillMode = PaneKind.Fixed;
        upperBound = 0d;
        upperUnit = ValueRange.Auto;
        upperLimit = 0d;
        direction = Alignment6.Center;
        renderer = new TextStyle(this);
        // Copies and maxSegments start at 1, the smallest value their setters accept.
        copies = 1;
        centerHorizontally = true;
        maxSegments = 1;
        printComments = true;
        centerVertically = true;
        printGridlines = true;
        draftQuality = true;
        segments = new ArrayList();
        labelPrecision = 4;
        labelDigits = 3;
        // The text helper receives both the view and this layout, so it is created last, after
        // every field it might read has been set.
        legendPanel = new TextFormat(view, this, AreaKind.Text);
    }

    internal ChartView Model()
    {
        return chartView;
    }

    internal ElementKind Connection()
    {
        return kind;
    }

    internal ResultKind2 Display()
    {
        return display;
    }

    internal void Display(ResultKind2 value)
    {
        display = value;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void IsVisible(bool value)
    {
        visible = value;
    }

    public ElementStyle PrimaryAxis()
    {
        return primaryAxis;
    }

    public BorderWriter PrimaryAxisSource()
    {
        return primaryAxis;
    }

    public ValueRange PrimaryUnit()
    {
        return primaryUnit;
    }

    public void PrimaryUnit(ValueRange value)
    {
        primaryUnit = value;
        // A unit change marks the layout as not initialized, so any code that reads IsInitialized
        // sees that it must rebuild.
        IsInitialized(false);
    }

    public Orientation2 PrimaryScale()
    {
        return primaryScale;
    }

    public void PrimaryScale(Orientation2 value)
    {
        primaryScale = value;
    }

    public double ZoomLevel()
    {
        return zoomLevel;
    }

    public void ZoomLevel(double value)
    {
        zoomLevel = value;
        // Any explicit zoom level, even the current one, switches the update status to Custom.
        updateStatus = AlignMode.Custom;
    }

    public AlignMode UpdateStatus()
    {
        return updateStatus;
    }

    public void UpdateStatus(AlignMode value)
    {
        updateStatus = value;
        // Only Auto raises needsRefresh; other values leave the flag as it is, and nothing in this
        // class clears it.
        if (value == AlignMode.Auto)
        {
            needsRefresh = true;
        }
    }

    public bool IsUpdating()
    {
        return isUpdating;
    }

    public void IsUpdating(bool value)
    {
        isUpdating = value;
    }

    public double Zoom()
    {
        return zoom;
    }

    public void Zoom(double value)
    {
        zoom = value;
    }

    public bool FitToPage()
    {
        return fitToPage;
    }

    public void IsEnabled(bool value)
    {
        fitToPage = value;
    }

    public bool ShowGridlines()
    {
        return showGridlines;
    }

    public void ShowGridlines(bool value)
    {
        showGridlines = value;
    }

    public bool IsInitialized()
    {
        return isInitialized;
    }

    public void IsInitialized(bool value)
    {
        isInitialized = value;
    }

    internal ElementStyle SecondaryAxis()
    {
        return secondaryAxis;
    }

    public BorderWriter Header()
    {
        return secondaryAxis;
    }

    internal ElementStyle TertiaryAxis()
    {
        return tertiaryAxis;
    }

    public BorderWriter TertiaryAxisSource()
    {
        return tertiaryAxis;
    }

    public PaneKind Fill()
    {
        return fill;
    }

    public void Fill(PaneKind value)
    {
        fill = value;
    }

    public double TopMargin()
    {
        return lowerBound;
    }

    public void LowerBound(double value)
    {
        // Zero and negative values are ignored, side effect included, so LowerBound(0) leaves both
        // lowerBound and printGridlines unchanged, while LowerBound(2.5) stores 2.5 and clears
        // printGridlines.
        if (value > 0d)
        {
            lowerBound = value;
            printGridlines = false;
        }
    }

    public ValueRange PaperSize()
    {
        return lowerUnit;
    }

    public void LowerUnit(ValueRange value)
    {
        lowerUnit = value;
    }

    public double LeftMargin()
    {
        return lowerLimit;
    }

    public void LowerLimit(double value)
    {
        lowerLimit = value;
        // The flag is cleared for every value, zero included, because there is no guard here.
        centerVertically = false;
    }

    public PaneKind PrintRange()
    {
        return lowerFillMode;
    }

    public void LowerFillMode(PaneKind value)
    {
        lowerFillMode = value;
    }

    public double RightMargin()
    {
        return upperBound;
    }

    public void UpperBound(double value)
    {
        upperBound = value;
        // Storing any upper bound also clears draftQuality through ShowGridlinesEnabled.
        ShowGridlinesEnabled(false);
    }

    public ValueRange PaperSource()
    {
        return upperUnit;
    }

    public void UpperUnit(ValueRange value)
    {
        upperUnit = value;
    }

    public double BottomMargin()
    {
        return upperLimit;
    }

    public void UpperLimit(double value)
    {
        upperLimit = value;
        // CenterVertically(bool) writes printComments, so setting an upper limit clears
        // printComments.
        CenterVertically(false);
    }

    public Alignment6 Scaling()
    {
        return direction;
    }

    public void Direction(Alignment6 value)
    {
        direction = value;
    }

    internal TextStyle Renderer()
    {
        return renderer;
    }

    public IDisplayItem Printer()
    {
        return renderer;
    }

    public int Copies()
    {
        return copies;
    }

    public void Copies(int value)
    {
        // A count of 0 or below keeps the previous count; for example, Copies(0) after Copies(3)
        // still leaves 3.
        if (value > 0)
        {
            copies = value;
        }
    }

    public bool CenterHorizontally()
    {
        return centerHorizontally;
    }

    public void CenterHorizontally(bool value)
    {
        centerHorizontally = value;
    }

    public int FirstPageNumber()
    {
        return maxSegments;
    }

    public void MaxSegments(int value)
    {
        // As with Copies, non-positive values are dropped, so maxSegments never falls below 1.
        if (value > 0)
        {
            maxSegments = value;
        }
    }

    internal StrokeContext Scroller()
    {
        return scroller;
    }

    public IDocumentSession ScrollerSource()
    {
        return scroller;
    }

    public bool PrintComments()
    {
        return printComments;
    }

    public void CenterVertically(bool value)
    {
        printComments = value;
    }

    public bool CenterVertically()
    {
        return centerVertically;
    }

    public void ZoomEnabled(bool value)
    {
        centerVertically = value;
    }

    public bool PrintGridlines()
    {
        return printGridlines;
    }

    public void FitToPageEnabled(bool value)
    {
        printGridlines = value;
    }

    public bool DraftQuality()
    {
        return draftQuality;
    }

    public void ShowGridlinesEnabled(bool value)
    {
        draftQuality = value;
    }

    internal TextFormat LegendPanel()
    {
        return legendPanel;
    }

    public IDocumentReader PageBreaks()
    {
        return legendPanel;
    }

    public string HeaderText()
    {
        return caption;
    }

    public void Caption(string value)
    {
        caption = value;
    }

    internal bool HasNoItems()
    {
        // Only Title and Legend check real groups, through the first and second group lists of the
        // data series; every other kind reports empty.
        if (Connection() == ElementKind.Title)
        {
            return chartView.GetDataSeries().FirstGroups().Count == 0;
        }
        if (Connection() == ElementKind.Legend)
        {
            return chartView.GetDataSeries().SecondGroups().Count == 0;
        }
        return true;
    }

    internal double EffectiveLowerLimit()
    {
        // In update mode the stored limit is converted with DrawingUtils.Log10Value, so
        // comparisons against it happen in that converted space rather than in raw units.
        if (IsUpdating())
        {
            return DrawingUtils.Log10Value(LeftMargin());
        }
        return LeftMargin();
    }

    internal double EffectiveUpperLimit()
    {
        // This uses the same conversion as EffectiveLowerLimit, applied to the value stored by
        // UpperLimit.
        if (IsUpdating())
        {
            return DrawingUtils.Log10Value(BottomMargin());
        }
        return BottomMargin();
    }

    internal double EffectiveZoomLevel()
    {
        // The zoom level is converted only while IsUpdating is true, and otherwise it is returned
        // as stored.
        if (IsUpdating())
        {
            return DrawingUtils.Log10Value(ZoomLevel());
        }
        return ZoomLevel();
    }

    internal double EffectiveLowerBoundValue()
    {
        // Reads the value stored by LowerBound, which TopMargin returns, and converts it only in
        // update mode.
        if (IsUpdating())
        {
            return DrawingUtils.Log10Value(TopMargin());
        }
        return TopMargin();
    }

    internal double EffectiveUpperBoundValue()
    {
        // Reads the value stored by UpperBound, which RightMargin returns, with the same
        // conditional conversion.
        if (IsUpdating())
        {
            return DrawingUtils.Log10Value(RightMargin());
        }
        return RightMargin();
    }

    internal double ClampToRange(double value)
    {
        if (value > EffectiveLowerLimit())
        {
            value = EffectiveLowerLimit();
        }
        if (value < EffectiveUpperLimit())
        {
            value = EffectiveUpperLimit();
        }
        return value;
    }

    internal int LabelPrecision()
    {
        return labelPrecision;
    }

    internal void LabelPrecision(int value)
    {
        labelPrecision = value;
    }

    internal int LabelDigits()
    {
        return labelDigits;
    }

    internal void LabelDigits(int value)
    {
        labelDigits = value;
    }

    /// <summary>
    /// This asks the model for the axis that crosses this one. ZAxis and any other kind return
    /// null, so callers must check for it.
    /// </summary>
    internal ChartLayout ResolveSeriesLayout()
    {
        // Each listed kind is mapped to the model getter named for that kind.
        switch (Connection())
        {
            case ElementKind.Title:
                return Model().GetTitleBox();
            case ElementKind.XAxis:
                return Model().GetXAxis();
            case ElementKind.Legend:
                return Model().GetLegend();
            case ElementKind.YAxis:
                return Model().GetYAxis();
            default:
                return null;
        }
    }

    internal PointF AnchorPoint()
    {
        return anchorPoint;
    }

    internal void AnchorPoint(PointF value)
    {
        anchorPoint = value;
    }

    internal PointF CenterPoint()
    {
        return centerPoint;
    }

    internal void CenterPoint(PointF value)
    {
        centerPoint = value;
    }

    ~ChartLayout()
    {
        // The finalizer passes false, so only the disposed flag is set and the owned helpers are
        // left alone.
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        // After an explicit dispose the finalizer is no longer needed, so it is suppressed.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls are no-ops because the first call sets disposed.
        if (disposed)
        {
            return;
        }
        // Helpers are released only on the explicit path, because during finalization they may
        // already have been collected.
        if (disposing)
        {
            if (renderer != null)
            {
                renderer.Dispose();
            }
            if (scroller != null)
            {
                scroller.Dispose();
            }
            if (legendPanel != null)
            {
                legendPanel.Dispose();
            }
        }
        // The flag is set on both paths, so a finalizer run after a partial dispose also stops
        // here.
        disposed = true;
    }
}
