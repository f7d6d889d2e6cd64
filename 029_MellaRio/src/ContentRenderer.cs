/*
 * Wraps a PageRenderer built from a plot context, source and layout options, and holds the
 * per-item display state that decides whether and how that content is drawn. Several checks
 * resolve the renderer's source to a Cell3, either directly or through a DataPoint3's owner. The
 * flags feed the readiness, text-content and pending-change tests, and Rotation sets the quadrant
 * result. Dispose releases the page renderer and every label in the item list once; a later call
 * does nothing.
 */
using System;
using System.Drawing;

internal class ContentRenderer : LayoutBase
{
    private PageRenderer pageRenderer;
    private bool isPrepared;
    private bool isMarked;
    private bool isBusy;
    private bool isDirty;
    private bool isVisible;
    private bool isHighlighted;
    private FillMode3 fill;
    private StrokeMode stroke;
    private int level;
    private TextAlignment precision;
    private TextAlignment fidelity;
    private bool isSuspended;
    private string caption;
    internal RectangleF Bounds;
    internal RectangleF ViewBounds;
    internal RectangleF ContentBounds;
    internal double Rotation;
    internal bool Mirrored;
    private bool disposed;
    private bool isEnabled = true;
    private string format = "";
    private DisposableList items = new DisposableList();
    internal PointF StartPoint = PointF.Empty;
    internal PointF EndPoint = PointF.Empty;
    internal PointF CurrentPoint = PointF.Empty;

    internal ContentRenderer(PlotContext context, object source, LayoutOptions options)
    {
        // The constructor arguments go straight to this PageRenderer; Context and Host both return
        // this same instance.
        pageRenderer = new PageRenderer(context, source, options);
        isPrepared = false;
        isMarked = false;
        isBusy = false;
        isDirty = false;
        isVisible = false;
        isHighlighted = false;
        fill = default(FillMode3);
        stroke = default(StrokeMode);
        level = 0;
        precision = TextAlignment.Center;
        fidelity = TextAlignment.Center;
        caption = null;
        items = new DisposableList();
    }

    /// <summary>
    /// A finalizer run reaches Dispose(false), which only marks the object disposed and leaves the
    /// page renderer and labels alone.
    /// </summary>
    ~ContentRenderer()
    {
        Dispose(false);
    }

    internal PageRenderer Context
    {
        get { return pageRenderer; }
    }

    public IRenderHost Host
    {
        get { return pageRenderer; }
    }

    /// <summary>
    /// True when the caption is non-empty or any one of the highlighted, marked, dirty, prepared or
    /// visible flags is set.
    /// </summary>
    internal bool IsReadyToRender
    {
        get
        {
            if (Caption != null && Caption.Length > 0)
                return true;
            if (IsHighlighted)
                return true;
            if (IsMarked)
                return true;
            if (IsDirty)
                return true;
            if (IsPrepared)
                return true;
            return IsVisible;
        }
    }

    public bool IsMarked
    {
        get { return isMarked; }
        set { isMarked = value; }
    }

    public bool IsBusy
    {
        get { return isBusy; }
        set { isBusy = value; }
    }

    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool IsPrepared
    {
        get { return isPrepared; }
        set { isPrepared = value; }
    }

    public bool IsHighlighted
    {
        get { return isHighlighted; }
        set { isHighlighted = value; }
    }

    /// <summary>
    /// The stored value is returned only while the page renderer has both LeftAuto and TopAuto set;
    /// otherwise Custom is reported, though the setter still stores what it is given.
    /// </summary>
    public FillMode3 Fill
    {
        get
        {
            if (pageRenderer.LeftAuto && pageRenderer.TopAuto)
                return fill;
            return FillMode3.Custom;
        }
        set { fill = value; }
    }

    public StrokeMode Stroke
    {
        get { return stroke; }
        set { stroke = value; }
    }

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public TextAlignment Precision
    {
        get { return precision; }
        set { precision = value; }
    }

    public TextAlignment Fidelity
    {
        get { return fidelity; }
        set { fidelity = value; }
    }

