using System;
using System.Drawing;

/// <summary>
/// Represents a polar plotted chart added to one or multiple series.
/// </summary>
internal class PolarChartRenderer : ChartRendererBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PolarChartRenderer"/> class.
    /// </summary>
    /// <param name="node">The chart node.</param>
    /// <param name="options">The render options.</param>
    /// <param name="renderBounds">The render bounds.</param>
    /// <param name="shouldRender">if set to <c>true</c> [should render].</param>
    internal PolarChartRenderer(IOutlineNode node, RenderOptions options, System.Drawing.RectangleF renderBounds, bool shouldRender) : base(node.Items(), node.__n4e07408562bedb8b60ce05c1(), options, renderBounds, shouldRender)
    {
        uan();
    }

    #region Overrides of ChartRendererBase

    /// <summary>
    /// Gets a point on the chart plane.
    /// </summary>
    /// <param name="x">The x, coordinate.</param>
    /// <param name="y">The y, coordinate.</param>
    /// <returns></returns>
    public override System.Drawing.PointF GetPlanePoint(float x, float y)
    {
        float angleValue, radiusValue;
        angleValue = uah ? x : y;
        radiusValue = uah ? y : x;
        return ToCartesian(angleValue, radiusValue);
    }

    private System.Drawing.PointF ToCartesian(float angleValue, float radiusValue)
    {
        angleValue -= uaf.ugk().Min();
        radiusValue -= uag.ugk().Min();
        if (ByteConverter.aixv(radiusValue))
            return __n73475cb40a568e8da8a045ce();
        var dx = angleValue * AngleStep();
        var dy = radiusValue * RadialStep();
        var o = __n73475cb40a568e8da8a045ce();
        var rect = new System.Drawing.RectangleF(o.X - dy, o.Y - dy, dy * 2, dy * 2);
        var arc = new ArcShape(rect, -90, dx);
        return arc.amhm();
    }

    /// <summary>
    /// Gets the chart plane center.
    /// </summary>
    /// <returns></returns>
    public override System.Drawing.PointF GetCenter()
    {
        return new System.Drawing.PointF(uab + uao() / 2, uad + uap() / 2);
    }

    /// <summary>
    /// Draws the spokes and the labels of the angular axis.
    /// </summary>
    protected override VisualElement BuildShapes()
    {
        var center = __n73475cb40a568e8da8a045ce();

        var path = new VisualElement();
        uai.agsp(path);

        var octgonalSlices = uaf.ugk().Ticks();
        for (int i = 0; i < octgonalSlices.Length; i++)
        {
            var sliceHighlight = octgonalSlices[i];

            // calculate the next radius
            var edgePoint = ToCartesian(sliceHighlight.wai(), uag.ugk().Max());
            // add a line from the center to next point in the radial web
            __nd4735e3a265e16eee03f5971(center, edgePoint, uag.ugd());

            __n4e07408562bedb8b60ce05c1(sliceHighlight, false);
        }

        uai.agsz();

        return path;
    }

    /// <summary>
    /// Draws the labels of the radial axis.
    /// </summary>
    protected override VisualElement BuildPoints()
    {
        var path = new VisualElement();
        uai.agsp(path);

        int pathStepper = 0;
        while (pathStepper < uag.ugk().Ticks().Length)
        {
            // label every n-th tick
            if (pathStepper % LabelInterval() == 0)
            {
                __n4e07408562bedb8b60ce05c1(uag.ugk().Ticks()[pathStepper], true);
            }
            pathStepper++;
        }

        uai.agsz();

        return path;
    }

    /// <summary>
    /// Places the label of the specified point.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="isRadial">if set to <c>true</c> the point belongs to the radial axis.</param>
    protected override void PositionLabel(DataPoint point, bool isRadial)
    {
        var axis = default(AxisModel);
        float direction;
        if (isRadial)
            axis = uag;
        else
            axis = uaf;

        // get the cartesian point to place the point
        var newPoint = isRadial
            ? ToCartesian(uaf.ugk().Max(), point.wai())
            : ToCartesian(point.wai(), uag.ugk().Max());
        var position = newPoint;
        var label = point.wai(uai.agsx(), axis.ugi(), axis.ugd(), uai);

        if (isRadial)
        {
            // place the label to the left of the point, centered vertically
            var size = label.amoh();
            position = new System.Drawing.PointF(newPoint.X - (size.Width + uag.ugy()), newPoint.Y - size.Height / 2);
        }
        else
        {
            direction = (point.wai() - uaf.ugk().Min()) * AngleStep();

            // if the point is straight up from the center
            if (direction == 0)
            {
                // place the label centered above the point
                var size = label.amoh();
                position = new System.Drawing.PointF(newPoint.X - size.Width / 2, newPoint.Y - (size.Height + uaf.ugy()));
            }
            // else if the point is within the right semi-circle
            else if (direction > 0 && direction < 180)
            {
                // place the label to the right of the point, centered vertically
                var size = label.amoh();
                position = new System.Drawing.PointF(newPoint.X + uaf.ugy(), newPoint.Y - size.Height / 2);
            }
            // else if the point is straight down from the center
            else if (direction == 180)
            {
                // place the label centered below the point
                var size = label.amoh();
                position = new System.Drawing.PointF(newPoint.X - size.Width / 2, newPoint.Y + uaf.ugy());
            }
            // else if the point is within the left semi-circle
            else if (direction > 180 && direction < 360)
            {
                // place the label to the left of the point, centered vertically
                var size = label.amoh();
                position = new System.Drawing.PointF(newPoint.X - size.Width - uaf.ugy(), newPoint.Y - size.Height / 2);
            }
        }

        label.amog().__nd4735e3a265e16eee03f5971().akoj(position.X, position.Y);

        uai.agsq().igq(label.amog());

    }

    /// <summary>
    /// Resets the layout; the polar plane needs nothing here.
    /// </summary>
    protected override void ResetLayout()
    {
        return;
    }

    /// <summary>
    /// Draws the chart plane grid lines.
    /// </summary>
    protected override void UpdateLabelVisibility()
    {
        if (uag.ufx() != null)
            DrawGridLines(false);
        if (uag.ufu() != null)
            DrawGridLines(true);
    }

    private void DrawGridLines(bool major)
    {
        var axisVals = default(DataPoint[]);
        // draw the polar grid lines
        AxisLine gridLines;
        if (major)
        {
            gridLines = uag.ufu();
            axisVals = uag.ugk().Ticks();
        }
        else
        {
            gridLines = uag.ufx();
            axisVals = uag.ugk().GridLines();
        }

        foreach (var value in axisVals)
        {
            // one polygon point per angular tick
            var points = new PointF[uaf.ugk().Ticks().Length];

            for (int i = 0; i < uaf.ugk().Ticks().Length; i++)
            {
                var point = uaf.ugk().Ticks()[i];
                var p = __n3d914f9348c9cc0ff8a79716(point.wai(), value.wai());
                points[i] = p;
            }

            __n4e07408562bedb8b60ce05c1(points, gridLines, major);
        }
    }

    #endregion

    #region Overrides of ChartRendererBase

    /// <summary>
    /// Computes the margins of the plane so that the labels fit around it.
    /// </summary>
    protected override void ComputeLayout()
    {
        float angle;
        double angleInRadians;
        DataPoint point;
        AxisLabel lbl;
        float newWidth;

        var baseOffset = uaf.ugw() + uaf.ugy();

        // the polar chart is always centered
        uad = baseOffset;
        var points = uaf.ugk().Ticks();
        for (int i = 0; i < points.Length; i++)
        {
            point = points[i];
            // start straight up, rotate clockwise in degrees
            angle = (point.wai() - uaf.ugk().Min()) * AngleStep();

            angleInRadians = ByteConverter.aixw(angle);
            lbl = point.wai(uai.agsx(), uaf.ugi(), uaf.ugd(), uai);
            newWidth = lbl.amoh().Width + uaf.ugy();
            if (angle == 0 || angle == 180)
            {
                uab = System.Math.Max(uab, newWidth / 2 - Radius());
                uac = System.Math.Max(uac, newWidth / 2 - Radius());
            }

            var angleSinAbs = (float)System.Math.Abs(System.Math.Sin(angleInRadians));
            var overlap = newWidth - (Radius() - angleSinAbs * Radius());
            if (angle > 0 && angle < 180)
            {
                uac = System.Math.Max(uac, overlap);
            }
            else if (angle > 180 && angle < 360)
            {
                uab = System.Math.Max(uab, overlap);
            }

            float newY = baseOffset - (Radius() + ((float)System.Math.Cos(angleInRadians)) * Radius());
            uae = System.Math.Max(uae, newY);
        }

        FitToBounds();

    }

    private void FitToBounds()
    {
        if (Radius() < 0)
        {
            this.uab = 0;
            this.uac = 0;
            this.uad = 0;
            this.uae = 0;
        }

        var availableWidth = (this.uaj.Width - Radius() * 2) / 2;
        var availableHeight = (this.uaj.Height - Radius() * 2) / 2;

        if (uab < availableWidth && uac < availableWidth)
        {
            uab = availableWidth;
            uac = availableWidth;
        }

        if (uad < availableHeight && uae < availableHeight)
        {
            uad = availableHeight;
            uae = availableHeight;
        }
    }
    #endregion

    #region properties

    /// <summary>
    /// Gets the type of this chart plane.
    /// </summary>
    /// <value>The type of the chart.</value>
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
        }
    }

    /// <summary>
    /// Gets the size of the polar radius.
    /// </summary>
    /// <value>The size of the polar radius.</value>
    internal float Radius()
    {
        if (uao() > uap())
        {
            return uap() / 2;
        }
        else
        {
            return uao() / 2;
        }
    }

    /// <summary>
    /// Gets the tick step in polar direction (in pixel).
    /// </summary>
    /// <value>
    /// The tick step (in pixel).
    /// </value>
    private float TickStep()
    {
        return Radius() / (uag.ugk().Ticks().Length - 1);
    }

    /// <summary>
    /// Gets the interval between labelled ticks in polar direction.
    /// </summary>
    /// <returns></returns>
    private int LabelInterval()
    {
        return ChartMath.aifl(TickStep(), uag.ugi(), uai);
    }

    /// <summary>
    /// Gets the step per unit in radial direction (in pixel).
    /// </summary>
    /// <value>
    /// The step (in pixel).
    /// </value>
    private float RadialStep()
    {
        return Radius() / uag.ugk().Span();
    }

    /// <summary>
    /// Gets the polar angle per unit.
    /// </summary>
    /// <returns></returns>
    private float AngleStep()
    {
        return 360f / uaf.ugk().Span();
    }
    #endregion
}
