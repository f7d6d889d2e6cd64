/*
 * Keeps the layout state of one node: four helper parts built from a PagePreview context, plus
 * flags, texts, numbers and bounds exposed through get/set pairs. The parts are created once in
 * the base constructor and never replaced; the public getters hand out the same instances as
 * interface or base types. UpdateState and GetCachedHeight read the parent host's axis, so
 * SetParentHost must come first for them to be useful. UpdateState returns early without a parent
 * host or axis, but GetCachedHeight and IndexInParent do not check. Dispose releases the footer
 * and child layout parts once.
 */
using System;
using System.Drawing;

internal partial class LayoutNode : IWorkbookObject
{
    /// <summary>
    /// Stays null until SetParentHost is called; GetCachedHeight, while still in default mode, and
    /// IndexInParent dereference it directly.
    /// </summary>
    private SampleCollection2 parentHost;
    private PagePreview context;
    private BrushFactory childLayout;
    private LineFormat lineFormat;
    private SymbolPainter symbolPainter;
    private DataLabelRenderer footerElement;
    private double scaleFactor;
    /// <summary>
    /// While null, GetCachedValue returns the scale factor instead.
    /// </summary>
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
    private bool isPinned;
    private bool isLocked;
    private bool isDirty;
    private bool isExpanded;
    private bool isFocused;
    internal float measuredWidth;
    private float cachedHeight;
    private bool isHighlighted;
    private bool disposed;

    public bool GetIsExpanded()
    {
        return isExpanded;
    }

    public void SetIsExpanded(bool value)
    {
        isExpanded = value;
    }

    public bool GetIsDirty()
    {
        return isDirty;
    }

    public void SetIsDirty(bool value)
    {
        isDirty = value;
    }

    public bool GetIsFocused()
    {
        return isFocused;
    }

    public void SetIsFocused(bool value)
    {
        isFocused = value;
    }

    public bool GetIsPinned()
    {
        return isPinned;
    }

