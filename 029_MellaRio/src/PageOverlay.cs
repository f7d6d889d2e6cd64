/*
 * Holds the state of a text overlay tied to an anchor object: a TextBoxLayout built from the chart
 * view, a set of boolean flags, alignment and fill settings, a caption and a collection of text
 * entries. The predicates CanCommit, IsSourceEmpty and CanRender combine the caption and flags,
 * and some also check the type of the series group reached through the layout's anchor object. The
 * size helpers derive integer sizes from the layout's cell font and scale, and the angle helpers
 * sort the Angle field into four classes. Dispose releases the layout and every text item in the
 * collection.
 */
using System;
using System.Drawing;

internal partial class PageOverlay : IWorkbookStream
{
    // Fields
    private TextBoxLayout layout;
    private bool isBusy;
    private bool isPinned;
    private bool isCollapsed;
    private bool isDirty;
    private bool isLocked;
    private bool isHighlighted;
    private LabelPosition anchor;
    private ModeKind fillStyle;
    private int index;
    private PatternKind horizontalAlign;
    private PatternKind verticalAlign;
    /// <summary>
    /// Starts true while every other flag starts false, so a new overlay is active until
    /// SetIsActive(false) is called.
    /// </summary>
    private bool isActive = true;
    private string separator;
    private bool isLinked;
    private string caption;
    private TextItemCollection2 entries;
    internal System.Drawing.RectangleF Bounds;
    internal System.Drawing.RectangleF ClipBounds;
    internal System.Drawing.RectangleF ContentBounds;
    internal System.Drawing.PointF Origin;
    internal System.Drawing.PointF AnchorPoint;
    internal System.Drawing.PointF Pivot;
    /// <summary>
    /// Read in radians by the angle predicates below, whose bounds are multiples of pi between 0
    /// and -2 pi.
    /// </summary>
    internal double Angle;
    internal bool IsRotated;
    private bool disposed;

