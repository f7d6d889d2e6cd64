/*
 * Holds the state of one data label. A CellViewport, built in the constructor, supplies the
 * label's font, wrapping and visibility; alongside it sit status flags, alignment, anchor, text,
 * caption, and geometry fields plus an angle that callers assign directly. Query methods combine
 * the flags with the chart series reached through the viewport's source to decide whether the
 * label renders or needs a refresh, and they derive font-based sizes and an angle quadrant. The
 * text item collection starts empty and is exposed through Pages. Dispose releases the viewport
 * and each non-null text item; the finalizer only marks the object disposed.
 */
#pragma warning disable 162
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class DataLabelRenderer : IWorkbookStream
{
    internal System.Drawing.RectangleF LabelBounds;
    internal System.Drawing.RectangleF innerBounds;
    internal System.Drawing.PointF startPoint;
    internal System.Drawing.PointF endPoint;
    internal System.Drawing.PointF centerPoint;
    /// <summary>
    /// Compared against multiples of π by IsFacingLeft and IsInUpperArc, so it is read as radians;
    /// those checks assume values from about -2π up to just above 0.
    /// </summary>
    internal double angle;
    internal bool isRotated;
    private CellViewport source;
    private bool isBusy, isModified, isExpanded, isDirty, isLocked;
    private bool isHidden;
    private LabelPosition anchor;
    private ModeKind mode;
    private int index = 0;
    private PatternKind horizontalAlign;
    private PatternKind verticalAlign;
    private bool isActive;
    private string text;
    private bool isGrouped;
    private string caption;
    /// <summary>
    /// Owned by this renderer: Dispose16 disposes every non-null item in it.
    /// </summary>
    private TextItemCollection2 textItems;
    /// <summary>
    /// Makes Dispose16 run at most once, so calling Dispose again, or the finalizer running after
    /// Dispose, does nothing.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// The three arguments go straight into the CellViewport with BrushStyle.Text. isGrouped is not
    /// assigned and stays false. Caption starts as null while text starts as "", and the pending
    /// and render checks treat a null caption the same as an empty one.
    /// </summary>
    internal DataLabelRenderer(PagePreview A_0, object A_1, AreaKind A_2)
    {
        this.source = new CellViewport(A_0, A_1, A_2, BrushStyle.Text);
        this.isBusy = false;
        this.isModified = false;
        this.isExpanded = false;
        this.isDirty = false;
        this.isLocked = false;
        this.isHidden = false;
        this.anchor = LabelPosition.Default;
        this.mode = ModeKind.Normal;
        this.index = Convert.ToUInt16(0);
        this.horizontalAlign = PatternKind.General;
        this.verticalAlign = PatternKind.General;
        this.text = "";
        this.caption = null;
        this.isActive = true;
        this.startPoint = PointF.Empty;
        this.endPoint = PointF.Empty;
        this.centerPoint = PointF.Empty;
        this.textItems = new TextItemCollection2();
    }

    /// <summary>
    /// Passes false, so only the disposed flag is set and no owned object is touched during
    /// finalization.
    /// </summary>
    ~DataLabelRenderer()
    {
        this.Dispose16(false);
    }

    internal CellViewport Source()
    {
        return this.source;
    }

    public ITextLayout GetLayout()
    {
        return this.source;
    }

    /// <summary>
    /// True for a non-empty caption or any of five flags; isExpanded, isActive and isGrouped do not
    /// count.
    /// </summary>
    internal bool HasPendingWork()
    {
        if (this.GetCaption() != null && this.GetCaption().Length > 0)
        {
            return true;
        }

        return this.GetIsHidden() || this.GetIsModified() || this.GetIsDirty() || this.GetIsBusy() || this.GetIsLocked();
    }

    public bool GetIsModified()
    {
        return this.isModified;
    }

    public void SetIsModified(bool A_0)
    {
        this.isModified = A_0;
    }

    public bool GetIsExpanded()
    {
        return this.isExpanded;
    }

    public void SetIsExpanded(bool A_0)
    {
        this.isExpanded = A_0;
    }

    public bool GetIsDirty()
    {
        return this.isDirty;
    }

    public void SetIsDirty(bool A_0)
    {
        this.isDirty = A_0;
    }

    public bool GetIsLocked()
    {
        return this.isLocked;
    }

    public void SetIsLocked(bool A_0)
    {
        this.isLocked = A_0;
    }

    public bool GetIsBusy()
    {
        return this.isBusy;
    }

    public void SetIsBusy(bool A_0)
    {
        this.isBusy = A_0;
    }

    public bool GetIsHidden()
    {
        return this.isHidden;
    }

    public void SetIsHidden(bool A_0)
    {
        this.isHidden = A_0;
    }

    /// <summary>
    /// The stored anchor applies only while the viewport is both wrapped and visible; in every
    /// other case Automatic is reported, whatever SetAnchor stored.
    /// </summary>
    public LabelPosition GetAnchor()
    {
        if (this.Source().IsWrapped() && this.Source().IsVisible())
        {
            return this.anchor;
        }

        return LabelPosition.Automatic;
    }

    public void SetAnchor(LabelPosition A_0)
    {
        this.anchor = A_0;
    }

    public ModeKind GetMode()
    {
        return this.mode;
    }

    public void SetMode(ModeKind A_0)
    {
        this.mode = A_0;
    }

    public int GetIndex()
    {
        return Convert.ToInt32(this.index);
    }

    public void SetIndex(int A_0)
    {
        this.index = Convert.ToInt32(A_0);
    }

    public PatternKind GetHorizontalAlign()
    {
        return this.horizontalAlign;
    }

    public void SetHorizontalAlign(PatternKind A_0)
    {
        this.horizontalAlign = A_0;
    }

    public PatternKind GetVerticalAlign()
    {
        return this.verticalAlign;
    }

    public void SetVerticalAlign(PatternKind A_0)
    {
        this.verticalAlign = A_0;
    }

    public string GetText()
    {
        return this.text;
    }

    public void SetText(string A_0)
    {
        this.text = A_0;
    }

    public bool GetIsActive()
    {
        return this.isActive;
    }

    public void SetIsActive(bool A_0)
    {
        this.isActive = A_0;
    }

    public bool GetIsGrouped()
    {
        return this.isGrouped;
    }

    public void SetIsGrouped(bool A_0)
    {
        this.isGrouped = A_0;
    }

    public string GetCaption()
    {
        return this.caption;
    }

    public void SetCaption(string A_0)
    {
        this.caption = A_0;
    }

    /// <summary>
    /// Resolves the series from the viewport's source: used directly if it is a ChartSeries2, taken
    /// from the parent host's Axis if it is a LayoutNode, and null for any other source, including
    /// null.
    /// </summary>
    private ChartSeries2 FindSeries()
    {
        ChartSeries2 series = null;
        if (this.source.Source is ChartSeries2)
        {
            series = (ChartSeries2)this.source.Source;
        }
        else if (this.source.Source is LayoutNode)
        {
            series = ((LayoutNode)this.source.Source).GetParentHost().Axis;
        }

        return series;
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins. The dirty and hidden flags count only
    /// when a series exists and reports IsNumberStart or IsBooleanToken respectively.
    /// </summary>
    internal bool CanRender()
    {
        if (this.GetCaption() != null && this.GetCaption() != "")
        {
            return true;
        }

        if (this.GetIsBusy())
        {
            return true;
        }

        if (this.GetIsModified())
        {
            return true;
        }

        if (this.GetIsLocked())
        {
            return true;
        }

        ChartSeries2 series = this.FindSeries();
        if (series != null && series.IsNumberStart() && this.GetIsDirty())
        {
            return true;
        }

        if (series != null && series.IsBooleanToken() && this.GetIsHidden())
        {
            return true;
        }

        return false;
    }

    public ITextRunCollection Pages()
    {
        return this.textItems;
    }

    internal bool HasPages()
    {
        return this.textItems.Count > 0;
    }

    /// <summary>
    /// True only when the label is busy and none of the later CanRender conditions hold. For
    /// example, busy plus modified gives false here, although CanRender returns true. The caption
    /// is not consulted.
    /// </summary>
    internal bool NeedsRefresh()
    {
        if (!this.GetIsBusy())
        {
            return false;
        }

        if (this.GetIsModified())
        {
            return false;
        }

        if (this.GetIsLocked())
        {
            return false;
        }

        ChartSeries2 series = this.FindSeries();
        if (series != null && series.IsNumberStart() && this.GetIsDirty())
        {
            return false;
        }

        if (series != null && series.IsBooleanToken() && this.GetIsHidden())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The font tier is used only when a series is found that is not an arithmetic operator; with
    /// no series, the fixed value 27 is returned.
    /// </summary>
    internal int GetLayoutMode()
    {
        ChartSeries2 series = this.FindSeries();
        if (series != null && !series.IsArithmeticOperator())
        {
            return this.GetFontTier();
        }

        return 27;
    }

    /// <summary>
    /// Scales the font height by 0.6 for sizes of 6 or less and by 0.465 otherwise, with a floor of
    /// 3. Example: size 5 and height 4 give 2.4, which rounds to 2 or 3, so 3 is returned. Without
    /// a font the result is 0, not the floor.
    /// </summary>
    internal int GetFontTier()
    {
        if (this.Source().Font() == null)
        {
            return 0;
        }

        float factor;
        if (this.Source().Font().Size <= 6f)
        {
            factor = 0.6f;
        }
        else
        {
            factor = 0.465f;
        }

        int tier = RenderHelpers.RoundToInt(this.Source().GetFontHeight() * factor);
        if (tier >= 3)
        {
            return tier;
        }

        return 3;
    }

    /// <summary>
    /// Returns 0 when no font is set; otherwise the font height rounded to an int.
    /// </summary>
    internal int GetLineHeight()
    {
        if (this.Source().Font() == null)
        {
            return 0;
        }

        return RenderHelpers.RoundToInt(this.Source().GetFontHeight());
    }

    /// <summary>
    /// Open interval from -3π/2 to -π/2, so both bounds count as not facing left.
    /// </summary>
    internal bool IsFacingLeft()
    {
        return this.angle > -4.71238898038469 && this.angle < -1.5707963267948966;
    }

    /// <summary>
    /// True for angles from just above -π up to a small positive tolerance, and for angles within
    /// that tolerance above -2π or below it.
    /// </summary>
    internal bool IsInUpperArc()
    {
        double tolerance = 0.008697830681563268;
        if (this.angle < tolerance && this.angle > -3.141592653589793)
        {
            return true;
        }

        return this.angle < -6.283185307179586 + tolerance;
    }

    /// <summary>
    /// Example traces: 0.5 is neither left nor upper arc, so 1. -0.5 is in the upper arc only, so
    /// 2. -2 is both, so 3. -4 is left only, so 4.
    /// </summary>
    internal int GetAngleQuadrant()
    {
        if (!this.IsFacingLeft() && !this.IsInUpperArc())
        {
            return 1;
        }

        if (!this.IsFacingLeft())
        {
            return 2;
        }

        if (this.IsInUpperArc())
        {
            return 3;
        }

        return 4;
    }

    public void Dispose()
    {
        this.Dispose16(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A_0 is true from Dispose and false from the finalizer; owned objects are disposed only on
    /// the true path, and the flag is set on both paths.
    /// </summary>
    protected virtual void Dispose16(bool A_0)
    {
        if (this.disposed)
        {
            return;
        }

        if (A_0)
        {
            if (this.source != null)
            {
                this.source.Dispose();
            }

            if (this.textItems != null)
            {
                for (int i = 0; i < this.textItems.Count; i++)
                {
                    TextItem item = this.textItems.GetTextItemAt(i);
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
