/*
 * Works out the plot rectangle of a pie-type plane inside viewBounds, as four margins plus two
 * radii computed lazily from the remaining plot size and the plane's rotation. The constructor
 * sets the first margins through ComputeMargins. AdjustForBounds can widen the margins when
 * content spills past the view, and it then clears the cached radii. CachedWidth and CachedHeight
 * recompute only while their fields are NaN, so any margin change must reset them. Several
 * IPlaneLayout members throw NotSupportedException or do nothing.
 */
using System;
using System.Drawing;

internal class PlotAreaLayout : IPlaneLayout
{
    /// <summary>
    /// NaN means the radius is not yet computed.
    /// </summary>
    private float cachedWidth = float.NaN;
    private float cachedHeight = float.NaN;
    private float marginLeft;
    private float marginRight;
    private float marginTop;
    private float marginBottom;
    private readonly float padding;
    private RectangleF viewBounds;
    private readonly SizeF requestedSize;
    private readonly bool isOverlay;
    private readonly ChartHost2 host;
    private readonly ChartContext context;

    internal PlotAreaLayout(ChartHost2 chartHost, ChartContext chartContext, RectangleF area, SizeF size, bool overlay)
    {
        host = chartHost;
        context = chartContext;
        requestedSize = size;
        viewBounds = area;
        // The overlay padding is 10 points, converted to EMU.
        padding = UnitConverter.PointsToEmu(10.0);
        isOverlay = overlay;
        // Runs last because it reads viewBounds, isOverlay and padding.
        this.ComputeMargins();
    }

    internal bool AdjustForBounds(RectangleF area)
    {
        // Overlay layouts and empty areas leave the margins alone and report no change.
        if (isOverlay)
            return false;
        if (area.IsEmpty)
            return false;
        // The area is mapped through a transform set to the view's origin before its edges are
        // compared with viewBounds.
        TransformMatrix2 sprite = new TransformMatrix2();
        sprite.alhe(viewBounds.X, viewBounds.Y);
        RectangleF rectangleF = sprite.alhe(area);
        // Each value is how far the area spills past one side; a positive value means it
        // overflows. For example, view left 10 and area left 4 add 6 to marginLeft.
        float num1 = viewBounds.Left - rectangleF.Left;
        float num2 = rectangleF.Right - viewBounds.Right;
        float num3 = viewBounds.Top - rectangleF.Top;
        float num4 = rectangleF.Bottom - viewBounds.Bottom;
        if (num1 <= 0f && num2 <= 0f && num3 <= 0f && num4 <= 0f)
            return false;
        if (num1 > 0f)
            marginLeft += num1;
        if (num2 > 0f)
            marginRight += num2;
        if (num3 > 0f)
            marginTop += num3;
        if (num4 > 0f)
            marginBottom += num4;
        // Sets both side margins to the larger one so the plot stays centred horizontally; 6 and 2
        // become 6 and 6.
        marginLeft = Math.Max(marginLeft, marginRight);
        marginRight = marginLeft;
        // Top and bottom are evened out only when MathUtil2.ajqv holds for RotationPadding();
        // otherwise their difference stays.
        if (MathUtil2.ajqv(RotationPadding())) {
            marginTop = Math.Max(marginTop, marginBottom);
            marginBottom = marginTop;
        }
        cachedWidth = float.NaN;
        cachedHeight = float.NaN;
        return true;
    }

    private void ComputeMargins()
    {
        // SetBounds only raises margins, so an overlay gets at least the padding on every side.
        if (isOverlay)
            this.SetBounds(padding, padding, padding, padding);
        // The radii are computed from the margins as they stand, and that one result feeds both
        // lines. Half of the width left over beyond two radii goes to each side: plot width 300
        // and radius 100 add 50 to each.
        marginLeft += (PlotWidth() - this.CachedHeight() * 2f) / 2f;
        marginRight = marginLeft;
        marginTop += (PlotHeight() - this.CachedWidth() * 2f) / 2f;
        // Shifts the vertical margins by the rotation padding: top 40 and padding 10 give bottom
        // 50 and top 30.
        marginBottom = marginTop + this.RotationPadding();
        marginTop -= this.RotationPadding();
        // The margins changed after the radii were computed, so the cache is cleared.
        cachedWidth = float.NaN;
        cachedHeight = float.NaN;
    }

