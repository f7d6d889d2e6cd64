/// <summary>
/// Lays out and draws a rectangular two-axis chart plane. It maps data values to plot pixels, sizes
/// the margins around the plot from measured tick labels, and draws gridlines, axis lines, tick
/// marks and tick labels. Every drawing method passes values through ToPlotPoint, which reads the
/// afzi and afzl margins, so the margins set by LayoutElements feed directly into every drawn
/// position. Label sizes for each axis are measured once and cached. Margins are set in three
/// passes: label widths, then label heights, then rescaling for axes that cross inside the range,
/// clamped to the afyy and afyz floors.
/// </summary>
internal class CartesianAxisRenderer : ChartRendererBase2
{
    /// <summary>
    /// Cached largest width and largest height over all afyt major labels; Empty means not yet
    /// measured (see GetXLabelSize).
    /// </summary>
    private System.Drawing.SizeF xLabelSize;
    /// <summary>
    /// Same cache for the afza major labels.
    /// </summary>
    private System.Drawing.SizeF yLabelSize;

    internal CartesianAxisRenderer(AxisModel xAxis, AxisModel yAxis, ChartContext context, System.Drawing.RectangleF bounds, bool isTransposed)
        : base(xAxis, yAxis, context, bounds)
    {
        xLabelSize = System.Drawing.SizeF.Empty;
        yLabelSize = System.Drawing.SizeF.Empty;
        afzp(isTransposed);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per data unit vertically: plot height afzn() over afza's span tse(), e.g. 200 over 50
    /// gives 4. A zero span gives infinity, since float division does not throw.
    /// </summary>
    private float GetYScale()
    {
        return this.afzn() / this.afza.tse();
    }

    /// <summary>
    /// Horizontal counterpart using plot width afzm() and afyt's span.
    /// </summary>
    private float GetXScale()
    {
        return this.afzm() / this.afyt.tse();
    }

    /// <summary>
    /// Distance from the crossing value tsh() to the end the axis is measured from: tsf() when
    /// tsl() is set, otherwise tsg(). Abs keeps it non-negative, e.g. tsg 0 and tsh 20 give 20.
    /// </summary>
    private float GetYCrossingDistance()
    {
        float distance;
        if (this.afza.tsl())
        {
            distance = this.afza.tsf() - this.afza.tsh();
        }
        else
        {
            distance = this.afza.tsh() - this.afza.tsg();
        }
        return System.Math.Abs(distance);
    }

    /// <summary>
    /// Span left on the other side of the crossing, e.g. span 100 minus crossing distance 20 gives
    /// 80.
    /// </summary>
    private float GetYRemainingSpan()
    {
        return this.afza.tse() - this.GetYCrossingDistance();
    }

    /// <summary>
    /// Horizontal counterpart of GetYCrossingDistance, on afyt.
    /// </summary>
    private float GetXCrossingDistance()
    {
        float distance;
        if (this.afyt.tsl())
        {
            distance = this.afyt.tsf() - this.afyt.tsh();
        }
        else
        {
            distance = this.afyt.tsh() - this.afyt.tsg();
        }
        return System.Math.Abs(distance);
    }

    private float GetXRemainingSpan()
    {
        return this.afyt.tse() - this.GetXCrossingDistance();
    }

    /// <summary>
    /// Labels rotate when the widest label exceeds the room for one label, which is tick spacing
    /// times label interval; widest 60, spacing 25 and interval 2 give 60 &gt; 50, so they rotate.
    /// </summary>
    private bool ShouldRotateXLabels()
    {
        return this.GetMaxXLabelWidth() > this.GetXTickSpacing() * this.GetXLabelInterval();
    }

    private float GetMaxYLabelWidth()
    {
        return this.GetYLabelSize().Width;
    }

    private float GetMaxXLabelWidth()
    {
        return this.GetXLabelSize().Width;
    }

    /// <summary>
    /// Height of the label band: the tallest label when upright, or its 45 degree extent when
    /// rotated.
    /// </summary>
    private float GetXLabelAreaHeight()
    {
        if (!this.ShouldRotateXLabels()) return this.GetXLabelSize().Height;
        return GetRotatedExtent(this.GetXLabelSize());
    }

    /// <summary>
    /// Distance between adjacent major ticks: plot height over the gaps between afza.tsc() entries,
    /// e.g. 200 over 5 ticks (4 gaps) gives 50.
    /// </summary>
    private float GetYTickSpacing()
    {
        // With one major tick the divisor is kept at one.
        return this.afzn() / System.Math.Max(this.afza.tsc().Length - 1, 1);
    }

    /// <summary>
    /// How many ticks apart labels are drawn; the tick loops label index i only when i is a
    /// multiple of this.
    /// </summary>
    private int GetYLabelInterval()
    {
        return MathHelper.ahmk(this.GetYTickSpacing(), this.afza.trw(), this.afyv);
    }

    private float GetXTickSpacing()
    {
        // Same spacing rule as the Y axis.
        return this.afzm() / System.Math.Max(this.afyt.tsc().Length - 1, 1);
    }

    private int GetXLabelInterval()
    {
        return MathHelper.ahmk(this.GetXTickSpacing(), this.afyt.trw(), this.afyv);
    }

    /// <summary>
    /// When tsb() is set, values sit halfway between ticks, so positions shift right by half a
    /// spacing; otherwise there is no shift.
    /// </summary>
    private float GetXLabelShift()
    {
        if (!this.afyt.tsb()) return 0f;
        return this.GetXTickSpacing() / 2f;
    }

    private float GetYLabelShift()
    {
        if (!this.afza.tsb()) return 0f;
        return this.GetYTickSpacing() / 2f;
    }

    /// <summary>
    /// Measured lazily on first use. If every label measures zero the cache stays Empty and is
    /// re-measured on each call.
    /// </summary>
    private System.Drawing.SizeF GetXLabelSize()
    {
        if (this.xLabelSize.IsEmpty)
        {
            this.xLabelSize = this.MeasureLabels(this.afyt.tsc(), this.afyt);
        }
        return this.xLabelSize;
    }

    private System.Drawing.SizeF GetYLabelSize()
    {
        if (this.yLabelSize.IsEmpty)
        {
            this.yLabelSize = this.MeasureLabels(this.afza.tsc(), this.afza);
        }
        return this.yLabelSize;
    }

    /// <summary>
    /// Where the axes meet: both axes at their tsh() value.
    /// </summary>
    public override System.Drawing.PointF GetOriginPoint()
    {
        return this.ToPlotPoint(this.afyt.tsh(), this.afza.tsh());
    }

    /// <summary>
    /// afzb decides which argument feeds the horizontal axis: with afzb true, (3, 7) maps to x=3,
    /// y=7; otherwise to x=7, y=3. The result then moves right by the X shift and up by the Y
    /// shift, for between-tick placement.
    /// </summary>
    public override System.Drawing.PointF __n4e07408562bedb8b60ce05c1(float first, float second)
    {
        float xValue;
        if (this.afzb)
        {
            xValue = first;
        }
        else
        {
            xValue = second;
        }
        float yValue;
        if (this.afzb)
        {
            yValue = second;
        }
        else
        {
            yValue = first;
        }
        System.Drawing.PointF point = this.ToPlotPoint(xValue, yValue);
        return new System.Drawing.PointF(point.X + this.GetXLabelShift(), point.Y - this.GetYLabelShift());
    }

    /// <summary>
    /// Subtracts each axis's tsg(), scales, then orients. Horizontal runs left to right unless
    /// tsl() mirrors it from afzm(). Vertical is flipped so larger values go up, unless tsl() makes
    /// them go down. Example: tsg 0, scale 4, afzn 200 and afzl 10 put y value 5 at 200 - 20 + 10 =
    /// 190.
    /// </summary>
    private System.Drawing.PointF ToPlotPoint(float xValue, float yValue)
    {
        xValue -= this.afyt.tsg();
        yValue -= this.afza.tsg();
        float x;
        if (this.afyt.tsl())
        {
            x = this.afzm() - xValue * this.GetXScale();
        }
        else
        {
            x = xValue * this.GetXScale();
        }
        x += this.afzi;
        float y;
        if (this.afza.tsl())
        {
            y = yValue * this.GetYScale();
        }
        else
        {
            y = this.afzn() - yValue * this.GetYScale();
        }
        y += this.afzl;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Vertical gridlines for afyt spanning afza's tsg() to tsf(); the non-major set (trj, tsd
    /// points) is drawn before the major set (trh, tsc points).
    /// </summary>
    protected override void DrawPrimaryAxisLines()
    {
        System.Drawing.PointF point = this.ToPlotPoint(this.afyt.tsh(), this.afza.tsg());
        System.Drawing.PointF point2 = this.ToPlotPoint(this.afyt.tsh(), this.afza.tsf());
        if (this.afyt.trj() != null)
        {
            this.DrawGridlines(this.afyt, point, point2, true, false);
        }
        if (this.afyt.trh() != null)
        {
            this.DrawGridlines(this.afyt, point, point2, true, true);
        }
    }

    /// <summary>
    /// Horizontal gridlines for afza spanning afyt's range at afza's crossing, in the same
    /// non-major then major order.
    /// </summary>
    protected override void __n4e07408562bedb8b60ce05c1()
    {
        System.Drawing.PointF point = this.ToPlotPoint(this.afyt.tsg(), this.afza.tsh());
        System.Drawing.PointF point2 = this.ToPlotPoint(this.afyt.tsf(), this.afza.tsh());
        if (this.afza.trj() != null)
        {
            this.DrawGridlines(this.afza, point, point2, false, false);
        }
        if (this.afza.trh() != null)
        {
            this.DrawGridlines(this.afza, point, point2, false, true);
        }
    }

    /// <summary>
    /// Each point's value is projected onto both axes with ToPlotPoint, and only the coordinate
    /// along the line's axis is kept. The other coordinate comes from axisStart and axisEnd, giving
    /// a vertical line when isHorizontal is true and a horizontal one otherwise.
    /// </summary>
    private void DrawGridlines(AxisModel axis, System.Drawing.PointF axisStart, System.Drawing.PointF axisEnd, bool isHorizontal, bool isMajor)
    {
        ChartSeriesPoint[] points;
        if (!isMajor)
        {
            points = axis.tsd();
        }
        else
        {
            points = axis.tsc();
        }
        foreach (var el in points)
        {
            System.Drawing.PointF data = this.ToPlotPoint(el.__n5feceb66ffc86f38d952786c(), el.__n5feceb66ffc86f38d952786c());
            ConnectorLine gridlines;
            if (!isMajor)
            {
                gridlines = axis.trj();
            }
            else
            {
                gridlines = axis.trh();
            }
            ConnectorLine line = gridlines;
            System.Drawing.PointF data2;
            if (isHorizontal)
            {
                data2 = new System.Drawing.PointF(data.X, axisEnd.Y);
            }
            else
            {
                data2 = new System.Drawing.PointF(axisEnd.X, data.Y);
            }
            System.Drawing.PointF end = data2;
            System.Drawing.PointF point2;
            if (isHorizontal)
            {
                point2 = new System.Drawing.PointF(data.X, axisStart.Y);
            }
            else
            {
                point2 = new System.Drawing.PointF(axisStart.X, data.Y);
            }
            System.Drawing.PointF start = point2;
            this.__nd4735e3a265e16eee03f5971(start, end, line, isMajor);
        }
    }

    /// <summary>
    /// Draws the afyt line at afza's crossing, then a tick of length afyu at each major point:
    /// above the line when the position is Top, below otherwise. Every GetXLabelInterval()-th tick,
    /// starting at index 0, gets a label.
    /// </summary>
    protected override void DrawTickMarks()
    {
        float num;
        System.Drawing.PointF point = this.ToPlotPoint(this.afyt.tsg(), this.afza.tsh());
        System.Drawing.PointF point2 = this.ToPlotPoint(this.afyt.tsf(), this.afza.tsh());
        this.__nd4735e3a265e16eee03f5971(point, point2, this.afyt.trs());
        for (int i = 0; i < this.afyt.tsc().Length; i++)
        {
            ChartSeriesPoint data = this.afyt.tsc()[i];
            System.Drawing.PointF point3 = this.ToPlotPoint(data.__n5feceb66ffc86f38d952786c(), this.afza.tsh());
            if (this.afyt.tqt() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
            {
                num = point3.Y - this.afyu;
            }
            else
            {
                num = point3.Y + this.afyu;
            }
            float data2 = num;
            System.Drawing.PointF start = new System.Drawing.PointF(point3.X, data2);
            this.__nd4735e3a265e16eee03f5971(start, point3, this.afyt.trs());
            if ((i % this.GetXLabelInterval()) == 0)
            {
                this.afzo(data, false);
            }
        }
    }

    /// <summary>
    /// Draws the afza line at afyt's crossing, with ticks of length afzc to the left when the
    /// position is Left and to the right otherwise. It labels every GetYLabelInterval()-th tick.
    /// </summary>
    protected override void DrawSecondaryAxisLines()
    {
        System.Drawing.PointF point = this.ToPlotPoint(this.afyt.tsh(), this.afza.tsg());
        System.Drawing.PointF point2 = this.ToPlotPoint(this.afyt.tsh(), this.afza.tsf());
        this.__nd4735e3a265e16eee03f5971(point, point2, this.afza.trs());
        for (int i = 0; i < this.afza.tsc().Length; i++)
        {
            ChartSeriesPoint data = this.afza.tsc()[i];
            System.Drawing.PointF point3 = this.ToPlotPoint(this.afyt.tsh(), data.__n5feceb66ffc86f38d952786c());
            float data2;
            if (this.afza.tqt() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                data2 = point3.X - this.afzc;
            }
            else
            {
                data2 = point3.X + this.afzc;
            }
            float num = data2;
            System.Drawing.PointF start = new System.Drawing.PointF(num, point3.Y);
            this.__nd4735e3a265e16eee03f5971(start, point3, this.afza.trs());
            if ((i % this.GetYLabelInterval()) == 0)
            {
                this.afzo(data, true);
            }
        }
    }

    /// <summary>
    /// Anchors the label at its tick value on its own axis and at the other axis's tsi() value.
    /// Note that x holds the vertical coordinate and y the horizontal one; they are put back as (y,
    /// x). Value-axis labels center vertically and sit afyx to the right, or wholly to the left
    /// when tsj() is set. Category labels sit afyw above the axis, or below it when tsj() is set.
    /// </summary>
    protected override void DrawTickLabel(ChartSeriesPoint label, bool isValueAxis)
    {
        float num = label.__n5feceb66ffc86f38d952786c();
        if (isValueAxis)
        {
            num = this.afyt.tsi();
        }
        float data = num;
        float num2 = this.afza.tsi();
        if (isValueAxis)
        {
            num2 = label.__n5feceb66ffc86f38d952786c();
        }
        float data2 = num2;
        System.Drawing.PointF point = this.ToPlotPoint(data, data2);
        AxisModel plot = this.afyt;
        if (isValueAxis)
        {
            plot = this.afza;
        }

        LabelLayout metric = label.__n5feceb66ffc86f38d952786c(this.afyv.agan(), plot.trw(), plot.trs(), this.afyv);
        float x = point.Y;
        float y = point.X;
        if (isValueAxis)
        {
            // Centers the label on its tick; a height of 12 moves it up 6, in addition to any
            // between-tick shift.
            x += (-this.GetYLabelShift() - (metric.alsi().Height / 2f));
            if (!plot.tsj())
            {
                y += this.afyx;
            }
            else
            {
                y += -(metric.alsi().Width + this.afyx);
            }
        }
        else
        {
            if (!plot.tsj())
            {
                x += -(metric.alsi().Height + this.afyw);
            }
            else
            {
                x += this.afyw;
            }
            // Upright labels center horizontally on the tick. Rotated labels start at the tick, or
            // end at it when tsj() is set.
            if (!this.ShouldRotateXLabels())
            {
                y += (this.GetXLabelShift() - (metric.alsi().Width / 2f));
            }
            else if (!plot.tsj())
            {
                y += this.GetXLabelShift();
            }
            else
            {
                y += (this.GetXLabelShift() - metric.alsi().Width);
            }
        }
        System.Drawing.PointF point2 = new System.Drawing.PointF(y, x);
        metric.alsh().__nd4735e3a265e16eee03f5971().ajso(point2.X, point2.Y);
        LayoutResult result = new LayoutResult();
        result.iex((IRenderable)metric.alsh());
        // Only category labels rotate, and only when the widest one does not fit its slot; the
        // turn is -45 degrees about the corner chosen below.
        if (!isValueAxis && this.ShouldRotateXLabels())
        {
            float num4;
            if (!plot.tsj())
            {
                num4 = point2.X;
            }
            else
            {
                // The rotation pivot is the label corner nearest the axis: bottom-left normally,
                // top-right when tsj() is set.
                num4 = point2.X + metric.alsi().Width;
            }
            float num3;
            if (plot.tsj())
            {
                num3 = point2.Y;
            }
            else
            {
                num3 = point2.Y + metric.alsi().Height;
            }
            result.Shape(new LabelOffset());
            result.Shape().ajso(-45f, new System.Drawing.PointF(num4, num3));
        }
        this.afyv.agag().iex((IRenderable)result);
    }

    /// <summary>
    /// Divides the tick spacing of the axis picked by afzb into count parts plus a percentage of
    /// one part. Spacing 60, count 2 and percent 50 give 60 / 2.5 = 24; count 0 with percent 0
    /// gives infinity.
    /// </summary>
    internal float ComputeScaledValue(int count, int percent)
    {
        float num;
        if (this.afzb)
        {
            num = this.GetXTickSpacing();
        }
        else
        {
            num = this.GetYTickSpacing();
        }
        return num / (count + (percent / 100f));
    }

    /// <summary>
    /// Y label widths set afzi and afzk and widen them for overhanging X labels, and X label
    /// heights set afzl and afzg. Only after both passes are the margins rescaled for crossing axes
    /// and clamped to the minimums.
    /// </summary>
    protected override void LayoutElements()
    {
        this.LayoutYLabelMargins();
        this.LayoutXLabelMargins();
        this.FitMarginsToCrossing();
    }

    /// <summary>
    /// When an axis crosses inside the other's range (tsk()), the margin on the side named by its
    /// tsj() is rescaled. The rescaling uses the share of the other axis's span between the
    /// crossing and that edge. The floors are applied last, so a scaled margin never drops below
    /// them.
    /// </summary>
    private void FitMarginsToCrossing()
    {
        if (this.afyt.tsk())
        {
            if (this.afyt.tsj())
            {
                this.afzg = ScaleMargin(this.afzg, this.afzd.Height, this.GetYCrossingDistance(), this.afza.tse(), this.afyz);
            }
            else
            {
                this.afzl = ScaleMargin(this.afzl, this.afzd.Height, this.GetYRemainingSpan(), this.afza.tse(), this.afyz);
            }
        }
        if (this.afza.tsk())
        {
            if (this.afza.tsj())
            {
                this.afzi = ScaleMargin(this.afzi, this.afzd.Width, this.GetXCrossingDistance(), this.afyt.tse(), this.GetXLabelOverhang(true));
            }
            else
            {
                this.afzk = ScaleMargin(this.afzk, this.afzd.Width, this.GetXRemainingSpan(), this.afyt.tse(), this.GetXLabelOverhang(false));
            }
        }
        this.ApplyMinimumMargins();
    }

    /// <summary>
    /// afyy floors afzi and afzk; afyz floors afzl and afzg.
    /// </summary>
    private void ApplyMinimumMargins()
    {
        this.afzi = System.Math.Max(this.afzi, this.afyy);
        this.afzk = System.Math.Max(this.afzk, this.afyy);
        this.afzl = System.Math.Max(this.afzl, this.afyz);
        this.afzg = System.Math.Max(this.afzg, this.afyz);
    }

    /// <summary>
    /// If the margin's share of the extent exceeds the crossing's share of the span, the margin is
    /// cut by that share. Margin 40 of extent 200 (0.2) against distance 10 of span 100 (0.1) gives
    /// 0.9 * 40 = 36. Distance 50 gives 0.5, which is not below 0.2, so the fallback is returned.
    /// </summary>
    private static float ScaleMargin(float margin, float extent, float distance, float span, float fallback)
    {
        float num = margin / extent;
        float num2 = distance / span;
        if (!(num <= num2))
        {
            return ((1f - num2) * margin);
        }
        return fallback;
    }

    /// <summary>
    /// Only when afyt shows labels (neither trb() nor tqs()): the band plus gap afyw goes into afzg
    /// when tsj() is set, otherwise into afzl. The opposite side gets afyz.
    /// </summary>
    private void LayoutXLabelMargins()
    {
        float num;
        if (!this.afyt.trb() && !this.afyt.tqs())
        {
            num = this.GetXLabelAreaHeight() + this.afyw;
            this.afzl = this.afyt.tsj() ? this.afyz : num;
            this.afzg = this.afyt.tsj() ? num : this.afyz;
        }
    }

    /// <summary>
    /// The widest Y label plus gap afyx goes into afzi when afza.tsj() is set, otherwise into afzk,
    /// and the other side gets afyy. The loop then widens both margins until the end X labels'
    /// overhang fits, re-reading the overhang after each widening.
    /// </summary>
    private void LayoutYLabelMargins()
    {
        float num;
        if (!this.afza.trb() && !this.afza.tqs())
        {
            num = this.GetMaxYLabelWidth() + this.afyx;
            this.afzi = this.afza.tsj() ? num : this.afyy;
            this.afzk = this.afza.tsj() ? this.afyy : num;
        }
        float leftOverhang = this.GetXLabelOverhang(true);
        float rightOverhang = this.GetXLabelOverhang(false);
        while (this.afzi < leftOverhang || this.afzk < rightOverhang)
        {
            this.afzi = System.Math.Max(this.afzi, leftOverhang);
            this.afzk = System.Math.Max(this.afzk, rightOverhang);
            leftOverhang = this.GetXLabelOverhang(true);
            rightOverhang = this.GetXLabelOverhang(false);
        }
    }

    /// <summary>
    /// Returns how far the end label on one side sticks out past the plot edge; tsl() swaps which
    /// end label counts as the left one. Upright labels overhang half their width, or nothing in
    /// tsb() mode. Rotated labels overhang their diagonal extent on the right side only, or on the
    /// left when tsj() is set, less half a spacing in tsb() mode.
    /// </summary>
    private float GetXLabelOverhang(bool leftSide)
    {
        bool fromStart;
        if (this.afyt.trb() || this.afyt.tqs())
        {
            return 0f;
        }
        if (leftSide)
        {
            fromStart = !this.afyt.tsl();
        }
        else
        {
            fromStart = this.afyt.tsl();
        }
        System.Drawing.SizeF size = this.GetEdgeLabelSize(fromStart);
        if (!this.ShouldRotateXLabels())
        {
            if (this.afyt.tsb())
            {
                return 0f;
            }
            return size.Width / 2f;
        }
        float data = GetRotatedExtent(size);
        if (this.afyt.tsj())
        {
            if (!leftSide)
            {
                return 0f;
            }
        }
        else if (leftSide)
        {
            return 0f;
        }
        if (this.afyt.tsb())
        {
            return (data - (this.GetXTickSpacing() / 2f));
        }
        return data;
    }

    /// <summary>
    /// Measures the first or last category label, scanning inward from that end past labels whose
    /// vlp() is 0.
    /// </summary>
    private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
    {
        int num;
        if (fromStart)
        {
            num = 0;
        }
        else
        {
            num = this.afyt.tsc().Length - 1;
        }
        ChartSeriesPoint catLabel = this.afyt.tsc()[num];
        if (fromStart)
        {
            while (catLabel.vlp() == 0 && num < this.afyt.tsc().Length)
            {
                catLabel = this.afyt.tsc()[num++];
            }
        }
        else
        {
            while (catLabel.vlp() == 0 && num >= 0)
            {
                catLabel = this.afyt.tsc()[num--];
            }
        }
        return catLabel.__n5feceb66ffc86f38d952786c(this.afyv.agan(), this.afyt.trw(), this.afyt.trs(), this.afyv).alsi().Size;
    }

    /// <summary>
    /// Width and height are maximized independently, so they may come from different labels; an
    /// empty array yields Empty.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(ChartSeriesPoint[] labels, AxisModel axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            LabelLayout metrics = labels[i].__n5feceb66ffc86f38d952786c(this.afyv.agan(), axis.trw(), axis.trs(), this.afyv);
            width = System.Math.Max(width, metrics.alsi().Width);
            height = System.Math.Max(height, metrics.alsi().Height);
        }
        return new System.Drawing.SizeF(width, height);
    }

    /// <summary>
    /// Extent of a box turned 45 degrees: each side contributes its length over the square root of
    /// 2. A 40 by 10 label gives about 28.3 + 7.1 = 35.4.
    /// </summary>
    private static float GetRotatedExtent(System.Drawing.SizeF size)
    {
        float num = ((float)System.Math.Sqrt((double)((size.Width * size.Width) / 2f)));
        float num2 = ((float)System.Math.Sqrt((double)((size.Height * size.Height) / 2f)));
        return (num + num2);
    }
}
