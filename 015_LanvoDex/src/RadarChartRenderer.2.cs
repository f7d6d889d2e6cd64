/*
 * Lays out a radar chart: each category value becomes an angle around a centre and each axis value
 * becomes a distance from that centre. MapPoint and MapPolarPoint turn data coordinates into plot
 * points. The spokes, polygon gridlines, value labels and category labels are all placed through
 * MapPolarPoint. MeasureLabels widens the margins so category labels around the rim fit, then
 * BalanceMargins centres the plot. Center reads those margins, so points mapped before the margins
 * are measured use the old margins.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// 雷达图表绘制器
/// </summary>
internal class RadarChartRenderer : ChartPlaneRenderer
{
    /// <summary>
    /// 构造函数
    /// </summary>
    internal RadarChartRenderer(ChartAxis primaryAxis, ChartAxis secondaryAxis, ChartArea area, RectangleF bounds, bool isFilled)
        : base(primaryAxis, secondaryAxis, area, bounds)
    {
        Initialize(isFilled);
    }

    #region 继承属性

    /// <summary>
    /// 获取图表区域类型
    /// </summary>
    public override DmlChartPlaneType GetPlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    #endregion

    #region 自身属性

    /// <summary>
    /// 图表区域半径
    /// </summary>
    internal Single GetRadius
    {
        // Half of the smaller side, so the full circle fits inside the plot area; for example,
        // Width 200 and Height 150 give a radius of 75.
        get { return this.Width > this.Height ? this.Height / 2F : this.Width / 2F; }
    }

    /// <summary>
    /// 主刻度线长度
    /// </summary>
    private Single MajorGridSpacing
    {
        // The ring spacing is the radius divided by the gaps between value labels: six labels with
        // a radius of 75 give 15.
        get { return this.GetRadius / (valueAxis.Labels.Length - 1); }
    }

    /// <summary>
    /// 主刻度线间隔
    /// </summary>
    private Int32 LabelInterval
    {
        get { return ChartMath.GetLabelInterval(this.MajorGridSpacing, valueAxis.TextProperties, context); }
    }

    /// <summary>
    /// 单位数值对应的长度
    /// </summary>
    private Single ValueUnitLength
    {
        // Converts value-axis units to pixels: a radius of 75 over a span of 5 gives 15 per unit.
        get { return this.GetRadius / valueAxis.Span; }
    }

    /// <summary>
    /// 每个分类对应的角度
    /// </summary>
    private Single AngleStep
    {
        // With a category span of 6, each category is 60 degrees apart.
        get { return 360F / categoryAxis.Span; }
    }

    #endregion

    #region 绘制方法

    /// <summary>
    /// 获取坐标轴上指定点对应的位置
    /// </summary>
    /// <param name="x">坐标轴上一点的 X 值</param>
    /// <param name="y">坐标轴上一点的 Y 值</param>
    /// <returns>指定点的位置</returns>
    public override PointF MapPoint(float x, float y)
    {
        Single category, value;
        // isCategoryFirst says whether the category is on x or on y, so horizontal and vertical
        // layouts map the same way.
        if (isCategoryFirst)
        {
            category = x;
            value = y;
        }
        else
        {
            category = y;
            value = x;
        }

        return MapPolarPoint(category, value);
    }

    /// <summary>
    /// 获取分类值和数值对应的极坐标位置
    /// </summary>
    /// <param name="category">分类值</param>
    /// <param name="value">数值</param>
    /// <returns>指定点的位置</returns>
    private PointF MapPolarPoint(float category, float value)
    {
        // Both values are shifted to start from their axis minimum, so the minimum category points
        // straight up and the minimum value sits at the centre.
        category -= categoryAxis.Minimum;
        value -= valueAxis.Minimum;

        // A zero radius would give an empty rectangle, so the centre is returned directly.
        if (AngleMath.IsZero(value))
        {
            return Center();
        }

        // Example: category 2 above the minimum with a 60-degree step gives 120 degrees; value 3
        // above the minimum at 15 px per unit gives radius 45.
        Single angle = category * AngleStep;
        Single radius = value * ValueUnitLength;
        PointF center = Center();

        RectangleF rect = new RectangleF(
            center.X - radius,
            center.Y - radius,
            radius * 2F,
            radius * 2F);

        // The arc starts at -90 degrees and sweeps by the category angle; its end point is the
        // mapped location on the circle of that radius.
        ArcSegment arc = new ArcSegment(rect, -90, angle);

        return arc.GetEndPoint();
    }

    /// <summary>
    /// 获取图表区域圆心位置
    /// </summary>
    /// <returns>图表区域圆心位置</returns>
    public override PointF Center()
    {
        return new PointF(this.leftMargin + this.Width / 2F,
            this.topMargin + this.Height / 2F);
    }

    /// <summary>
    /// 绘制分类轴辐射线和分类标签
    /// </summary>
    protected override void DrawCategories()
    {
        PointF center = Center();
        AxisLabel label;
        PointF end;
        AxisLabel[] labels = categoryAxis.Labels;

        for (Int32 i = 0; i < labels.Length; i++)
        {
            label = labels[i];

            // Each spoke runs from the centre to the outer rim, at the value axis maximum, at that
            // category's angle.
            end = MapPolarPoint(label.Value, valueAxis.Maximum);
            DrawLine(center, end, valueAxis.ShapeProperties);
            DrawAxisLabel(label, false);
        }
    }

    /// <summary>
    /// 绘制数值轴刻度标签
    /// </summary>
    protected override void DrawSeries()
    {
        for (Int32 i = 0; i < valueAxis.Labels.Length; i++)
        {
            // Only every LabelInterval-th value label is drawn; an interval of 2 draws labels 0,
            // 2, 4 and so on.
            if (i % LabelInterval == 0)
            {
                DrawAxisLabel(valueAxis.Labels[i], true);
            }
        }
    }

    /// <summary>
    /// 绘制坐标轴标签
    /// </summary>
    /// <param name="label">坐标轴标签</param>
    /// <param name="isValueLabel">是否是数值轴标签</param>
    protected override void DrawElement(AxisLabel label, Boolean isValueLabel)
    {
        ChartAxis axis = isValueLabel ? valueAxis : categoryAxis;
        // Value labels sit along the spoke of the maximum category, while category labels sit on
        // the outer rim at their own angle.
        Single category = isValueLabel ? categoryAxis.Maximum : label.Value;
        Single value = isValueLabel ? label.Value : valueAxis.Maximum;

        PointF point = MapPolarPoint(category, value);
        PointF position = point;

        LabelBlock block = label.CreateLabel(context.GetGraphics(), axis.TextProperties, axis.ShapeProperties, context);

        if (isValueLabel)
        {
            // Value labels are placed to the left of their tick, with a gap of labelMargin, and
            // centred vertically on it.
            position = new PointF(
                point.X - (block.Bounds.Width + labelMargin),
                point.Y - block.Bounds.Height / 2F);
        }
        else
        {
            Single angle = (label.Value - categoryAxis.Minimum) * AngleStep;

            // Category label placement depends on where the label sits on the circle. At 0 degrees
            // (top) it is centred above the point. Between 0 and 180 it goes to the right, at 180
            // (bottom) it is centred below, and between 180 and 360 it goes to the left. Any other
            // angle leaves the label's corner at the point.
            if (angle == 0F)
            {
                position = new PointF(
                    point.X - block.Bounds.Width / 2F,
                    point.Y - (block.Bounds.Height + labelSpacing));
            }
            else if (angle > 0F && angle < 180F)
            {
                position = new PointF(
                    point.X + labelSpacing,
                    point.Y - block.Bounds.Height / 2F);
            }
            else if (angle == 180F)
            {
                position = new PointF(
                    point.X - block.Bounds.Width / 2F,
                    point.Y + labelSpacing);
            }
            else if (angle > 180F && angle < 360F)
            {
                position = new PointF(
                    point.X - block.Bounds.Width - labelSpacing,
                    point.Y - block.Bounds.Height / 2F);
            }
        }

        // 绘制标签
        block.Element.Transform.Translate(position.X, position.Y);
        context.Elements.Add((RenderElement)block.Element);
    }

    /// <summary>
    /// 绘制前的准备
    /// </summary>
    protected override void Prepare()
    {
    }

    #region 绘制网格线

    /// <summary>
    /// 绘制所有网格线
    /// </summary>
    protected override void DrawAxes()
    {
        // 绘制次网格线
        if (valueAxis.MinorGridlines != null)
        {
            // Minor gridlines are handled before major ones, and each set only when its line
            // format is present.
            DrawGridlines(false);
        }

        // 绘制主网格线
        if (valueAxis.MajorGridlines != null)
        {
            DrawGridlines(true);
        }
    }

    /// <summary>
    /// 绘制网格线
    /// </summary>
    /// <param name="major">是否是主网格线</param>
    private void DrawGridlines(Boolean major)
    {
        AxisLabel[] labels;
        LineFormat format;
        if (major)
        {
            labels = valueAxis.Labels;
            format = valueAxis.MajorGridlines;
        }
        else
        {
            labels = valueAxis.MinorLabels;
            format = valueAxis.MinorGridlines;
        }

        AxisLabel label;
        AxisLabel category;

        // 遍历刻度
        for (Int32 i = 0; i < labels.Length; i++)
        {
            label = labels[i];
            // Each value tick becomes one closed polygon through every category at that value,
            // which forms the web rings; ticks at the value minimum collapse to the centre.
            PointF[] points = new PointF[categoryAxis.Labels.Length];

            // 遍历分类
            for (Int32 x = 0; x < categoryAxis.Labels.Length; x++)
            {
                category = categoryAxis.Labels[x];
                points[x] = MapPolarPoint(category.Value, label.Value);
            }

            // 绘制一条网格线
            DrawPolygon(points, format, major);
        }
    }

    #endregion

    #region 计算边距

    /// <summary>
    /// 根据分类标签的大小计算边距
    /// </summary>
    protected override void MeasureLabels()
    {
        // The top margin is reset from topOffset each time, while the left, right and bottom
        // margins only grow through Math.Max from their current values.
        Single top = topOffset + labelSpacing;
        topMargin = top;

        AxisLabel[] labels = categoryAxis.Labels;

        for (Int32 i = 0; i < labels.Length; i++)
        {
            AxisLabel label = labels[i];
            Single angle = (label.Value - categoryAxis.Minimum) * AngleStep;
            Double radians = AngleMath.ToRadians(angle);
            LabelBlock block = label.CreateLabel(context.GetGraphics(), categoryAxis.TextProperties, categoryAxis.ShapeProperties, context);
            RectangleF bounds = block.Bounds;
            Single width = bounds.Width + labelSpacing;

            if (angle == 0F || angle == 180F)
            {
                // Labels at the top or bottom are centred on the spoke, so only the half of their
                // width that goes past the radius adds to the side margins.
                leftMargin = Math.Max(leftMargin, width / 2F - GetRadius);
                rightMargin = Math.Max(rightMargin, width / 2F - GetRadius);
            }

            // The rim point lies R − |sin|·R inside the circle's side edge, and any label width
            // beyond that spills over. Example: R = 75 at 90 degrees leaves no room, so the
            // overflow is the full label width.
            Single overflow = width - (GetRadius - (Single)Math.Abs(Math.Sin(radians)) * GetRadius);

            if (angle > 0F && angle < 180F)
            {
                rightMargin = Math.Max(rightMargin, overflow);
            }
            else if (angle > 180F && angle < 360F)
            {
                leftMargin = Math.Max(leftMargin, overflow);
            }

            // At 180 degrees the cosine is −1 and this gives top; at 0 degrees it gives top − 2R,
            // which is negative and leaves the bottom margin unchanged.
            Single bottom = top - (GetRadius + (Single)Math.Cos(radians) * GetRadius);
            bottomMargin = Math.Max(bottomMargin, bottom);
        }

        BalanceMargins();
    }

    /// <summary>
    /// 使图表区域在绘制范围内居中
    /// </summary>
    private void BalanceMargins()
    {
        // This is the equal share of the space left around the circle on each side: a plot width
        // of 300 with a radius of 75 gives 75.
        Single horizontal = (plotBounds.Width - GetRadius * 2F) / 2F;
        Single vertical = (plotBounds.Height - GetRadius * 2F) / 2F;

        // Both margins are replaced only when both fit inside the equal share, which centres the
        // circle without cutting into space a label needs.
        if (leftMargin < horizontal && rightMargin < horizontal)
        {
            leftMargin = horizontal;
            rightMargin = horizontal;
        }

        if (topMargin < vertical && bottomMargin < vertical)
        {
            topMargin = vertical;
            bottomMargin = vertical;
        }
    }

    #endregion

    #endregion
}
