/*
 * Places category and value pairs on a circle: the category offset sets the angle and the value
 * offset sets the distance from the plot centre. Margins are sized from the category labels that
 * ring the circle, and then the circle is centred in the space left over. Spokes, category labels,
 * value labels and polygon gridlines are each drawn into a group opened on the render context. The
 * label drawing adds to whichever group is current.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlaneRenderer : ChartPlane
{
    internal PolarPlaneRenderer(ChartAxisSet axes, RenderContext context, RectangleF plotAreaBounds, bool swapAxes)
        : base(axes.GetPrimaryAxis(), axes.GetSecondaryAxis(), context, plotAreaBounds, swapAxes)
    {
        Initialize();
    }

    public override PointF GetY(float first, float second)
    {
        // swapAxes picks which argument is the category (angle) and which is the value (radius).
        var x = this.swapAxes ? first : second;
        var y = this.swapAxes ? second : first;
        return GetPolarPoint(x, y);
    }

    /// <summary>
    /// With a category span of 4 each unit is 90 degrees, so an x offset of 1 gives 90. With a
    /// value span of 10 and radius 100, a y offset of 5 gives a distance of 50.
    /// </summary>
    private PointF GetPolarPoint(float x, float y)
    {
        x -= this.categoryAxis.ShapeProperties().Minimum();
        y -= this.valueAxis.ShapeProperties().Minimum();

        // A zero value offset would give a zero-size arc rectangle, so the centre is returned
        // directly.
        if (MathHelper2.IsZero(y))
        {
            return GetPlotCenter();
        }
        float angle = x * GetAnglePerUnit();
        float distance = y * GetPixelsPerUnit();
        PointF center = GetPlotCenter();
        // A square bounds a circle of the computed distance around the centre. The arc starts at
        // -90 and sweeps by the angle, and its end point is the result.
        RectangleF rect = new RectangleF(center.X - distance, center.Y - distance, distance * 2, distance * 2);
        ArcSegment polar = new ArcSegment(rect, -90, angle);
        return polar.GetEndPoint();
    }

    public override PointF GetCenter()
    {
        return new PointF(this.leftMargin + PlotWidth() / 2, this.topMargin + PlotHeight() / 2);
    }

    protected override PageObject BuildSeriesShape()
    {
        var centerPoint = GetPlotCenter();
        var group = new PageObject();
        // DrawDataLabel adds to the context's current group, so spokes and labels must be drawn
        // between BeginGroup and EndGroup.
        this.context.BeginGroup(group);
        var entries = this.categoryAxis.ShapeProperties().Entries();
        for (int i = 0; i < entries.Length; i++)
        {
            var entry = entries[i];
            // Each spoke runs from the centre out to the value-axis maximum at its category's
            // angle.
            var point = GetPolarPoint(entry.Value(), this.valueAxis.ShapeProperties().Maximum());
            DrawLine(centerPoint, point, this.valueAxis.AxisLine());
            DrawDataLabel(entry, false);
        }
        this.context.EndGroup();
        return group;
    }

    protected override PageObject BuildLabelsShape()
    {
        var group = new PageObject();
        this.context.BeginGroup(group);
        for (int i = 0; i < this.valueAxis.ShapeProperties().Entries().Length; i++)
        {
            // Entry 0 gets a label, and so does every step-th entry after it.
            if (i % GetLabelStep() != 0)
            {
                continue;
            }
            DrawDataLabel(this.valueAxis.ShapeProperties().Entries()[i], true);
        }
        this.context.EndGroup();
        return group;
    }

    protected override void DrawDataLabel(DataPoint dataPoint, bool isValueLabel)
    {
        var axis = isValueLabel ? this.valueAxis : this.categoryAxis;
        // A value label sits at the category-axis maximum angle and at its own radius. A category
        // label sits on the outer ring at its own angle.
        float x = isValueLabel ? this.categoryAxis.ShapeProperties().Maximum() : dataPoint.Value();
        float y = isValueLabel ? dataPoint.Value() : this.valueAxis.ShapeProperties().Maximum();
        var point = GetPolarPoint(x, y);
        var location = point;
        var label = dataPoint.RenderLabel(this.context.Graphics(), axis.Measure(), axis.AxisLine(), this.context);
        if (isValueLabel)
        {
            // The right edge of a value label sits OffsetLength left of the point, and the label
            // is centred vertically on it.
            location = new PointF(point.X - (label.Bounds().Width + this.valueAxis.OffsetLength()), point.Y - label.Bounds().Height / 2);
        }
        else
        {
            var angle = (dataPoint.Value() - this.categoryAxis.ShapeProperties().Minimum()) * GetAnglePerUnit();
            // At angle 0 the label is centred above the point, between 0 and 180 it goes right, at
            // 180 it is centred below, and between 180 and 360 it goes left. Any other angle, such
            // as 360, leaves its top-left corner at the point.
            if (angle == 0)
            {
                location = new PointF(point.X - label.Bounds().Width / 2, point.Y - (label.Bounds().Height + this.categoryAxis.OffsetLength()));
            }
            else if (angle > 0 && angle < 180)
            {
                location = new PointF(point.X + this.categoryAxis.OffsetLength(), point.Y - label.Bounds().Height / 2);
            }
            else if (angle == 180)
            {
                location = new PointF(point.X - label.Bounds().Width / 2, point.Y + this.categoryAxis.OffsetLength());
            }
            else if (angle > 180 && angle < 360)
            {
                location = new PointF(point.X - label.Bounds().Width - this.categoryAxis.OffsetLength(), point.Y - label.Bounds().Height / 2);
            }
        }
        label.Layer().Transform().Translate(location.X, location.Y);
        this.context.CurrentGroup().Add(label.Layer());
    }

    protected override void ApplyLayout()
    {
    }

    protected override void DrawDataSeries()
    {
        // Minor gridlines are drawn first, so the major ones are drawn after them.
        if (this.valueAxis.MinorGridlines() != null)
        {
            DrawGridlines(false);
        }
        if (this.valueAxis.MajorGridlines() != null)
        {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool isMajor)
    {
        // Major rings use the value entries and minor rings use the tick marks. Each ring is a
        // polygon with one vertex per category entry.
        var levels = isMajor ? this.valueAxis.ShapeProperties().Entries() : this.valueAxis.ShapeProperties().TickMarks();
        var line = isMajor ? this.valueAxis.MajorGridlines() : this.valueAxis.MinorGridlines();
        foreach (var level in levels)
        {
            var points = new PointF[this.categoryAxis.ShapeProperties().Entries().Length];
            for (int i = 0; i < points.Length; i++)
            {
                var entry = this.categoryAxis.ShapeProperties().Entries()[i];
                points[i] = ToPlanePoint(entry.Value(), level.Value());
            }
            DrawPolygon(points, line, isMajor);
        }
    }

    protected override void ComputeMargins()
    {
        // topMargin is overwritten here, while the other margins only grow from their current
        // values.
        float top = this.categoryAxis.AxisLength() + this.categoryAxis.OffsetLength();
        this.topMargin = top;
        var entries = this.categoryAxis.ShapeProperties().Entries();
        for (int i = 0; i < entries.Length; i++)
        {
            var entry = entries[i];
            float angle = (entry.Value() - this.categoryAxis.ShapeProperties().Minimum()) * GetAnglePerUnit();
            double radians = MathHelper2.ToRadians(angle);
            var label = entry.RenderLabel(this.context.Graphics(), this.categoryAxis.Measure(), this.categoryAxis.AxisLine(), this.context);
            float labelWidth = label.Bounds().Width + this.categoryAxis.OffsetLength();
            if (angle == 0 || angle == 180)
            {
                this.leftMargin = Math.Max(this.leftMargin, labelWidth / 2 - GetRadius());
                this.rightMargin = Math.Max(this.rightMargin, labelWidth / 2 - GetRadius());
            }
            // How far the label reaches past the plot edge. At 90 degrees sin is 1, so the whole
            // width overflows. At 30 degrees with radius 100 and width 60, the overflow is 60 - 50
            // = 10.
            float overflow = labelWidth - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());
            if (angle > 0 && angle < 180)
            {
                this.rightMargin = Math.Max(this.rightMargin, overflow);
            }
            else if (angle > 180 && angle < 360)
            {
                this.leftMargin = Math.Max(this.leftMargin, overflow);
            }
            // At 180 degrees cos is -1, so bottom equals top. At 0 degrees it is top minus the
            // diameter.
            float bottom = top - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            this.bottomMargin = Math.Max(this.bottomMargin, bottom);
        }
        CenterPlot();
    }

    private void CenterPlot()
    {
        // A negative radius means the plot has no room, so all margins reset to zero.
        if (GetRadius() < 0)
        {
            this.leftMargin = 0;
            this.rightMargin = 0;
            this.topMargin = 0;
            this.bottomMargin = 0;
        }
        float horizontal = (this.bounds.Width - GetRadius() * 2) / 2;
        float vertical = (this.bounds.Height - GetRadius() * 2) / 2;
        // Centres the circle only when both margins fit within the slack. Width 300 and radius 100
        // give a slack of 50, so margins of 20 and 30 both become 50.
        if (this.leftMargin < horizontal && this.rightMargin < horizontal)
        {
            this.leftMargin = horizontal;
            this.rightMargin = horizontal;
        }
        if (this.topMargin < vertical && this.bottomMargin < vertical)
        {
            this.topMargin = vertical;
            this.bottomMargin = vertical;
        }
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    internal float GetRadius()
    {
        // Half the smaller plot dimension, so the circle fits both ways.
        return PlotWidth() > PlotHeight() ? PlotHeight() / 2 : PlotWidth() / 2;
    }

    private float GetRadiusStep()
    {
        // The radius divided by the number of gaps between value entries.
        return GetRadius() / (this.valueAxis.ShapeProperties().Entries().Length - 1);
    }

    private int GetLabelStep()
    {
        return FormatHelper.CountSteps(GetRadiusStep(), this.valueAxis.Measure(), this.context);
    }

    private float GetPixelsPerUnit()
    {
        // Radius 100 over a value span of 10 gives 10 pixels per unit.
        return GetRadius() / this.valueAxis.ShapeProperties().Span();
    }

    private float GetAnglePerUnit()
    {
        return 360f / this.categoryAxis.ShapeProperties().Span();
    }
}
