/*
 * Holds the state of one shape element tied to a chart view: flags, texts, sizes and styles kept
 * behind getter and setter pairs. The constructor builds four helper objects from the chart view,
 * and accessors hand them out under both internal and interface types. The owning sample
 * collection, set through SetOwner, supplies the axis that Apply and GetCachedHeight read, so
 * those calls need an owner with an axis. Disposal releases the helpers once, through a guarded
 * ReleaseResources shared by Dispose and the finalizer.
 */
using System;
using System.Drawing;
internal partial class ShapeElement : IWorkbookObject
{
    /// <summary>
    /// Owning collection; null until SetOwner is called, and read by Apply, GetCachedHeight and
    /// IndexInParent.
    /// </summary>
    private SampleCollection samples;
    private ChartView chartView;
    private TileStyle tileStyle;
    private ElementStyle elementStyle;
    private RenderContext renderContext;
    private PageOverlay pageOverlay;
    private double scaleFactor;
    private object cachedValue;
    private double widthValue;
    private object tagObject;
    private double minimumValue;
    private string titleText;
    private string subtitleText;
    private string labelText;
    private bool isVisible;
    private bool isEnabled;
    private bool isSelected;
    private bool isMarked;
    private bool isLocked;
    private bool isPinned;
    private bool isDirty;
    private bool isHidden;
    private ConnectorKind primaryStyle = ConnectorKind.None;
    private double margin;
    private ConnectorKind secondaryStyle = ConnectorKind.None;
    private double padding;
    internal float zoom;
    private float cachedHeight;
    /// <summary>
    /// While true, GetCachedHeight takes the height from the owner's axis; the first
    /// SetCachedHeight call clears it, and nothing shown sets it back.
    /// </summary>
    private bool useAxisHeight = true;
    private bool isHighlighted;
    private bool disposed;
    private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
    private const string DivZeroError = "#DIV/0!";
    private const string ValueError = "#VALUE!";
    private const string NotAvailableError = "#N/A";
    private const string NameError = "#NAME?";
    private const string NumError = "#NUM!";
    private const string NullError = "#NULL!";
    private const string RefError = "#REF!";

    public bool GetIsPinned()
    {
        return isPinned;
    }
    public void SetIsPinned(bool value)
    {
        isPinned = value;
    }

    public bool GetIsDirty()
    {
        return isDirty;
    }
    public void SetIsDirty(bool value)
    {
        isDirty = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }
    public void IsHidden(bool value)
    {
        isHidden = value;
    }

    public bool GetIsMarked()
    {
        return isMarked;
    }
    public void SetIsMarked(bool value)
    {
        isMarked = value;
    }

