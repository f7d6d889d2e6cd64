/*
 * Maps pairs of angle and radius values onto points around the center of the plot area, then draws
 * the spokes, the grid rings and the axis labels of a polar chart from those points. The
 * constructor passes the vertical flag to Initialize. ConvertToPoint uses _isAngleFirst to choose
 * which of its two arguments is the angle. ComputeLayoutBounds widens the plot margins so that the
 * angle labels fit outside the circle, and AdjustBounds then centers the circle when the labels
 * need less room than that.
 */
using System;
using System.Drawing;

internal class PolarChartPlane : ChartPlane
{
    internal PolarChartPlane(ChartAxis xAxis, ChartAxis yAxis, ChartArea area, RectangleF bounds, bool isVertical)
        : base(xAxis, yAxis, area, bounds)
    {
        Initialize(isVertical);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
    {
        get
        {
            return
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
        }
    }

    /// <summary>
    /// Half the smaller plot side, so the whole circle fits inside the plot. For example, a plot of
    /// 400 by 300 gives a radius of 150.
    /// </summary>
    internal float Radius
    {
        get
        {
            if (PlotWidth > PlotHeight)
                return PlotHeight / 2f;
            return PlotWidth / 2f;
        }
    }

    /// <summary>
    /// Pixel spacing between labeled rings. With a radius of 150 and 5 radius labels, the spacing
    /// is 150 / 4 = 37.5.
    /// </summary>
    private float _gridRadiusStep
    {
        get
        {
            return Radius / (_radiusAxis.GetLabels().Length - 1);
        }
    }

    /// <summary>
    /// How many radial labels to skip, worked out by AxisLabelHelper from the ring spacing and the
    /// label text properties. DrawRadialAxisLabels draws only every nth label.
    /// </summary>
    private int _gridLabelStep
    {
        get
        {
            return AxisLabelHelper.GetLabelInterval(_gridRadiusStep, _radiusAxis.GetTextProperties(),
                _renderContext);
        }
    }

    /// <summary>
    /// Pixels per unit of radius value: the radius divided by the radius axis count.
    /// </summary>
    private float _angleGridRadiusStep
    {
        get
        {
            return Radius / _radiusAxis.GetCount();
        }
    }

    /// <summary>
    /// Degrees per unit of angle value. An angle axis count of 8 gives 45 degrees.
    /// </summary>
    private float _angleGridStep
    {
        get
        {
            return 360.0f / _angleAxis.GetCount();
        }
    }

    public override PointF ConvertToPoint(float x, float y)
    {
        if (_isAngleFirst)
            return GetPoint(x, y);
        return GetPoint(y, x);
    }

    /// <summary>
    /// Both values are first shifted so that each axis minimum sits at the origin. The radius is
    /// then scaled into pixels and the angle into degrees. The point is the end of an arc that
    /// starts at -90 degrees and sweeps by that angle.
    /// </summary>
    private PointF GetPoint(float angleValue, float radiusValue)
    {
        angleValue -= _angleAxis.GetMinimum();
        radiusValue -= _radiusAxis.GetMinimum();
        // A zero radius returns the center at once, rather than building an arc on a rectangle of
        // zero size.
        if (MathHelper.IsZero((double)radiusValue))
            return Center;
        // For example, an angle value of 2 with minimum 0 and a 45 degree step gives 90 degrees.
        float angle = angleValue * _angleGridStep;
        float radius = radiusValue * _angleGridRadiusStep;
        PointF center = Center;
        RectangleF rectangleF = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        ArcSegment arc = new ArcSegment(rectangleF, -90.0, (double)angle);
        return arc.GetEndPoint();
    }

    public override PointF Center
    {
        get
        {
            return new PointF(_plotLeft + PlotWidth / 2f, _plotTop + PlotHeight / 2f);
        }
    }

    /// <summary>
    /// Draws one spoke per angle label, from the center to the maximum radius, and places each
    /// label after its spoke.
    /// </summary>
    protected override void DrawAxisLines()
    {
        PointF center = Center;
        AxisLabel[] labels = _angleAxis.GetLabels();
        for (int j = 0; j < labels.Length; j++)
        {
            AxisLabel label = labels[j];
            PointF end = GetPoint(label.GetValue(), _radiusAxis.GetMaximum());
            DrawLine(center, end, _radiusAxis.GetLineProperties());
            DrawLabel(label, false);
        }
    }

    protected override void DrawRadialAxisLabels()
    {
        for (int i = 0; i < _radiusAxis.GetLabels().Length; i++)
        {
            // With a label step of 2, only labels 0, 2, 4 and so on are drawn.
            if (i % _gridLabelStep != 0)
                continue;
            DrawLabel(_radiusAxis.GetLabels()[i], true);
        }
    }

    /// <summary>
    /// Radial labels sit on the spoke at the maximum angle. Angle labels sit on the outer ring.
    /// </summary>
    protected override void DrawItemLabel(AxisLabel label, bool isRadial)
    {
        ChartAxis axis = isRadial ? _radiusAxis : _angleAxis;
        float angleValue = isRadial ? _angleAxis.GetMaximum() : label.GetValue();
        float radiusValue = isRadial ? label.GetValue() : _radiusAxis.GetMaximum();
        PointF point = GetPoint(angleValue, radiusValue);
        PointF position = point;
        TextBlock text = label.CreateTextBlock(_renderContext.GetGraphics(), axis.GetTextProperties(),
            axis.GetLineProperties(), _renderContext);
        RectangleF bounds = text.GetBounds();
        if (isRadial)
        {
            // Moves the label left of its point by its width plus the radial gap, and centers it
            // vertically.
            position = new PointF(point.X - (bounds.Width + _radialLabelGap), point.Y - bounds.Height / 2f);
        }
        else
        {
            // The label is placed by angle: centered above at 0, right of the point on the right
            // half, centered below at 180, and left of the point on the left half. Any other
            // angle, such as 360, keeps the raw point.
            float angle = (label.GetValue() - _angleAxis.GetMinimum()) * _angleGridStep;
            if (angle == 0f)
                position = new PointF(point.X - bounds.Width / 2f, point.Y - (bounds.Height + _labelGap));
            else if (angle > 0f && angle < 180f)
                position = new PointF(point.X + _labelGap, point.Y - bounds.Height / 2f);
            else if (angle == 180f)
                position = new PointF(point.X - bounds.Width / 2f, point.Y + _labelGap);
            else if (angle > 180f && angle < 360f)
                position = new PointF(point.X - bounds.Width - _labelGap, point.Y - bounds.Height / 2f);
        }
        text.GetShape().GetTransform().Translate(position.X, position.Y);
        _renderContext.GetCanvas().Add((ChartShape)text.GetShape());
    }

    protected override void Finish()
    {
    }

    protected override void DrawPlaneContent()
    {
        // Major rings are drawn before minor rings.
        if (_radiusAxis.GetMajorGridLines() != null)
            DrawGridLines(false);
        if (_radiusAxis.GetMinorGridLines() != null)
            DrawGridLines(true);
    }

    /// <summary>
    /// Each ring joins the points of every angle label at one radius, so it is a polygon through
    /// those points. Minor rings use all radius labels, while major rings use only the major
    /// labels.
    /// </summary>
    private void DrawGridLines(bool minor)
    {
        AxisLabel[] radiusLabels = minor ? _radiusAxis.GetLabels() : _radiusAxis.GetMajorLabels();
        AxisTickSet gridLines = minor ? _radiusAxis.GetMinorGridLines() : _radiusAxis.GetMajorGridLines();
        for (int i = 0; i < radiusLabels.Length; i++)
        {
            AxisLabel radiusLabel = radiusLabels[i];
            PointF[] points = new PointF[_angleAxis.GetLabels().Length];
            for (int j = 0; j < _angleAxis.GetLabels().Length; j++)
            {
                AxisLabel angleLabel = _angleAxis.GetLabels()[j];
                points[j] = GetPoint(angleLabel.GetValue(), radiusLabel.GetValue());
            }
            DrawGridRing(points, gridLines, minor);
        }
    }

    /// <summary>
    /// Grows each margin to the room the widest label on that side needs, starting the plot below
    /// the title.
    /// </summary>
    protected override void ComputeLayoutBounds()
    {
        float top = _titleBottom + _labelGap;
        _plotTop = top;
        AxisLabel[] labels = _angleAxis.GetLabels();
        for (int i = 0; i < labels.Length; i++)
        {
            AxisLabel label = labels[i];
            float angle = (label.GetValue() - _angleAxis.GetMinimum()) * _angleGridStep;
            double radians = MathHelper.ToRadians(angle);
            TextBlock text = label.CreateTextBlock(_renderContext.GetGraphics(), _angleAxis.GetTextProperties(),
                _angleAxis.GetLineProperties(), _renderContext);
            RectangleF bounds = text.GetBounds();
            float width = bounds.Width + _labelGap;
            if (angle == 0f || angle == 180f)
            {
                _plotLeft = Math.Max(_plotLeft, width / 2f - Radius);
                _plotRight = Math.Max(_plotRight, width / 2f - Radius);
            }
            // The amount by which the label width exceeds the horizontal room left between the
            // label's point and the edge of the circle, which is Radius times (1 - |sin|).
            float overhang = width - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
                _plotRight = Math.Max(_plotRight, overhang);
            else if (angle > 180f && angle < 360f)
                _plotLeft = Math.Max(_plotLeft, overhang);
            // Uses the cosine of the label angle to estimate room below the circle.
            float bottom = top - (Radius + (float)Math.Cos(radians) * Radius);
            _plotBottom = Math.Max(_plotBottom, bottom);
        }
        AdjustBounds();
    }

    /// <summary>
    /// If both opposite margins are smaller than the margin that centers the circle, both are set
    /// to that margin. For example, a plot area 500 wide with a radius of 150 gives (500 - 300) / 2
    /// = 100.
    /// </summary>
    private void AdjustBounds()
    {
        RectangleF area = _plotArea;
        float horizontalMargin = (area.Width - Radius * 2f) / 2f;
        float verticalMargin = (_plotArea.Height - Radius * 2f) / 2f;
        if (_plotLeft < horizontalMargin && _plotRight < horizontalMargin)
        {
            _plotLeft = horizontalMargin;
            _plotRight = horizontalMargin;
        }
        if (_plotTop < verticalMargin && _plotBottom < verticalMargin)
        {
            _plotTop = verticalMargin;
            _plotBottom = verticalMargin;
        }
    }
}
