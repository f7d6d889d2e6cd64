/*
 * Lays out and draws a polar chart plane where category values become angles around a full circle
 * and value-axis values become distance from the plot center. Radius comes from the smaller plot
 * dimension, and GetPoint turns an (angle, distance) pair into a screen point, which the label,
 * spoke and layout code all use. LayoutSeries grows the left, right and bottom margins so category
 * labels fit outside the circle, then BalanceMargins centers the circle when there is slack.
 * RenderAll draws gridlines as polygons through every category, DrawDataLabels draws spokes and
 * category labels, and MeasureBounds places value labels.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlane : PlaneRenderer
{
    internal PolarPlane(ChartAxis categoryAxis, ChartAxis valueAxis, ChartContext context,
        RectangleF plotArea, bool major)
        : base(categoryAxis, valueAxis, context, plotArea)
    {
        Prepare(major);
    }

    #region Base override member
    public override DmlChartPlaneType ChartPlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }
    #endregion

    #region Utility members
    /// <summary>
    /// Half the smaller plot dimension keeps the whole circle inside the plot area, e.g. 400 by 300
    /// gives 150.
    /// </summary>
    internal float Radius
    {
        get
        {
            if (PlotAreaWidth > PlotAreaHeight)
            {
                return PlotAreaHeight / 2;
            }
            else
            {
                return PlotAreaWidth / 2;
            }
        }
    }

    float _axisUnit
    {
        // Pixels between neighbouring value labels along a spoke, e.g. radius 150 with 6 labels
        // gives 5 gaps of 30.
        get { return (Radius / (yAxis.Labels.Length - 1)); }
    }

    int _tickMarkStep
    {
        get { return PlaneMath.Ceiling(_axisUnit, yAxis.ActualMajorUnit, _context); }
    }

    float _valueUnit
    {
        // Pixels per value-axis unit, used to scale distance in GetPoint.
        get { return Radius / yAxis.RenderingLength; }
    }

    float _angleUnit
    {
        // Degrees per category-axis unit over a full turn, e.g. rendering length 6 gives 60
        // degrees.
        get { return 360f / xAxis.RenderingLength; }
    }
    #endregion

    #region method
    public override PointF TransformPoint(float logicalX, float logicalY)
    {
        float angle, distance;

        // The direction flag decides which logical coordinate is the angle; when it is off the two
        // are swapped.
        if (_isNormalDirection)
        {
            angle = logicalX;
            distance = logicalY;
        }
        else
        {
            angle = logicalY;
            distance = logicalX;
        }

        return GetPoint(angle, distance);
    }
    private PointF GetPoint(float angle, float distance)
    {
        // Offsetting by each axis minimum puts the minimum category at angle zero and the minimum
        // value at the center.
        angle = angle - xAxis.CurrentMinimum;
        distance = distance - yAxis.CurrentMinimum;

        // A zero distance returns the center directly instead of building a zero-size arc.
        if (MathUtil.IsZero(distance))
        {
            return ChartCenterPoint;
        }

        float degree = angle * _angleUnit;
        float radius = distance * _valueUnit;

        PointF pt = ChartCenterPoint;
        RectangleF rect = new RectangleF(pt.X - radius, pt.Y - radius,
                radius * 2, radius * 2);

        // The arc starts at -90 degrees; the label code treats angle zero as the top of the circle
        // and 0 to 180 as its right half.
        ArcGeometry arc = new ArcGeometry(rect, -90, degree);

        return arc.GetSecPoint();
    }
    /// <summary>
    /// Get the origin point in screen coordication system of Chart Plot Area Rectangle.
    /// </summary>
    public override PointF Center()
    {
        // Depends on the plot-area offsets that LayoutSeries and BalanceMargins adjust.
        return new PointF(_plotAreaX + PlotAreaWidth / 2,
            _plotAreaY + PlotAreaHeight / 2);
    }
    #endregion

    #region Draw members
    /// <summary>
    /// Paints the axis lines and the category labels.
    /// </summary>
    protected override void DrawDataLabels()
    {
        PointF pt = ChartCenterPoint;
        foreach (DataPoint category in xAxis.Labels)
        {
            // Each spoke runs from the center to the value-axis maximum at that category's angle.
            PointF end = GetPoint(category.Value, yAxis.ActualMaximum);
            RenderLine(pt, end, yAxis.Style);
            DrawCategoryLabel(category, false);
        }
    }

    protected override void MeasureBounds()
    {
        for (int i = 0; i < yAxis.Labels.Length; i++)
        {
            // Only every step-th value label is drawn, e.g. a step of 2 keeps indexes 0, 2, 4.
            if (i % _tickMarkStep == 0)
            {
                DrawCategoryLabel(yAxis.Labels[i], true);
            }
        }
    }

    protected override void DrawCategoryLabel(DataPoint point, bool isValueLabel)
    {
        ChartAxis axis = isValueLabel ? yAxis : xAxis;
        // Value labels sit along the spoke at the category maximum, while category labels sit on
        // the outer ring at their own angle.
        float angle = isValueLabel ? xAxis.ActualMaximum : point.Value;
        float distance = isValueLabel ? point.Value : yAxis.ActualMaximum;

        PointF pt = GetPoint(angle, distance);
        PointF location = pt;
        TextLabel label = point.CreateLabel(_context.Graphics, axis.ActualMajorUnit, axis.Style, _context);

        if (isValueLabel)
        {
            // Value labels go left of their point, vertically centered, with extra spacing.
            location = new PointF(pt.X - (label.Bounds.Width + _valueLabelSpacing),
                pt.Y - label.Bounds.Height / 2);
        }
        else
        {
            float degree = (point.Value - xAxis.CurrentMinimum) * _angleUnit;

            // The label is placed away from the circle by half: above at the top, right on the
            // right half, below at the bottom, left on the left half; other degrees leave it on
            // the point.
            if (degree == 0)
            {
                location = new PointF(pt.X - label.Bounds.Width / 2,
                    pt.Y - (label.Bounds.Height + _labelSpacing));
            }
            else if (degree > 0 && degree < 180)
            {
                location = new PointF(pt.X + _labelSpacing, pt.Y - label.Bounds.Height / 2);
            }
            else if (degree == 180)
            {
                location = new PointF(pt.X - label.Bounds.Width / 2, pt.Y + _labelSpacing);
            }
            else if (degree > 180 && degree < 360)
            {
                location = new PointF(pt.X - label.Bounds.Width - _labelSpacing,
                    pt.Y - label.Bounds.Height / 2);
            }
        }

        label.Shape.Transform.Translate(location.X, location.Y);
        _context.Shapes.Add(label.Shape);
    }

    protected override void ResetState()
    {
    }

    protected override void RenderAll()
    {
        // Minor gridlines are added before major ones, so the major lines come later in the shape
        // list.
        if (yAxis.MinorGridlines != null)
        {
            RenderGridlines(false);
        }

        if (yAxis.MajorGridlines != null)
        {
            RenderGridlines(true);
        }
    }

    private void RenderGridlines(bool major)
    {
        DataPoint[] values = major ? yAxis.Labels : yAxis.MinorLabels;
        SeriesGroup group = major ? yAxis.MajorGridlines : yAxis.MinorGridlines;

        foreach (DataPoint value in values)
        {
            // Each gridline value becomes a polygon with one vertex per category rather than a
            // circle.
            PointF[] points = new PointF[xAxis.Labels.Length];
            for (int i = 0; i < xAxis.Labels.Length; i++)
            {
                points[i] = GetScreenPoint(xAxis.Labels[i].Value, value.Value);
            }

            RenderPolygon(points, group, major);
        }
    }

    protected override void LayoutSeries()
    {
        // The top offset reserves room for a label above the circle.
        float top = _labelHeight + _labelSpacing;
        _plotAreaY = top;

        foreach (DataPoint point in xAxis.Labels)
        {
            float degree = (point.Value - xAxis.CurrentMinimum) * _angleUnit;
            double radian = MathUtil.ToRadians(degree);
            TextLabel label = point.CreateLabel(_context.Graphics, xAxis.ActualMajorUnit, xAxis.Style, _context);
            float width = label.Bounds.Width + _labelSpacing;

            if (degree == 0 || degree == 180)
            {
                // Top and bottom labels are centered on their point, so only half their width
                // beyond the radius counts; Math.Max keeps the largest need seen.
                _plotAreaX = Math.Max(_plotAreaX, width / 2 - Radius);
                _rightMargin = Math.Max(_rightMargin, width / 2 - Radius);
            }

            // A point at this angle lies |sin| times the radius from the center horizontally,
            // leaving radius minus that to the edge; e.g. radius 100 at 30 degrees leaves 50, so a
            // 70-wide label overflows by 20.
            float overflow = width - (Radius - (float)Math.Abs(Math.Sin(radian)) * Radius);

            if (degree > 0 && degree < 180)
            {
                _rightMargin = Math.Max(_rightMargin, overflow);
            }
            else if (degree > 180 && degree < 360)
            {
                _plotAreaX = Math.Max(_plotAreaX, overflow);
            }

            float bottom = top - (Radius + (float)Math.Cos(radian) * Radius);
            _bottomMargin = Math.Max(_bottomMargin, bottom);
        }

        BalanceMargins();
    }

    private void BalanceMargins()
    {
        // Slack on each side when the circle is centered, e.g. width 500 and radius 150 give 100.
        float horizontal = (_plotArea.Width - Radius * 2) / 2;
        float vertical = (_plotArea.Height - Radius * 2) / 2;

        // Both margins are replaced only when both fit within the slack, which centers the circle
        // on that axis.
        if (_plotAreaX < horizontal && _rightMargin < horizontal)
        {
            _plotAreaX = horizontal;
            _rightMargin = horizontal;
        }

        if (_plotAreaY < vertical && _bottomMargin < vertical)
        {
            _plotAreaY = vertical;
            _bottomMargin = vertical;
        }
    }
    #endregion
}
