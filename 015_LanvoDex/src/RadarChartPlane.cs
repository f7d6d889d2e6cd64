/*
 * Lays out and draws a polar (radar) chart plane. Category-axis values map to angles around a
 * circle starting at the top, and value-axis values map to distances from the centre. ComputePoint
 * and every drawing method go through GetRadarPoint. LayoutLabels measures category labels to grow
 * the insets, and ClampInsets then evens them out. Center is derived from leftInset and
 * bottomInset, so points computed before the insets settle would be offset. DrawLayers draws minor
 * gridlines before major ones, and DrawAxes draws a spoke from the centre to each category at the
 * value maximum.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class RadarChartPlane : ChartPlane
{
    #region Constructors and Destructor

    internal RadarChartPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext context, RectangleF bounds, bool own)
        : base(firstAxis, secondAxis, context, bounds)
    {
        SetOwnChart(own);
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half the smaller side, so the circle fits both ways; a 300 by 200 plane gives 100.
    /// </summary>
    internal float Radius
    {
        get { return Width > Height ? Height / 2 : Width / 2; }
    }

    /// <summary>
    /// Radius split over the gaps between value-axis points; radius 100 with 6 points gives 20. It
    /// only feeds the label interval below.
    /// </summary>
    private float StepOfCategory
    {
        get { return Radius / (ValueAxis.SeriesPoints.Length - 1); }
    }

    private int StepCountOfValue
    {
        get { return ShapeStyler.GetLabelInterval(StepOfCategory, ValueAxis.TextProperties, ChartContext2); }
    }

    /// <summary>
    /// Pixels per value unit; radius 100 over a value extent of 10 gives 10.
    /// </summary>
    private float StepOfValue
    {
        get { return Radius / ValueAxis.ValueExtent; }
    }

    /// <summary>
    /// Degrees per category unit; a category extent of 5 gives 72.
    /// </summary>
    private float StepOfAngle
    {
        get { return 360f / CategoryAxis.ValueExtent; }
    }
    #endregion

    #region Methods

    public override PointF ComputePoint(float value, float cat)
    {
        float tv, tc;

        // When isRotated is false, the two arguments are swapped before the lookup.
        if (isRotated)
        {
            tv = value;
            tc = cat;
        }
        else
        {
            tv = cat;
            tc = value;
        }

        return GetRadarPoint(tv, tc);
    }

    /// <summary>
    /// The value parameter becomes the angle and cat becomes the distance, each measured from its
    /// axis minimum. For example, with StepOfAngle 72 and StepOfValue 10, value 2 and cat 5 give a
    /// 144-degree sweep on a circle of radius 50, starting at -90 degrees, and the result is the
    /// arc's end point.
    /// </summary>
    private PointF GetRadarPoint(float value, float cat)
    {
        value = value - CategoryAxis.MinValue;
        cat -= ValueAxis.MinValue;

        // A zero distance returns the centre directly rather than building an arc on an empty
        // rectangle.
        if (MathHelper.IsZero(cat))
        {
            return Center();
        }

        var x = value * StepOfAngle;
        var y = cat * StepOfValue;

        var a = Center();
        var r = new RectangleF(a.X - y, a.Y - y, y * 2, y * 2);
        var angle = new ArcGeometry(r, -90d, x);
        return angle.GetEndPoint();
    }

    public override PointF Center()
    {
        return new PointF(leftInset + Width / 2, bottomInset + Height / 2);
    }

    protected override void DrawAxes()
    {
        var center = Center();

        foreach (var cat in CategoryAxis.SeriesPoints)
        {
            var p = GetRadarPoint(cat.Value, ValueAxis.MaxValue);
            DrawSegment(center, p, ValueAxis.ShapeProperties);
            DrawTickMark(cat, false);
        }
    }

    protected override void DrawCategories()
    {
        var count = 0;

        foreach (var value in ValueAxis.SeriesPoints)
        {
            // Tick marks go on the first value point and then on every StepCountOfValue-th point
            // after it.
            if (count++ % StepCountOfValue != 0) continue;

            DrawTickMark(value, true);
        }
    }

    protected override void DrawLabel(DataValue cat, bool isOnValueAxis)
    {
        var axis = isOnValueAxis ? ValueAxis : CategoryAxis;
        var value = isOnValueAxis ? CategoryAxis.MaxValue : cat.Value;
        var category = isOnValueAxis ? cat.Value : ValueAxis.MaxValue;
        var sp = GetRadarPoint(value, category);
        var t = sp;
        var sf = cat.CreateLabel(ChartContext2.Graphics, axis.TextProperties, axis.ShapeProperties, ChartContext2);
        var bound = sf.GetBounds();

        // Value labels sit on the spoke at the category maximum. Each one ends labelGap to the
        // left of its point and is centred vertically on it.
        if (isOnValueAxis)
        {
            t = new PointF(sp.X - (bound.Width + labelGap), sp.Y - bound.Height / 2);
        }
        else
        {
            // Category labels are placed by angle: at 0 degrees centred above the point, below 180
            // to its right, at exactly 180 centred below, and above 180 to its left. Any other
            // angle leaves the label at the point itself.
            var angle = (cat.Value - CategoryAxis.MinValue) * StepOfAngle;

            if (angle == 0f)
            {
                t = new PointF(sp.X - bound.Width / 2, sp.Y - (bound.Height + titleGap));
            }
            else if (angle > 0f && angle < 180f)
            {
                t = new PointF(sp.X + titleGap, sp.Y - bound.Height / 2);
            }
            else if (angle == 180f)
            {
                t = new PointF(sp.X - bound.Width / 2, sp.Y + titleGap);
            }
            else if (angle > 180f && angle < 360f)
            {
                t = new PointF(sp.X - bound.Width - titleGap, sp.Y - bound.Height / 2);
            }
        }

        sf.Element.Transform.Translate(t.X, t.Y);
        ChartContext2.Canvas.Add((ContentElement)sf.Element);
    }

    protected override void Prepare()
    {
    }

    protected override void DrawLayers()
    {
        if (ValueAxis.MinorGridlines != null)
        {
            DrawGridlines(false);
        }

        if (ValueAxis.MajorGridlines != null)
        {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool major)
    {
        var values = major ? ValueAxis.SeriesPoints : ValueAxis.AxisPoints;
        var lines = major ? ValueAxis.MajorGridlines : ValueAxis.MinorGridlines;

        foreach (var cat in values)
        {
            var points = new PointF[CategoryAxis.SeriesPoints.Length];

            for (var i = 0; i < CategoryAxis.SeriesPoints.Length; i++)
            {
                var subCat = CategoryAxis.SeriesPoints[i];
                points[i] = GetRadarPoint(subCat.Value, cat.Value);
            }

            DrawPolygonGridline(points, lines, major);
        }
    }

    protected override void LayoutLabels()
    {
        // The bottom inset is always reset to one label height plus titleGap, while the other
        // insets only grow.
        var height = labelHeight + titleGap;
        bottomInset = height;

        foreach (var cat in CategoryAxis.SeriesPoints)
        {
            var angle = (cat.Value - CategoryAxis.MinValue) * StepOfAngle;
            var radians = MathHelper.ToRadians(angle);
            var label = cat.CreateLabel(ChartContext2.Graphics, CategoryAxis.TextProperties, CategoryAxis.ShapeProperties, ChartContext2);
            var width = label.GetBounds().Width + titleGap;

            // Labels at 0 or 180 degrees are centred on the vertical axis, so only half their
            // width beyond the radius counts.
            if (angle == 0f || angle == 180f)
            {
                leftInset = Math.Max(leftInset, width / 2f - Radius);
                topInset = Math.Max(topInset, width / 2f - Radius);
            }
            else
            {
                // The overflow is the label width minus the room left between the point and the
                // circle's side. At 90 degrees with radius 100, a 50-wide label gives 50 - (100 -
                // 100) = 50.
                var overflow = width - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);

                if (angle > 0f && angle < 180f)
                {
                    topInset = Math.Max(topInset, overflow);
                }
                else if (angle > 180f && angle < 360f)
                {
                    leftInset = Math.Max(leftInset, overflow);
                }
            }

            // With radius 100 this is height minus 200 at 0 degrees and the full height at 180.
            var extra = height - (Radius + (float)Math.Cos(radians) * Radius);
            rightInset = Math.Max(rightInset, extra);
        }

        ClampInsets();
    }

    /// <summary>
    /// Spare space around the circle is split evenly. For a 300 by 200 plane with radius 100 that
    /// gives 50 horizontally and 0 vertically. A pair of insets is raised to that value only when
    /// both are below it.
    /// </summary>
    private void ClampInsets()
    {
        var horizontal = (planeBounds.Width - Radius * 2f) / 2f;
        var vertical = (planeBounds.Height - Radius * 2f) / 2f;

        if (leftInset < horizontal && topInset < horizontal)
        {
            leftInset = horizontal;
            topInset = horizontal;
        }

        if (bottomInset < vertical && rightInset < vertical)
        {
            bottomInset = vertical;
            rightInset = vertical;
        }
    }
    #endregion
}