    internal float CachedWidth()
    {
        if (float.IsNaN(cachedWidth))
            this.ComputeRadii();
        return cachedWidth;
    }

    internal float CachedHeight()
    {
        if (float.IsNaN(cachedHeight))
            this.ComputeRadii();
        return cachedHeight;
    }

    private void ComputeRadii()
    {
        // With rotation, the vertical radius is the larger half dimension times the sine of the
        // ajqw-converted angle, capped at half the height. For example, half height 100, half
        // width 150 and sine 0.5 give 75 and 150. A sine of 1 gives 150, which is over the cap, so
        // the result is 100 and 150×100/150 = 100.
        if (this.RotationAngle() != 0) {
            float halfHeight = this.PlotHeight() / 2f;
            float halfWidth = this.PlotWidth() / 2f;
            float projected = Math.Max(halfHeight, halfWidth) * (float)Math.Sin(MathUtil2.ajqw(this.RotationAngle()));
            if (projected <= halfHeight) {
                cachedWidth = projected;
                cachedHeight = halfWidth;
            }
            else {
                cachedWidth = halfHeight;
                cachedHeight = halfWidth * (halfHeight / projected);
            }
        }
        else {
            // Without rotation, both radii equal the smaller half dimension, which gives a circle
            // that fits the plot.
            cachedWidth = Math.Min(this.PlotHeight() / 2f, this.PlotWidth() / 2f);
            cachedHeight = cachedWidth;
        }
    }

    public PointF OffsetPoint(float x, float y)
    {
        throw new NotSupportedException();
    }

    public PointF[] ConvertPoints(ChartSeries series)
    {
        throw new NotSupportedException();
    }

    public PointF GetAnchorPoint()
    {
        // The centre of the plot area, offset by the left and top margins.
        return new PointF(this.PlotWidth() / 2f + marginLeft, this.PlotHeight() / 2f + marginTop);
    }

    public void SetBounds(float left, float right, float top, float bottom)
    {
        // Margins only grow here; a smaller value never shrinks them.
        marginLeft = Math.Max(marginLeft, left);
        marginRight = Math.Max(marginRight, right);
        marginTop = Math.Max(marginTop, top);
        marginBottom = Math.Max(marginBottom, bottom);
    }

    public RectangleF GetBounds()
    {
        return RectangleF.Empty;
    }

    public void ClearBounds()
    {}

    public void Begin()
    {}

    public void End()
    {}

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
    {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Pie; }
    }

    private float PlotWidth()
    {
        return viewBounds.Width - (marginLeft + marginRight);
    }

    private float PlotHeight()
    {
        return viewBounds.Height - (marginTop + marginBottom);
    }

    public float Left
    {
        get { return marginLeft; }
    }

    public float Top
    {
        get { return marginRight; }
    }

    public float Right
    {
        get { return marginTop; }
    }

    public float Bottom
    {
        get { return marginBottom; }
    }

    public RectangleF ViewBounds
    {
        get { return viewBounds; }
    }

    internal bool IsOverlay()
    {
        return isOverlay;
    }

    internal SizeF RequestedSize()
    {
        return requestedSize;
    }

    internal float RotationPadding()
    {
        if (this.Plane() == null)
            return 0.0f;
        // Plot width times the cosine of the converted angle times MaxHeight/1000: width 400,
        // cosine 0.5 and MaxHeight 100 give 20. Without a plane it is 0.
        return this.PlotWidth() * (float)Math.Cos(MathUtil2.ajqw(this.RotationAngle())) * this.Plane().MaxHeight / 1000f;
    }

    internal LayoutLimits Plane()
    {
        return host.ahmw();
    }

    private int RotationAngle()
    {
        if (this.Plane() != null)
            return this.Plane().Rotation;
        return 0;
    }
}
