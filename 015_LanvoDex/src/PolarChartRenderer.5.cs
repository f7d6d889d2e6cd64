/*
 * Lays out and draws a radar-style polar chart plane. Category ticks become spokes spread evenly
 * around a circle, and value ticks become distances from its center. PolarPoint is the shared
 * mapping behind MapPoint, the spokes, label placement and the gridline polygons, and it subtracts
 * each axis's Shift before scaling. ComputeLayout grows the margins so rim labels fit, then
 * FitToBounds centers the circle when room allows; Center and Radius read those margins and the
 * plane size. DrawAxis draws gridline polygons, DrawSeries the spokes with their labels, and
 * DrawCategories the value labels.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : PlaneRenderer
{
    internal PolarChartRenderer(ChartAxis catAxis, ChartAxis valuesAxis, ChartContext context, RectangleF bounds, bool isRadarType)
        : base(catAxis, valuesAxis, context, bounds)
    {
        IsRadarType = isRadarType;
    }

    # region Properties

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    internal float Radius
    {
        // Radius is half the shorter side so the full circle fits the plane; for example, width
        // 300 and height 200 give 100.
        get { return  Width > Height ? Height / 2 : Width / 2; }
    }

    private float Spacing
    {
        // Distance between neighboring value ticks along a spoke: five ticks on radius 100 give
        // 25. It feeds the label step in TickLabelSkipDisplayed.
        get { return Radius / (_valuesAxis.RenderableElements.Length - 1); }
    }

    private int TickLabelSkipDisplayed
    {
        get { return IndexHelper.GetLabelStep(Spacing, _valuesAxis.TextProperties, _context); }
    }

    private float GradSize
    {
        // Pixels per value unit: radius 100 with Maximum 50 gives 2.
        get { return Radius / _valuesAxis.Maximum; }
    }

    private float SliceAngle
    {
        // Degrees per category unit: Maximum 6 gives 60, so position 2 sits at 120 degrees.
        get { return 360.0f / _catAxis.Maximum; }
    }

    # endregion

    # region PlaneRenderer Members

    public override PointF MapPoint(float x, float y)
    {
        float centerY;
        float centerX;

        // PolarPoint takes the category coordinate first and the value second, so the arguments
        // are swapped when categories run on the vertical axis.
        if (_isCategoryOnX)
        {
            centerX = x;
            centerY = y;
        }
        else
        {
            centerY = x;
            centerX = y;
        }

        return PolarPoint(centerX, centerY);
    }

    private PointF PolarPoint(float angle, float size)
    {
        angle -= _catAxis.Shift;
        size -= _valuesAxis.Shift;

        // A zero value maps straight to the center, before any circle of radius zero is built.
        if (MathUtil.IsZero(size))
        {
            return Center();
        }

        // angleRad holds degrees, not radians: with SliceAngle 90, position 1 gives a 90 degree
        // sweep.
        float angleRad = angle * SliceAngle;
        float sizeRad = size * GradSize;

        PointF center = Center();
        // The mapped point is the end of an arc on a circle of radius sizeRad around the center,
        // starting at -90 degrees and sweeping angleRad.
        RectangleF bounds = new RectangleF(center.X - sizeRad, center.Y - sizeRad, sizeRad * 2, sizeRad * 2);
        return new ArcGeometry(bounds, -90d, angleRad).EndPoint;
    }

    public override PointF Center()
    {
        return new PointF(_leftMargin + Width / 2, _topMargin + Height / 2);
    }

    protected override void DrawSeries()
    {
        var center = Center();
        // calc point at star ray
        foreach (var factor in _catAxis.RenderableElements)
        {
            // Each spoke runs from the center to the values axis end value at that category's
            // angle.
            var sz = PolarPoint(factor.Position, _valuesAxis.EndValue);
            DrawLine(center, sz, _valuesAxis.LineDrawingFormat);
            // draw axis text at the end of ray
            DrawAxisText(factor, false);
        }
    }

    protected override void Prepare()
    {
    }

    protected override void DrawAxis()
    {
        // Minor gridlines are drawn before major ones, so the major lines lie on top.
        if (_valuesAxis.MinorGridlines != null)
        {
            DrawStarScale(false);
        }
        if (_valuesAxis.MajorGridlines != null)
        {
            DrawStarScale(true);
        }
    }

    protected override void DrawCategories()
    {
        var axisRenderableElements = _valuesAxis.RenderableElements;

        for (var i = 0; i < axisRenderableElements.Length; i++)
        {
            // TickLabelSkipDisplayed is re-evaluated on each pass; with a step of 3, only indices
            // 0, 3, 6 and so on get labels.
            if (i % TickLabelSkipDisplayed != 0)
            {
                continue;
            }
            DrawAxisText(axisRenderableElements[i], true);
        }
    }

    protected override void DrawDataLabel(AxisTick axisElem, bool isStart)
    {
        // isStart marks a value-axis label, placed along the spoke at the category axis end value;
        // otherwise it is a category label at the rim of its own spoke.
        ChartAxis axis = isStart ? _valuesAxis : _catAxis;
        float angle = isStart ? _catAxis.EndValue : axisElem.Position;
        float size = isStart ? axisElem.Position : _valuesAxis.EndValue;

        PointF point = PolarPoint(angle, size);
        PointF location = point;
        TickLabel label = axisElem.CreateLabel(_context.TextRenderer, axis.TextProperties, axis.LineDrawingFormat, _context);

        if (isStart)
        {
            // Value labels sit left of their point, vertically centered, with _valueLabelGap
            // between them and the point.
            location = new PointF(point.X - (label.Bounds.Width + _valueLabelGap), point.Y - label.Bounds.Height / 2f);
        }
        else
        {
            float sliceAngle = (axisElem.Position - _catAxis.Shift) * SliceAngle;

            // Category labels are pushed outward by quadrant: above the point at 0, to the right
            // between 0 and 180, below at 180, and to the left between 180 and 360. The
            // comparisons are exact, so any other angle, such as 360 or a negative one, leaves the
            // label's corner at the point itself.
            if (sliceAngle == 0f)
            {
                location = new PointF(point.X - label.Bounds.Width / 2f, point.Y - (label.Bounds.Height + _labelGap));
            }
            else if (sliceAngle > 0f && sliceAngle < 180f)
            {
                location = new PointF(point.X + _labelGap, point.Y - label.Bounds.Height / 2f);
            }
            else if (sliceAngle == 180f)
            {
                location = new PointF(point.X - label.Bounds.Width / 2f, point.Y + _labelGap);
            }
            else if (sliceAngle > 180f && sliceAngle < 360f)
            {
                location = new PointF(point.X - label.Bounds.Width - _labelGap, point.Y - label.Bounds.Height / 2f);
            }
        }

        label.Shape.Transform.Translate(location.X, location.Y);
        _context.Canvas.Draw((DrawTarget)label.Shape);
    }

    protected override void ComputeLayout()
    {
        float top = _topOffset + _labelGap;
        _topMargin = top;

        foreach (AxisTick element in _catAxis.RenderableElements)
        {
            float angle = (element.Position - _catAxis.Shift) * SliceAngle;
            double angleRad = MathUtil.ToRadians(angle);
            TickLabel label = element.CreateLabel(_context.TextRenderer, _catAxis.TextProperties, _catAxis.LineDrawingFormat, _context);
            float labelWidth = label.Bounds.Width + _labelGap;

            // Labels at 0 or 180 are centered on their point, so only the half width beyond the
            // radius counts on each side.
            if (angle == 0f || angle == 180f)
            {
                _leftMargin = Math.Max(_leftMargin, labelWidth / 2f - Radius);
                _rightMargin = Math.Max(_rightMargin, labelWidth / 2f - Radius);
            }

            // Overflow is the label width minus the horizontal room between the point and the side
            // of the circle's square. With radius 100 at 30 degrees the room is 50, so a label 70
            // wide (gap included) needs 20 more.
            float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(angleRad)) * Radius);

            // Margins only grow through Math.Max, so the widest label on each side decides them.
            if (angle > 0f && angle < 180f)
            {
                _rightMargin = Math.Max(_rightMargin, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                _leftMargin = Math.Max(_leftMargin, overflow);
            }

            // At 180 degrees the cosine is -1 and this equals top; at 0 it is top minus twice the
            // radius.
            float bottom = top - (Radius + (float)Math.Cos(angleRad) * Radius);
            _bottomMargin = Math.Max(_bottomMargin, bottom);
        }

        FitToBounds();
    }

    private void FitToBounds()
    {
        // horizontal and vertical are the room left on each side when the circle is centered:
        // width 300 with radius 100 gives 50.
        float horizontal = (_chartPlaneBounds.Width - Radius * 2f) / 2f;
        float vertical = (_chartPlaneBounds.Height - Radius * 2f) / 2f;

        // Only when both margins on an axis fit inside that room are they set equal, which centers
        // the circle; if either is larger, the computed margins stay.
        if (_leftMargin < horizontal && _rightMargin < horizontal)
        {
            _leftMargin = horizontal;
            _rightMargin = horizontal;
        }

        if (_topMargin < vertical && _bottomMargin < vertical)
        {
            _topMargin = vertical;
            _bottomMargin = vertical;
        }
    }

    #region DrawStarScale

    private void DrawStarScale(bool isMajor)
    {
        AxisTick[] elements = isMajor ? _valuesAxis.RenderableElements : _valuesAxis.MinorRenderableElements;
        ChartText gridLines = isMajor ? _valuesAxis.MajorGridlines : _valuesAxis.MinorGridlines;

        foreach (AxisTick element in elements)
        {
            // One vertex per category at this value gives one closed polygon per tick, forming a
            // web of concentric rings.
            var points = new PointF[_catAxis.RenderableElements.Length];

            for (int index = 0; index < _catAxis.RenderableElements.Length; index++)
            {
                AxisTick category = _catAxis.RenderableElements[index];
                points[index] = PolarPoint(category.Position, element.Position);
            }

            DrawGridPolygon(points, gridLines, isMajor);
        }
    }

    # endregion

    #endregion
}