    public bool IsLocked()
    {
        return isLocked;
    }
    /// <summary>
    /// AutoFit stores the flag that IsLocked reports.
    /// </summary>
    public void AutoFit(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// Builds the tile style, element style, render context and overlay from the chart view; the
    /// render context and overlay also receive this element.
    /// </summary>
    internal ShapeElement(ChartView chartView)
        : base()
    {
        this.chartView = chartView;
        tileStyle = new TileStyle(chartView);
        elementStyle = new ElementStyle(chartView);
        renderContext = new RenderContext(chartView, this);
        pageOverlay = new PageOverlay(chartView, this, AreaKind.Shape);
    }

    internal void Apply()
    {
        PatternKind2 kind;
        // Acts only when an owner with an axis is set; otherwise the element style is left as it
        // is.
        if (samples != null && samples.Axis != null)
        {
            kind = samples.Axis.GetBaseType();
            // A Solid base type switches the element style to left alignment; any other type keeps
            // the current mode.
            if (kind == PatternKind2.Solid)
            {
                elementStyle.SetMode(TextAlign.Left);
            }
        }
    }

    /// <summary>
    /// Chains to the chart-view constructor so the helpers exist before the width is stored.
    /// </summary>
    internal ShapeElement(ChartView chartView, double widthValue)
        : this(chartView)
    {
        this.widthValue = widthValue;
    }

    /// <summary>
    /// Also stores the scale factor, which GetCachedValue falls back to when nothing is cached.
    /// </summary>
    internal ShapeElement(ChartView chartView, double widthValue, double scaleFactor)
        : this(chartView)
    {
        this.widthValue = widthValue;
        this.scaleFactor = scaleFactor;
    }

    internal SampleCollection Owner()
    {
        return samples;
    }
    internal void SetOwner(SampleCollection value)
    {
        samples = value;
    }

    internal ChartView Workbook()
    {
        return chartView;
    }

    internal TileStyle PageSetup()
    {
        return tileStyle;
    }

    /// <summary>
    /// Returns the same tile style object as PageSetup, typed as BrushHost; the other interface
    /// accessors below pair with their internal ones the same way.
    /// </summary>
    public BrushHost GetBrushHost()
    {
        return tileStyle;
    }

    internal ElementStyle CommandQueue()
    {
        return elementStyle;
    }

    public BorderWriter GetController()
    {
        return elementStyle;
    }

    internal RenderContext FormatCache()
    {
        return renderContext;
    }

    public IStreamReader GetEventRouter()
    {
        return renderContext;
    }

    internal PageOverlay ChildShapes()
    {
        return pageOverlay;
    }

    // The name the label layout gives the point's overlay.
    internal PageOverlay GetOverlay() { return pageOverlay; }

    public IWorkbookStream ChildShapesView()
    {
        return pageOverlay;
    }

    public double GetScaleFactor()
    {
        return scaleFactor;
    }
    /// <summary>
    /// Height stores the scale factor read by GetScaleFactor and by the GetCachedValue fallback.
    /// </summary>
    public void Height(double value)
    {
        scaleFactor = value;
    }

    public ConnectorKind GetPrimaryStyle()
    {
        return primaryStyle;
    }
    public void SetPrimaryStyle(ConnectorKind value)
    {
        primaryStyle = value;
    }

    public object GetCachedValue()
    {
        // With nothing cached, returns the scale factor boxed as a double; after Height(2.5) and
        // no SetCachedValue call, this returns 2.5. Setting null restores the fallback.
        if (cachedValue == null)
        {
            return GetScaleFactor();
        }
        return cachedValue;
    }
    public void SetCachedValue(object value)
    {
        cachedValue = value;
    }

    internal double Margin()
    {
        return margin;
    }
    internal void Margin(double value)
    {
        margin = value;
    }

    public string GetTitleText()
    {
        return titleText;
    }
    public void SetTitleText(string value)
    {
        titleText = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }
    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public double GetWidthValue()
    {
        return widthValue;
    }
    public void Width(double value)
    {
        widthValue = value;
    }

    public ConnectorKind GetSecondaryStyle()
    {
        return secondaryStyle;
    }
    public void SetSecondaryStyle(ConnectorKind value)
    {
        secondaryStyle = value;
    }

    public object GetTagObject()
    {
        return tagObject;
    }
    public void SetTagObject(object value)
    {
        tagObject = value;
    }

    internal double Padding()
    {
        return padding;
    }
    internal void Padding(double value)
    {
        padding = value;
    }

    public string GetSubtitleText()
    {
        return subtitleText;
    }
    public void SetSubtitleText(string value)
    {
        subtitleText = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }
    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public double GetMinimumValue()
    {
        return minimumValue;
    }
    public void Weight(double value)
    {
        minimumValue = value;
    }

    public string GetLabelText()
    {
        return labelText;
    }
    public void SetLabelText(string value)
    {
        labelText = value;
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }
    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    public float GetCachedHeight()
    {
        // While the flag is still true, an owner with a non-null Axis is required, since both are
        // dereferenced without checks.
        if (useAxisHeight)
        {
            return samples.Axis.Offset();
        }
        return cachedHeight;
    }
    public void SetCachedHeight(float value)
    {
        cachedHeight = value;
        // From here on, reads return the stored value instead of the axis offset.
        useAxisHeight = false;
    }

    public bool GetIsHighlighted()
    {
        return isHighlighted;
    }
    public void SetIsHighlighted(bool value)
    {
        isHighlighted = value;
    }

    /// <summary>
    /// Needs an owner; the position comes from searching the owner's Samples for this element.
    /// </summary>
    internal int IndexInParent()
    {
        return Owner().Samples.IndexOf(this);
    }

    internal bool HasContent()
    {
        if (!IsLocked())
        {
            return false;
        }
        if (GetTagObject() == null)
        {
            return false;
        }
        return GetTagObject().ToString() == "";
    }

    internal System.Drawing.RectangleF Bounds()
    {
        return bounds;
    }
    internal void SetBounds(System.Drawing.RectangleF value)
    {
        bounds = value;
    }

    /// <summary>
    /// Passes false, so finalization only sets the disposed flag and leaves the helper objects
    /// alone.
    /// </summary>
    ~ShapeElement()
    {
        ReleaseResources(false);
    }

    public void Dispose()
    {
        this.ReleaseResources(true);

        // Called after the release so the finalizer does not run for an object already cleaned up.
        System.GC.SuppressFinalize(this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        // Makes repeated Dispose calls, or a finalizer after Dispose, do nothing.
        if (disposed)
        {
            return;
        }
        // Helpers are released only on the explicit Dispose path, each after a null check.
        if (disposing)
        {
            if (pageOverlay != null)
            {
                pageOverlay.Dispose();
            }
            if (tileStyle != null)
            {
                tileStyle.Dispose();
            }
            if (renderContext != null)
            {
                renderContext.Dispose();
            }
        }
        disposed = true;
    }
}