    // Methods
    internal PageOverlay(ChartView chartView, object anchorObject, AreaKind areaKind)
    {
        this.separator = "";
        this.entries = new TextItemCollection2();
        this.Origin = System.Drawing.PointF.Empty;
        this.AnchorPoint = System.Drawing.PointF.Empty;
        this.Pivot = System.Drawing.PointF.Empty;
        // The layout keeps the anchor object, and GetSeriesGroup later reads it back to find the
        // series group.
        this.layout = new TextBoxLayout(chartView, anchorObject, areaKind);
        this.isBusy = false;
        this.isPinned = false;
        this.isCollapsed = false;
        this.isDirty = false;
        this.isLocked = false;
        this.isHighlighted = false;
        // The stored anchor is only returned by GetAnchor while the layout is wrapped and visible.
        this.anchor = LabelPosition.Automatic;
        this.fillStyle = ModeKind.None;
        this.index = 0;
        this.horizontalAlign = PatternKind.Solid;
        this.verticalAlign = PatternKind.Solid;
        this.caption = null;
        this.entries = new TextItemCollection2();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextBoxLayout GetDocument()
    {
        return this.layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITextLayout GetDocumentView()
    {
        return this.layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanCommit()
    {
        // True when the caption has at least one character or any of the highlighted, pinned,
        // dirty, busy or locked flags is set; the collapsed and active flags play no part.
        return (this.GetCaption() != null && this.GetCaption().Length > 0)
            || this.GetIsHighlighted()
            || this.GetIsPinned()
            || this.GetIsDirty()
            || this.GetIsBusy()
            || this.GetIsLocked();
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsPinned()
    {
        return this.isPinned;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsPinned(bool value)
    {
        this.isPinned = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsCollapsed()
    {
        return this.isCollapsed;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsCollapsed(bool value)
    {
        this.isCollapsed = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsDirty()
    {
        return this.isDirty;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsDirty(bool value)
    {
        this.isDirty = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsLocked()
    {
        return this.isLocked;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsBusy()
    {
        return this.isBusy;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsBusy(bool value)
    {
        this.isBusy = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsHighlighted()
    {
        return this.isHighlighted;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsHighlighted(bool value)
    {
        this.isHighlighted = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public LabelPosition GetAnchor()
    {
        // A value stored with SetAnchor is reported only when the layout is both wrapped and
        // visible; otherwise Center is returned whatever was set.
        return ((this.layout.IsWrapped() && this.layout.IsVisible()) ? this.anchor : LabelPosition.Center);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAnchor(LabelPosition value)
    {
        this.anchor = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public ModeKind GetFillStyle()
    {
        return this.fillStyle;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillStyle(ModeKind value)
    {
        this.fillStyle = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public int GetIndex()
    {
        return this.index;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(int value)
    {
        this.index = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public PatternKind GetHorizontalAlign()
    {
        return this.horizontalAlign;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHorizontalAlign(PatternKind value)
    {
        this.horizontalAlign = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public PatternKind GetVerticalAlign()
    {
        return this.verticalAlign;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetVerticalAlign(PatternKind value)
    {
        this.verticalAlign = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public string GetSeparator()
    {
        return this.separator;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSeparator(string value)
    {
        this.separator = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsActive()
    {
        return this.isActive;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsActive(bool value)
    {
        this.isActive = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsLinked()
    {
        return this.isLinked;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsLinked(bool value)
    {
        this.isLinked = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public string GetCaption()
    {
        return this.caption;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void SetCaption(string value)
    {
        this.caption = value;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSourceEmpty()
    {
        // Returns true for a non-empty caption or for the busy, pinned or locked flag; the dirty
        // and highlighted flags count only when the series group is of the blank or error type
        // respectively.
        if (this.GetCaption() != null && this.GetCaption() != "")
        {
            return true;
        }
        if (this.GetIsBusy())
        {
            return true;
        }
        if (this.GetIsPinned())
        {
            return true;
        }
        if (this.GetIsLocked())
        {
            return true;
        }
        ChartSeriesGroup group = this.GetSeriesGroup();
        // With no series group, neither of these two checks can succeed, so the dirty and
        // highlighted flags are then ignored.
        if ((group != null) && group.IsBlankType() && this.GetIsDirty())
        {
            return true;
        }
        if ((group != null) && group.IsErrorType() && this.GetIsHighlighted())
        {
            return true;
        }
        return false;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public ITextRunCollection GetEntries()
    {
        return this.entries;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasEntries()
    {
        return this.entries.Count > 0;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanRender()
    {
        // Rendering needs the busy flag, and it is blocked by the same conditions that
        // IsSourceEmpty accepts: pinned, locked, dirty with a blank group, or highlighted with an
        // error group.
        if (!this.GetIsBusy())
        {
            return false;
        }
        if (this.GetIsPinned())
        {
            return false;
        }
        if (this.GetIsLocked())
        {
            return false;
        }
        ChartSeriesGroup group = this.GetSeriesGroup();
        if ((group != null) && group.IsBlankType() && this.GetIsDirty())
        {
            return false;
        }
        if ((group != null) && group.IsErrorType() && this.GetIsHighlighted())
        {
            return false;
        }
        return true;
    }

    private ChartSeriesGroup GetSeriesGroup()
    {
        // The anchor object is either the series group itself or a ShapeElement whose owner
        // supplies the group; any other anchor yields null.
        if (this.layout.GetAnchorObject() is ChartSeriesGroup)
        {
            return (ChartSeriesGroup) this.layout.GetAnchorObject();
        }
        if (this.layout.GetAnchorObject() is ShapeElement)
        {
            return ((ShapeElement) this.layout.GetAnchorObject()).Owner().GetSeriesGroup();
        }
        return null;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal int ComputeLayoutRank()
    {
        // Without a series group, or with a numeric one, the fixed value 27 is returned; only
        // other group types fall through to the font-based marker size.
        ChartSeriesGroup group = this.GetSeriesGroup();
        if (group == null)
        {
            return 27;
        }
        if (group.IsNumericType())
        {
            return 27;
        }
        return this.ComputeMarkerSize();
    }

    private int ComputeMarkerSize()
    {
        int num = 0;
        float num2 = 0f;
        // Without a cell font no size can be derived, so 0 is returned; callers get 0 rather than
        // the minimum of 3.
        if (this.GetDocument().CellFont() == null)
        {
            return 0;
        }
        // Fonts of 6 points or less use the larger factor 0.6, and larger fonts use 0.465.
        if (this.GetDocument().CellFont().Size <= 6f)
        {
            num2 = 0.6f;
        }
        else
        {
            num2 = 0.465f;
        }
        // Example: a scale of 10 with a 9-point font gives 10 * 0.465 = 4.65, which rounds to 5.
        num = DrawingUtils.RoundHalfUp(this.GetDocument().ComputeScale() * num2);
        // The result is kept at 3 or more; a scale of 4 with a large font gives 1.86, which rounds
        // to 2 and is raised to 3.
        if (num < 3)
        {
            return 3;
        }
        return num;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ComputeBaseSize()
    {
        if (this.GetDocument().CellFont() == null)
        {
            return 0;
        }
        // Unlike ComputeMarkerSize, this size uses the layout scale with no factor and no lower
        // bound; it is 0 when there is no cell font.
        return DrawingUtils.RoundHalfUp(this.GetDocument().ComputeScale());
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAngleInLowerHalf()
    {
        // True for angles strictly between -3 pi/2 and -pi/2.
        return (this.Angle > -4.71238898038469) && (this.Angle < -1.5707963267948966);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAngleInUpperHalf()
    {
        // The margin num extends the range slightly above 0 and slightly below -2 pi.
        double num = 0.008697830681563268;
        if ((this.Angle < num) && (this.Angle > -3.141592653589793))
        {
            return true;
        }
        // Angles below -2 pi plus the margin also count, so values at the end of the turn are
        // grouped with those just under 0.
        return this.Angle < (-6.283185307179586 + num);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal int ClassifyAngle()
    {
        // Returns 1 when the angle is in neither range, 2 when it is only in the upper one, 3 when
        // it is in both, and 4 when it is only in the lower one; for example -1.0 gives 2, -2.0
        // gives 3, -4.0 gives 4 and 0.5 gives 1.
        if (!this.IsAngleInLowerHalf() && !this.IsAngleInUpperHalf())
        {
            return 1;
        }
        if (!this.IsAngleInLowerHalf())
        {
            return 2;
        }
        if (this.IsAngleInUpperHalf())
        {
            return 3;
        }
        return 4;
    }
    
    ~PageOverlay()
    {
        // From the finalizer only the disposed flag is set, because the layout and the text items
        // may already have been finalized.
        this.Dispose(false);
    }
    
    public void Dispose()
    {
        this.Dispose(true);
        // Everything was released above, so the finalizer is suppressed.
        System.GC.SuppressFinalize(this);
    }
    
    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls return here, so the layout and the items are disposed at most once.
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            if (this.layout != null)
            {
                this.layout.Dispose();
            }
            if (this.entries != null)
            {
                // Each non-null text item is disposed, but the collection itself is left with its
                // items in it.
                for (int i = 0; i < this.entries.Count; i++)
                {
                    TextItem item = this.entries.GetTextItemAt(i);
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
            }
        }
        this.disposed = true;
    }
}