    public string Format
    {
        get { return format; }
        set { format = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public bool IsSuspended
    {
        get { return isSuspended; }
        set { isSuspended = value; }
    }

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    internal bool HasTextContent
    {
        get
        {
            if (Caption != null && Caption != "")
                return true;
            if (IsPrepared)
                return true;
            if (IsMarked)
                return true;
            if (IsVisible)
                return true;

            // The source is used as a cell when it is a Cell3, or is reached through a
            // DataPoint3's owner; any other source leaves cell null, so neither test below can
            // pass.
            Cell3 cell = null;
            if (pageRenderer.GetSource() is Cell3)
                cell = (Cell3)pageRenderer.GetSource();
            else if (pageRenderer.GetSource() is DataPoint3)
                cell = ((DataPoint3)pageRenderer.GetSource()).GetOwner().GetCell();

            if (cell != null && cell.HasValue() && IsDirty)
                return true;
            if (cell != null && cell.HasText() && IsHighlighted)
                return true;
            return false;
        }
    }

    public EffectList Items
    {
        get { return items; }
    }

    internal bool HasItems
    {
        get { return items.Count > 0; }
    }

    /// <summary>
    /// True only for a prepared item that is not marked or visible and that meets neither of the
    /// cell-based conditions; unlike HasTextContent, the caption is not checked.
    /// </summary>
    internal bool HasPendingChanges
    {
        get
        {
            if (!IsPrepared)
                return false;
            if (IsMarked)
                return false;
            if (IsVisible)
                return false;

            Cell3 cell = null;
            if (pageRenderer.GetSource() is Cell3)
                cell = (Cell3)pageRenderer.GetSource();
            else if (pageRenderer.GetSource() is DataPoint3)
                cell = ((DataPoint3)pageRenderer.GetSource()).GetOwner().GetCell();

            if (cell != null && cell.HasValue() && IsDirty)
                return false;
            if (cell != null && cell.HasText() && IsHighlighted)
                return false;
            return true;
        }
    }

    internal int GetDepth()
    {
        Cell3 cell = null;
        if (pageRenderer.GetSource() is Cell3)
            cell = (Cell3)pageRenderer.GetSource();
        else if (pageRenderer.GetSource() is DataPoint3)
            cell = ((DataPoint3)pageRenderer.GetSource()).GetOwner().GetCell();

        // 27 is returned when no cell can be resolved or the cell has a format; ComputeDepth runs
        // only for an unformatted cell.
        if (cell == null)
            return 27;
        if (cell.HasFormat())
            return 27;
        return ComputeDepth();
    }

    private int ComputeDepth()
    {
        if (Context.Font == null)
            return 0;

        float factor;
        // Fonts of size 6 or below scale the rotation by 0.6, larger ones by 0.465; with a size-10
        // font and a rotation of 20, the product is 9.3 before MathUtil.Round.
        if (Context.Font.Size <= 6f)
            factor = 0.6f;
        else
            factor = 0.465f;

        int depth = MathUtil.Round(Context.GetRotation() * factor);
        // Results below 3 are raised to 3: a size-6 font with a rotation of 4 gives 2.4, and if
        // that rounds to 2, 3 is returned.
        if (depth >= 3)
            return depth;
        return 3;
    }

    internal int GetWidth()
    {
        if (Context.Font == null)
            return 0;
        return MathUtil.Round(Context.GetRotation());
    }

    internal bool IsAngleInRange
    {
        // The open interval runs from -3π/2 to -π/2.
        get { return Rotation > -4.71238898038469 && Rotation < -1.5707963267948966; }
    }

    internal bool IsInUpperRange
    {
        get
        {
            // The first test covers -π up to just above zero; the second covers angles just past
            // -2π.
            double tolerance = 0.008697830681563268;
            if (Rotation < tolerance && Rotation > -3.141592653589793)
                return true;
            return Rotation < -6.283185307179586 + tolerance;
        }
    }

    /// <summary>
    /// Both ranges overlap between -π and -π/2. With Rotation 1.0 neither range holds and 1 is
    /// returned; -1.0 is only in the upper range and gives 2; -2.0 is in both and gives 3; -4.0 is
    /// only in the angle range and gives 4.
    /// </summary>
    internal int GetRotationQuadrant()
    {
        if (!IsAngleInRange && !IsInUpperRange)
            return 1;
        if (!IsAngleInRange)
            return 2;
        if (IsInUpperRange)
            return 3;
        return 4;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated calls, including a later finalizer run, return at once.
        if (disposed)
            return;

        if (disposing)
        {
            if (pageRenderer != null)
                pageRenderer.Dispose();

            if (items != null)
            {
                // Each label is fetched by index through GetItem, and null entries are skipped.
                for (int i = 0; i < items.Count; i++)
                {
                    TextLabel2 label = items.GetItem(i);
                    if (label != null)
                        label.Dispose();
                }
            }
        }

        disposed = true;
    }
}
