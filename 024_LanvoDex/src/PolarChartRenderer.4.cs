/*
 * Lays out and draws a polar chart. An X-axis value becomes an angle around the plot centre and a
 * Y-axis value becomes a distance from it, both measured from each axis minimum. MeasureLayout
 * sets the four margins from the space each angled X label needs, and FitMargins then widens the
 * margins to centre the circle. Spokes and rim labels come from the X major values, and gridline
 * polygons and radial labels come from the Y values.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System.Drawing;

internal class PolarChartRenderer : ChartPlotBase
{
    internal PolarChartRenderer(ChartFrame frame, ChartDataSource dataSource, RectangleF bounds, bool flag) : 
        base(frame.GetChart(), frame.GetPlotArea(), dataSource, bounds, flag)
    {
        InitializePlot();
    }

    public override PointF TransformDataPoint(float first, float second)
    {
        float value;
        float y;
        // IsPrimaryOrder decides which coordinate is the angle; when it is false the pair is
        // swapped.
        if (IsPrimaryOrder)
        {
            value = first;
            y = second;
        }
        else
        {
            value = second;
            y = first;
        }
        return ComputePolarPoint(value, y);
    }

    private PointF ComputePolarPoint(float angleValue, float radiusValue)
    {
        // Subtracting the minimums puts each axis minimum at angle 0 and at the centre.
        angleValue -= XAxis.GetScale().GetMinimum();
        radiusValue -= YAxis.GetScale().GetMinimum();
        // A zero radius returns the centre directly instead of building a zero-size arc.
        if (GeometryUtil2.IsZero((double)radiusValue))
            return GetCenterPoint();
        // For example, an X range of 8 gives 45 degrees per unit, so the value 2 sweeps 90
        // degrees; a 100-pixel radius over a Y range of 50 gives 2 pixels per unit.
        float ud = angleValue * GetAngleScale();
        float num = radiusValue * GetRadiusScale();
        PointF center = GetCenterPoint();
        RectangleF rct = new RectangleF(center.X - num, center.Y - num, num * 2f, num * 2f);
        // The sweep starts at -90 degrees; the label placement in DrawSeries treats angle 0 as the
        // top and angles as growing clockwise.
        var arc = new EllipseArc(rct, -90.0, ud);
        return arc.GetEndPoint();
    }

    public override PointF GetCenterPoint()
    {
        return new PointF(LeftMargin + GetPlotWidth() / 2f, TopMargin + GetPlotHeight() / 2f);
    }

    protected override AxisTicks BuildSeriesElements()
    {
        PointF center = GetCenterPoint();
        AxisTicks lp1 = new AxisTicks();
        Context.PushGroup(lp1);
        // Each X major value gets a spoke from the centre out to the Y maximum, plus its rim
        // label.
        DataSeries[] values = XAxis.GetScale().GetMajorValues();
        foreach (DataSeries rgm1 in values)
        {
            PointF p1 = ComputePolarPoint(rgm1.GetValue(), YAxis.GetScale().GetMaximum());
            DrawLine(center, p1, YAxis.GetFormat());
            DrawSeriesLabel(rgm1, false);
        }
        Context.PopGroup();
        return lp1;
    }

    protected override AxisTicks BuildCategoryElements()
    {
        var lp1 = new AxisTicks();
        Context.PushGroup(lp1);
        int index = 0;
        while (true)
        {
            // Labels are drawn only for indexes that are multiples of GetLabelStep, starting with
            // index 0.
            if (index >= YAxis.GetScale().GetMajorValues().Length)
                break;
            if (index % GetLabelStep() == 0)
                DrawSeriesLabel(YAxis.GetScale().GetMajorValues()[index], true);
            index++;
        }
        Context.PopGroup();
        return lp1;
    }

    /// <summary>
    /// Value-axis labels go on the spoke at the X maximum, at the series radius, to the left of the
    /// point and centred vertically; category labels sit on the rim, offset outward according to
    /// their angle.
    /// </summary>
    protected override void DrawSeries(DataSeries series, bool isValueAxis)
    {
        AxisModel lp1;
        if (isValueAxis)
        {
            lp1 = YAxis;
        }
        else
            lp1 = XAxis;
        float rotation;
        float radius;
        if (isValueAxis)
        {
            // The X maximum maps to exactly 360 degrees, the full turn, so these labels share the
            // spoke of angle 0.
            rotation = XAxis.GetScale().GetMaximum();
            radius = series.GetValue();
        }
        else
        {
            rotation = series.GetValue();
            radius = YAxis.GetScale().GetMaximum();
        }
        PointF p = ComputePolarPoint(rotation, radius);
        PointF location;
        location = p;
        var lp3 = series.CreateLabel(Context.GetGraphics(), lp1.GetNumberFormat(), lp1.GetFormat(), Context);
        if (isValueAxis)
            location = new PointF(p.X - (lp3.GetBounds().Width + YAxis.GetLabelOffset()), p.Y - lp3.GetBounds().Height / 2f);
        else
        {
            float angle = (series.GetValue() - XAxis.GetScale().GetMinimum()) * GetAngleScale();
            // These comparisons are exact. An angle of 360 or more matches no branch, so the label
            // stays at the point itself.
            if (angle == 0f)
                location = new PointF(p.X - lp3.GetBounds().Width / 2f, p.Y - (lp3.GetBounds().Height + XAxis.GetLabelOffset()));
            else if (angle > 0f && angle < 180f)
                location = new PointF(p.X + XAxis.GetLabelOffset(), p.Y - lp3.GetBounds().Height / 2f);
            else if (angle == 180f)
                location = new PointF(p.X - lp3.GetBounds().Width / 2f, p.Y + XAxis.GetLabelOffset());
            else if (angle > 180f && angle < 360f)
                location = new PointF(p.X - lp3.GetBounds().Width - XAxis.GetLabelOffset(), p.Y - lp3.GetBounds().Height / 2f);
        }
        lp3.GetElement().GetTransform().Translate(location.X, location.Y);
        Context.GetCurrentGroup().Add((DrawingElement)lp3.GetElement());
    }

    protected override void InitializeLayout()
    {
    }

    protected override void DrawLabels()
    {
        // Minor gridlines are drawn first, so the major ones are added after them.
        if (YAxis.GetMinorGridlines() != null)
        {
            DrawGridlines(false);
        }
        if (YAxis.GetMajorGridlines() != null)
        {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool major)
    {
        DataSeries[] values;
        if (!major)
        {
            values = YAxis.GetScale().GetMinorValues();
        }
        else
        {
            values = YAxis.GetScale().GetMajorValues();
        }
        var gridlines = major ? YAxis.GetMajorGridlines() : YAxis.GetMinorGridlines();
        foreach (DataSeries rgm1 in values)
        {
            // A gridline is a polygon through the point at each X major angle at this Y value, not
            // a circle.
            var rgm2 = new PointF[XAxis.GetScale().GetMajorValues().Length];
            for (int index = 0; index < XAxis.GetScale().GetMajorValues().Length; ++index)
                rgm2[index] = ComputePolarPoint(XAxis.GetScale().GetMajorValues()[index].GetValue(), rgm1.GetValue());
            DrawGridPolygon(rgm2, gridlines, major);
        }
    }

    protected override void MeasureLayout()
    {
        // TopMargin is reset to the room a label needs; the other margins only grow from their
        // current values through Math.Max.
        float num1 = XAxis.GetLabelHeight() + XAxis.GetLabelOffset();
        TopMargin = num1;
        DataSeries[] values = XAxis.GetScale().GetMajorValues();
        foreach (DataSeries rgm in values)
        {
            float angle = (rgm.GetValue() - XAxis.GetScale().GetMinimum()) * GetAngleScale();
            double radians = GeometryUtil2.ToRadians(angle);
            TextLabel label = rgm.CreateLabel(Context.GetGraphics(), XAxis.GetNumberFormat(), XAxis.GetFormat(), Context);
            float width = label.GetBounds().Width + XAxis.GetLabelOffset();
            // Labels at 0 or 180 degrees are centred on their point, so half their width can reach
            // past the sides of the circle.
            if (angle == 0f || angle == 180f)
            {
                LeftMargin = Math.Max(LeftMargin, width / 2f - GetRadius());
                RightMargin = Math.Max(RightMargin, width / 2f - GetRadius());
            }
            // For example, with width 60 and radius 100, a label at 90 degrees gives 60 - (100 -
            // 100) = 60, so RightMargin becomes at least 60.
            float overflow = width - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());
            if (angle > 0f && angle < 180f)
                RightMargin = Math.Max(RightMargin, overflow);
            else if (angle > 180f && angle < 360f)
                LeftMargin = Math.Max(LeftMargin, overflow);
            // At 180 degrees the cosine is -1, so bottom equals num1 and the bottom margin matches
            // the top; at 0 degrees it is num1 - 2R, usually negative, and has no effect.
            float bottom = num1 - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            BottomMargin = Math.Max(BottomMargin, bottom);
        }
        FitMargins();
    }

    /// <summary>
    /// If the radius is negative, all margins are zeroed first. Then, when both margins on an axis
    /// are smaller than half the space left around the circle, both are set to that half. For
    /// example, a width of 400 and a radius of 150 leave 50, so margins of 20 and 30 both become
    /// 50.
    /// </summary>
    private void FitMargins()
    {
        if (GetRadius() < 0f)
        {
            LeftMargin = 0f;
            RightMargin = 0f;
            TopMargin = 0f;
            BottomMargin = 0f;
        }
        float horizontal = (PlotBounds.Width - GetRadius() * 2f) / 2f;
        float vertical = (PlotBounds.Height - GetRadius() * 2f) / 2f;
        if (LeftMargin < horizontal && RightMargin < horizontal)
        {
            LeftMargin = horizontal;
            RightMargin = horizontal;
        }
        if (TopMargin < vertical && BottomMargin < vertical)
        {
            TopMargin = vertical;
            BottomMargin = vertical;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetRadius()
    {
        // Half the smaller plot dimension keeps the circle inside both, so 300 by 200 gives 100.
        if (GetPlotWidth() > GetPlotHeight())
            return GetPlotHeight() / 2f;
        else
            return GetPlotWidth() / 2f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    float GetTickSpacing()
    {
        // This is the pixel gap between consecutive Y major values along a spoke; a radius of 100
        // with five values gives 25.
        return GetRadius() / (YAxis.GetScale().GetMajorValues().Length - 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    int GetLabelStep()
    {
        return ChartMath.GetLabelInterval(GetTickSpacing(), YAxis.GetNumberFormat(), Context);
    }

    [System.Runtime.CompilerServices.SpecialName]
    float GetRadiusScale()
    {
        // Pixels per Y unit.
        return GetRadius() / (float)YAxis.GetScale().GetRange();
    }

    [System.Runtime.CompilerServices.SpecialName]
    float GetAngleScale()
    {
        // Degrees per X unit, so the whole X range spans one full turn.
        return 360f / (float)XAxis.GetScale().GetRange();
    }
}