    public void SetIsPinned(bool value)
    {
        isPinned = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// Both connector styles start as Absolute.
    /// </summary>
    private ConnectorKind primaryStyle = ConnectorKind.Absolute;
    private ConnectorKind secondaryStyle = ConnectorKind.Absolute;
    /// <summary>
    /// Stays true until SetCachedHeight is first called, and no shown code sets it back.
    /// </summary>
    private bool useDefaultHeight = true;
    private RectangleF bounds = RectangleF.Empty;

    /// <summary>
    /// Every part receives A_0. The symbol painter, brush factory and data label renderer also
    /// receive this node, the last two tagged Plot and Footer. Line formatting starts Automatic.
    /// </summary>
    internal LayoutNode(PagePreview A_0)
    {
        context = A_0;
        childLayout = new BrushFactory(A_0, this, AreaKind.Plot);
        lineFormat = new LineFormat(A_0, BrushStyle.Automatic);
        symbolPainter = new SymbolPainter(A_0, this);
        footerElement = new DataLabelRenderer(A_0, this, AreaKind.Footer);
    }

    /// <summary>
    /// Both switches read the axis's last token. Ring, RingSplit, Spider, Cone, PyramidFull and
    /// CylinderStacked clear the symbol shape and set end width 3. Pyramid only changes the line
    /// alignment. The second switch also covers SpiderMarked, SpiderFilled, Mesh, ConeStacked,
    /// PyramidStacked and Cylinder, so those get width 3 with the shape left alone. Ring, for
    /// example, has its width set to 3 twice.
    /// </summary>
    internal void UpdateState()
    {
        if (parentHost == null || parentHost.Axis == null)
        {
            return;
        }

        PatternKind2 kind = parentHost.Axis.LastToken();
        switch (kind)
        {
            case PatternKind2.Ring:
            case PatternKind2.RingSplit:
            case PatternKind2.Spider:
            case PatternKind2.Cone:
            case PatternKind2.PyramidFull:
            case PatternKind2.CylinderStacked:
                GetSecondaryHandler().SetShape(ImageFormat2.None);
                GetMainController().Ends().Width(3d);
                break;
            case PatternKind2.Pyramid:
                lineFormat.Kind(TextAlign.Left);
                break;
        }

        PatternKind2 current = parentHost.Axis.LastToken();
        switch (current)
        {
            case PatternKind2.Ring:
            case PatternKind2.RingSplit:
            case PatternKind2.Spider:
            case PatternKind2.SpiderMarked:
            case PatternKind2.SpiderFilled:
            case PatternKind2.Mesh:
            case PatternKind2.Cone:
            case PatternKind2.ConeStacked:
            case PatternKind2.PyramidStacked:
            case PatternKind2.PyramidFull:
            case PatternKind2.Cylinder:
            case PatternKind2.CylinderStacked:
                GetMainController().Ends().Width(3d);
                break;
        }
    }

    /// <summary>
    /// Chaining to this(A_0) builds the parts before widthValue is stored; scaleFactor keeps its
    /// default of 0.
    /// </summary>
    internal LayoutNode(PagePreview A_0, double A_1) : this(A_0)
    {
        widthValue = A_1;
    }

    /// <summary>
    /// A_1 goes to widthValue and A_2 to scaleFactor, after the chained constructor has built the
    /// parts.
    /// </summary>
    internal LayoutNode(PagePreview A_0, double A_1, double A_2) : this(A_0)
    {
        widthValue = A_1;
        scaleFactor = A_2;
    }

    internal SampleCollection2 GetParentHost()
    {
        return parentHost;
    }

    internal void SetParentHost(SampleCollection2 value)
    {
        parentHost = value;
    }

    internal PagePreview GetContext()
    {
        return context;
    }

    internal BrushFactory GetChildLayoutField()
    {
        return childLayout;
    }

    /// <summary>
    /// Returns the same brush factory as GetChildLayoutField, typed as BrushHost.
    /// </summary>
    public BrushHost GetChildLayout()
    {
        return childLayout;
    }

    internal LineFormat GetMainController()
    {
        return lineFormat;
    }

    /// <summary>
    /// Returns the same object as GetMainController, typed as BorderWriter.
    /// </summary>
    public BorderWriter GetController()
    {
        return lineFormat;
    }

    internal SymbolPainter GetSecondaryHandler()
    {
        return symbolPainter;
    }

    public IStreamReader GetEventRouter()
    {
        return symbolPainter;
    }

    internal DataLabelRenderer GetFooterElement()
    {
        return footerElement;
    }

    public IWorkbookStream GetFooterBar()
    {
        return footerElement;
    }

    public double GetScaleFactor()
    {
        return scaleFactor;
    }

    public void SetScaleFactor(double value)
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

    /// <summary>
    /// With cachedValue null and scaleFactor 1.5, this returns a boxed 1.5. Passing null to
    /// SetCachedValue brings the fallback back.
    /// </summary>
    public object GetCachedValue()
    {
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

    public void SetWidthValue(double value)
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

    public void SetMinimumValue(double value)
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

    /// <summary>
    /// The test is strict: a width of 0 gives false and -0.1 gives true.
    /// </summary>
    internal bool HasNegativeWidth()
    {
        return GetWidthValue() < 0d;
    }

    /// <summary>
    /// Until SetCachedHeight is called, the height tracks the axis width: with an axis width of 120
    /// it returns 120. After SetCachedHeight(40) it returns 40 whatever the axis does.
    /// </summary>
    public float GetCachedHeight()
    {
        if (useDefaultHeight)
        {
            return parentHost.Axis.Width();
        }
        return cachedHeight;
    }

    /// <summary>
    /// Storing any value, including 0, switches off the axis-width fallback for good.
    /// </summary>
    public void SetCachedHeight(float value)
    {
        cachedHeight = value;
        useDefaultHeight = false;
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
    /// The result comes from the parent host's ItemList.IndexOf, so it needs a parent host to be
    /// set first.
    /// </summary>
    internal int IndexInParent()
    {
        return GetParentHost().ItemList.IndexOf(this);
    }

    internal RectangleF GetBounds()
    {
        return bounds;
    }

    internal void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    /// <summary>
    /// Passes false so that no other managed objects are touched during finalization.
    /// </summary>
    ~LayoutNode()
    {
        Dispose6(false);
    }

    public void Dispose()
    {
        Dispose6(true);
        // The finalizer is suppressed only after the cleanup has finished.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag turns repeat calls into no-ops. Only the footer element and child layout
    /// are disposed, and only when disposing is true. The flag is set even on the finalizer path.
    /// </summary>
    protected virtual void Dispose6(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            if (footerElement != null)
            {
                footerElement.Dispose();
            }

            if (childLayout != null)
            {
                childLayout.Dispose();
            }
        }

        disposed = true;
    }
}
