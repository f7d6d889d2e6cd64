/*
 * Maps axis values to pixel positions in a two-axis chart plot, then lays out and draws its axes,
 * tick marks, gridlines and tick labels. ValueToPoint is the core transform, and every drawing
 * method goes through it. It uses the plot size and each axis's minimum, range and reversal, then
 * adds the left and top margins. LayoutAxes sets those margins from measured label sizes, from
 * labels that hang past the plot edges and from where the axes cross, so every position depends on
 * it. Label sizes for each axis are measured once and cached in fields, and swapAxes decides which
 * incoming value goes on which axis.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianChartRenderer:ChartPlaneRenderer
{
    internal CartesianChartRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartRenderContext renderContext, RectangleF area, bool swap): base(firstAxis, secondAxis, renderContext, area)
    {
        // SizeF.Empty marks both label-size caches as unmeasured; HorizontalLabelSize and
        // VerticalLabelSize fill them on first use.
        horizontalLabelSize=SizeF.Empty;
        verticalLabelSize=SizeF.Empty;
        Initialize(swap);
    }
    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Cartesian;
        }
    }
    /// <summary>
    /// Pixels per axis unit. Example: a 200 px plot over a range of 50 gives 4 px per unit.
    /// </summary>
    float VerticalScale()
    {
        return PlotHeight()/verticalAxis.GetRange();
    }
    float HorizontalScale()
    {
        return PlotWidth()/horizontalAxis.GetRange();
    }
    /// <summary>
    /// Distance in axis units from the axis's starting edge to its crossing value, counted from the
    /// maximum when the axis is reversed. Example: range 0 to 100 crossing at 25 gives 25, or 75
    /// when reversed.
    /// </summary>
    float VerticalOriginDistance()
    {
        return Math.Abs(verticalAxis.IsReversed()?verticalAxis.GetMaximum()-verticalAxis.GetCrossesAt():verticalAxis.GetCrossesAt()-verticalAxis.GetMinimum());
    }
    /// <summary>
    /// The rest of the range, from the crossing value to the far edge.
    /// </summary>
    float VerticalRemainder()
    {
        return verticalAxis.GetRange()-VerticalOriginDistance();
    }
    float HorizontalOriginDistance()
    {
        return Math.Abs(horizontalAxis.IsReversed()?horizontalAxis.GetMaximum()-horizontalAxis.GetCrossesAt():horizontalAxis.GetCrossesAt()-horizontalAxis.GetMinimum());
    }
    float HorizontalRemainder()
    {
        return horizontalAxis.GetRange()-HorizontalOriginDistance();
    }
    /// <summary>
    /// Labels turn 45 degrees when the widest one is wider than the room between labels that are
    /// actually drawn. Example: 60 px labels with 40 px tick spacing and interval 1 rotate; with
    /// interval 2 they get 80 px and stay level.
    /// </summary>
    bool AreLabelsRotated()
    {
        return HorizontalLabelWidth()>HorizontalTickSpacing()*HorizontalLabelInterval();
    }
    float VerticalLabelWidth()
    {
        return VerticalLabelSize().Width;
    }
    float HorizontalLabelWidth()
    {
        return HorizontalLabelSize().Width;
    }
    /// <summary>
    /// Rotated labels need their vertical extent at 45 degrees rather than their plain height.
    /// </summary>
    float HorizontalLabelHeight()
    {
        return AreLabelsRotated()?GetRotatedHeight(HorizontalLabelSize()):HorizontalLabelSize().Height;
    }
    /// <summary>
    /// N major ticks mark N-1 gaps. Example: 5 ticks over 200 px are 50 px apart. Fewer than two
    /// keep the divisor at one.
    /// </summary>
    float VerticalTickSpacing()
    {
        return PlotHeight()/ Math.Max(verticalAxis.GetMajorTicks().Length - 1, 1);
    }
    int VerticalLabelInterval()
    {
        return LabelIntervalCalculator.Compute(VerticalTickSpacing(), verticalAxis.GetTextFormat(), context);
    }
    float HorizontalTickSpacing()
    {
        return PlotWidth()/ Math.Max(horizontalAxis.GetMajorTicks().Length - 1, 1);
    }
    int HorizontalLabelInterval()
    {
        return LabelIntervalCalculator.Compute(HorizontalTickSpacing(), horizontalAxis.GetTextFormat(), context);
    }
    /// <summary>
    /// On a between-categories axis a value sits in the middle of its category, half a tick gap
    /// past its tick.
    /// </summary>
    float HorizontalCategoryOffset()
    {
        return horizontalAxis.IsBetweenCategories()?HorizontalTickSpacing()/2:0;
    }
    float VerticalCategoryOffset()
    {
        return verticalAxis.IsBetweenCategories()?VerticalTickSpacing()/2:0;
    }
    /// <summary>
    /// Measured once and cached; a zero-size result equals SizeF.Empty, so it is measured again on
    /// every call.
    /// </summary>
    SizeF HorizontalLabelSize()
    {
        return(horizontalLabelSize.IsEmpty)?(horizontalLabelSize=MeasureLabels(horizontalAxis.GetMajorTicks(), horizontalAxis)):horizontalLabelSize;
    }
    SizeF VerticalLabelSize()
    {
        return(verticalLabelSize.IsEmpty)?(verticalLabelSize=MeasureLabels(verticalAxis.GetMajorTicks(), verticalAxis)):verticalLabelSize;
    }
    public override PointF OriginPoint()
    {
        return ValueToPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetCrossesAt());
    }
    /// <summary>
    /// With swapAxes the primary value runs horizontally, otherwise vertically. The category offset
    /// moves the point right in x and up in y, so it is subtracted from y, because pixel y grows
    /// downward.
    /// </summary>
    public override PointF TransformPoint(float primaryValue, float secondaryValue)
    {
        float horizontalValue=swapAxes?primaryValue:secondaryValue, verticalValue=swapAxes?secondaryValue:primaryValue;
        PointF point=ValueToPoint(horizontalValue, verticalValue);
        return new PointF(point.X+HorizontalCategoryOffset(), point.Y-VerticalCategoryOffset());
    }
    /// <summary>
    /// Values are shifted to start at the axis minimum and then scaled to pixels; an unreversed
    /// vertical axis is flipped because pixel y grows downward. Example: minimum 0, range 100, plot
    /// height 200, top margin 10 and value 25 give y = 200 - 50 + 10 = 160.
    /// </summary>
    PointF ValueToPoint(float horizontalValue, float verticalValue)
    {
        float x;
        horizontalValue-=horizontalAxis.GetMinimum();
        verticalValue-=verticalAxis.GetMinimum();
        x=(horizontalAxis.IsReversed()?PlotWidth()-horizontalValue*HorizontalScale():horizontalValue*HorizontalScale())+leftMargin;
        float y=(verticalAxis.IsReversed()?verticalValue*VerticalScale():PlotHeight()-verticalValue*VerticalScale())+topMargin;
        return new PointF(x, y);
    }
    /// <summary>
    /// Gridlines of the horizontal axis run vertically, from the vertical minimum to its maximum;
    /// minor lines are drawn before major ones.
    /// </summary>
    protected override void LayoutHorizontalAxis()
    {
        PointF start=this.ValueToPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMinimum()), end=this.ValueToPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMaximum());
        if(horizontalAxis.GetMinorGridlines()!=null)
        {
            this.DrawGridlines(horizontalAxis, start, end, true, false);
        }
        if(horizontalAxis.GetMajorGridlines()!=null)
        {
            this.DrawGridlines(horizontalAxis, start, end, true, true);
        }
    }
    /// <summary>
    /// Gridlines of the vertical axis run horizontally across the full horizontal range.
    /// </summary>
    protected override void LayoutVerticalAxis()
    {
        PointF start=this.ValueToPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossesAt()), end=this.ValueToPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossesAt());
        if(verticalAxis.GetMinorGridlines()!=null)
        {
            this.DrawGridlines(verticalAxis, start, end, false, false);
        }
        if(verticalAxis.GetMajorGridlines()!=null)
        {
            this.DrawGridlines(verticalAxis, start, end, false, true);
        }
    }
    void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isHorizontal, bool major)
    {
        AxisTick[] ticks;
        GridlineFormat format=major?axis.GetMajorGridlines():axis.GetMinorGridlines();
        ticks=major?axis.GetMajorTicks():axis.GetMinorTicks();
        for(int index=0; index<ticks.Length; index++)
        {
            AxisTick tick=ticks[index];
            // The tick value is passed for both coordinates, but only the one along this axis is
            // used; the other coordinate comes from start or end.
            PointF point=this.ValueToPoint(tick.GetValue(), tick.GetValue());
            PointF from=isHorizontal?new PointF(point.X, start.Y):new PointF(start.X, point.Y), to=isHorizontal?new PointF(point.X, end.Y):new PointF(end.X, point.Y);
            this.DrawGridline(from, to, format, major);
        }
    }
    /// <summary>
    /// Draws the horizontal axis line at the vertical crossing value and one tick mark per major
    /// tick. Only ticks whose index is a multiple of the label interval get a label. Tick marks
    /// point up when the axis sits at the top, otherwise down.
    /// </summary>
    protected override void DrawAxisLabels()
    {
        PointF start=this.ValueToPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossesAt()), end=this.ValueToPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossesAt());
        this.DrawLine(start, end, horizontalAxis.GetLineFormat());
        for(int index=0; index<horizontalAxis.GetMajorTicks().Length; index++)
        {
            AxisTick tick=horizontalAxis.GetMajorTicks()[index];
            PointF point=this.ValueToPoint(tick.GetValue(), verticalAxis.GetCrossesAt());
            float tickY=horizontalAxis.GetPosition()==AxisPosition.Top?point.Y-horizontalTickLength:point.Y+horizontalTickLength;
            PointF tickEnd=new PointF(point.X, tickY);
            this.DrawLine(tickEnd, point, horizontalAxis.GetLineFormat());
            if(index%HorizontalLabelInterval()==0)
            {
                this.DrawTickLabel(tick, false);
            }
        }
    }
    /// <summary>
    /// Does the same for the vertical axis: the line sits at the horizontal crossing value, and
    /// tick marks point left for a left axis, otherwise right.
    /// </summary>
    protected override void DrawVerticalTicks()
    {
        PointF start=this.ValueToPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMinimum()), end=this.ValueToPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMaximum());
        this.DrawLine(start, end, verticalAxis.GetLineFormat());
        for(int index=0; index<verticalAxis.GetMajorTicks().Length; index++)
        {
            AxisTick tick=verticalAxis.GetMajorTicks()[index];
            PointF point=this.ValueToPoint(horizontalAxis.GetCrossesAt(), tick.GetValue());
            float tickX=verticalAxis.GetPosition()==AxisPosition.Left?point.X-verticalTickLength:point.X+verticalTickLength;
            PointF tickEnd=new PointF(tickX, point.Y);
            this.DrawLine(tickEnd, point, verticalAxis.GetLineFormat());
            if(index%VerticalLabelInterval()==0)
            {
                this.DrawTickLabel(tick, true);
            }
        }
    }
    /// <summary>
    /// Places one tick label next to its anchor point, wraps it in a new element and adds that
    /// element to the canvas.
    /// </summary>
    protected override void DrawAxisTitle(AxisTick tick, bool isVertical)
    {
        float horizontalValue=isVertical?horizontalAxis.GetLabelAnchorValue():tick.GetValue(), verticalValue=isVertical?tick.GetValue():verticalAxis.GetLabelAnchorValue();
        ChartAxis axis=isVertical?verticalAxis:horizontalAxis;
        PointF anchor=this.ValueToPoint(horizontalValue, verticalValue);
        TickLabel label=tick.CreateLabel(context.GetMeasurer(), axis.GetTextFormat(), axis.GetLineFormat(), context);
        float y=anchor.Y, x=anchor.X;
        // Vertical-axis labels are centred on the tick and lifted by the category offset. They sit
        // left of the anchor by their width plus the gap when the label position is low, otherwise
        // right of it by the gap.
        if(isVertical)
        {
            y+=-VerticalCategoryOffset()-label.GetBounds().Height/2;
            x+=axis.IsLabelPositionLow()?-(label.GetBounds().Width+horizontalLabelGap):horizontalLabelGap;
        }
        else
        {
            // Horizontal-axis labels go below the anchor when low and above it, by their height
            // plus the gap, otherwise.
            y+=axis.IsLabelPositionLow()?verticalLabelGap:-(label.GetBounds().Height+verticalLabelGap);
            // A rotated label is aligned by its right edge at the tick when low and by its left
            // edge otherwise; unrotated labels are centred on the tick.
            if(AreLabelsRotated())
            {
                x+=axis.IsLabelPositionLow()?HorizontalCategoryOffset()-label.GetBounds().Width:HorizontalCategoryOffset();
            }
            else
            {
                x+=HorizontalCategoryOffset()-label.GetBounds().Width/2;
            }
        }
        PointF position=new PointF(x, y);
        label.GetElement().GetTransform().Translate(position.X, position.Y);
        DrawingElement style=new DrawingElement();
        style.AddChild((IRenderable)label.GetElement());
        // The rotation pivot is the label's top-right corner when low and its bottom-left corner
        // otherwise, so the end nearest the axis stays at the tick.
        if(!isVertical&&AreLabelsRotated())
        {
            float pivotX=axis.IsLabelPositionLow()?position.X+label.GetBounds().Width:position.X;
            float pivotY=axis.IsLabelPositionLow()?position.Y:position.Y+label.GetBounds().Height;
            style.SetTransform(new TransformMatrix());
            style.GetTransform().RotateAt(-45, new PointF(pivotX, pivotY));
        }
        context.GetCanvas().AddChild((IRenderable)style);
    }
    /// <summary>
    /// Divides the tick spacing along the axis that carries primary values by count plus percent as
    /// a fraction. Example: 60 px spacing, count 3 and percent 150 give 60 / 4.5 ≈ 13.3.
    /// </summary>
    internal float ComputeScale(int count, int percent)
    {
        return swapAxes?HorizontalTickSpacing()/(count+percent/100f):VerticalTickSpacing()/(count+percent/100f);
    }
    /// <summary>
    /// The crossing adjustment starts from the margins the two label passes set, and minimum
    /// margins are applied at its end.
    /// </summary>
    protected override void LayoutAxes()
    {
        ComputeHorizontalMargins();
        ComputeVerticalMargins();
        AdjustMarginsForCrossing();
    }
    /// <summary>
    /// When an axis crosses inside the plot, its labels sit partly over the plot, so the margin on
    /// the label side may shrink.
    /// </summary>
    void AdjustMarginsForCrossing()
    {
        if(horizontalAxis.CrossesInsidePlot())
        {
            if(horizontalAxis.IsLabelPositionLow())
            {
                bottomMargin=AdjustMargin(bottomMargin, bounds.Height, VerticalOriginDistance(), verticalAxis.GetRange(), minVerticalMargin);
            }
            else
            {
                topMargin=AdjustMargin(topMargin, bounds.Height, VerticalRemainder(), verticalAxis.GetRange(), minVerticalMargin);
            }
        }
        if(verticalAxis.CrossesInsidePlot())
        {
            if(verticalAxis.IsLabelPositionLow())
            {
                leftMargin=AdjustMargin(leftMargin, bounds.Width, HorizontalOriginDistance(), horizontalAxis.GetRange(), GetLabelOverhang(true));
            }
            else
            {
                rightMargin=AdjustMargin(rightMargin, bounds.Width, HorizontalRemainder(), horizontalAxis.GetRange(), GetLabelOverhang(false));
            }
        }
        ApplyMinimumMargins();
    }
    void ApplyMinimumMargins()
    {
        leftMargin=Math.Max(leftMargin, minHorizontalMargin);
        rightMargin=Math.Max(rightMargin, minHorizontalMargin);
        topMargin=Math.Max(topMargin, minVerticalMargin);
        bottomMargin=Math.Max(bottomMargin, minVerticalMargin);
    }
    /// <summary>
    /// If the margin's share of the total fits within the share of the range between edge and
    /// crossing, the fallback is used; otherwise the margin shrinks by that share. Example: a 40 px
    /// margin on 400 px (0.1) with distance 25 of range 100 (0.25) gives the fallback; a 120 px
    /// margin (0.3) gives 0.75 × 120 = 90.
    /// </summary>
    static float AdjustMargin(float margin, float total, float distance, float range, float fallback)
    {
        float marginRatio=margin/total, distanceRatio=distance/range;
        return marginRatio<=distanceRatio?fallback:(1-distanceRatio)*margin;
    }
    void ComputeVerticalMargins()
    {
        // Without a horizontal axis that shows labels, the top and bottom margins keep their
        // current values.
        if(horizontalAxis.IsDeleted()||horizontalAxis.HasNoTickLabels())
        {
            return;
        }
        float labelHeight=HorizontalLabelHeight()+verticalLabelGap;
        if(horizontalAxis.IsLabelPositionLow())
        {
            topMargin=minVerticalMargin;
            bottomMargin=labelHeight;
        }
        else
        {
            topMargin=labelHeight;
            bottomMargin=minVerticalMargin;
        }
    }
    void ComputeHorizontalMargins()
    {
        float leftOverhang, rightOverhang;
        if(!verticalAxis.IsDeleted()&&!verticalAxis.HasNoTickLabels())
        {
            if(verticalAxis.IsLabelPositionLow())
            {
                leftMargin=VerticalLabelWidth()+horizontalLabelGap;
                rightMargin=minHorizontalMargin;
            }
            else
            {
                leftMargin=minHorizontalMargin;
                rightMargin=VerticalLabelWidth()+horizontalLabelGap;
            }
        }
        leftOverhang=GetLabelOverhang(true);
        rightOverhang=GetLabelOverhang(false);
        // The overhang is reached through AreLabelsRotated and HorizontalTickSpacing, which read
        // PlotWidth, so it is measured again after each widening; the loop ends once both margins
        // cover their overhangs.
        while(leftMargin<leftOverhang||rightMargin<rightOverhang)
        {
            leftMargin=Math.Max(leftMargin, leftOverhang);
            rightMargin=Math.Max(rightMargin, rightOverhang);
            leftOverhang=GetLabelOverhang(true);
            rightOverhang=GetLabelOverhang(false);
        }
    }
    /// <summary>
    /// How far the first or last horizontal label reaches past the plot edge. The left side
    /// measures the label at the axis start unless the axis is reversed. Level labels centred on
    /// edge ticks overhang by half their width, and between categories they do not overhang.
    /// </summary>
    float GetLabelOverhang(bool leftSide)
    {
        float rotated;
        if(!horizontalAxis.IsDeleted()&&!horizontalAxis.HasNoTickLabels())
        {
            SizeF size=this.MeasureEdgeLabel(leftSide?!horizontalAxis.IsReversed():horizontalAxis.IsReversed());
            if(!AreLabelsRotated())
            {
                return horizontalAxis.IsBetweenCategories()?0:size.Width/2;
            }
            rotated=GetRotatedHeight(size);
            // Rotated labels lean one way only: low labels hang off the left edge and high labels
            // off the right.
            if(horizontalAxis.IsLabelPositionLow()!=leftSide)
            {
                return 0;
            }
            // Between categories the label starts half a tick gap inside the plot, so that much is
            // taken off.
            return horizontalAxis.IsBetweenCategories()?rotated-HorizontalTickSpacing()/2:rotated;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Measures the label of the outermost major tick, walking inward past ticks whose mark style
    /// is None.
    /// </summary>
    SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index;
        RectangleF bounds;
        index=fromStart?0:horizontalAxis.GetMajorTicks().Length-1;
        AxisTick tick=horizontalAxis.GetMajorTicks()[index];
        if(fromStart)
        {
            while(tick.GetTickMarkStyle()==TickMarkStyle.None&&index<horizontalAxis.GetMajorTicks().Length)
            {
                tick=horizontalAxis.GetMajorTicks()[index++];
            }
        }
        else
        {
            while(tick.GetTickMarkStyle()==TickMarkStyle.None&&index>=0)
            {
                tick=horizontalAxis.GetMajorTicks()[index--];
            }
        }
        TickLabel label=tick.CreateLabel(context.GetMeasurer(), horizontalAxis.GetTextFormat(), horizontalAxis.GetLineFormat(), context);
        bounds=label.GetBounds();
        return bounds.Size;
    }
    /// <summary>
    /// Width and height are maximised independently, so the result may combine the widest and the
    /// tallest of different labels; no ticks give a zero size.
    /// </summary>
    SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis)
    {
        float width=0, height=0;
        for(int index=0; index<ticks.Length; index++)
        {
            TickLabel label=ticks[index].CreateLabel(context.GetMeasurer(), axis.GetTextFormat(), axis.GetLineFormat(), context);
            width=Math.Max(width, label.GetBounds().Width);
            height=Math.Max(height, label.GetBounds().Height);
        }
        return new SizeF(width, height);
    }
    /// <summary>
    /// A box turned 45 degrees is (width + height) / √2 tall. Example: 60 by 20 gives 42.43 + 14.14
    /// ≈ 56.57.
    /// </summary>
    static float GetRotatedHeight(SizeF size)
    {
        float widthPart=(float)Math.Sqrt(size.Width*size.Width/2);
        float heightPart=(float)Math.Sqrt(size.Height*size.Height/2);
        return widthPart+heightPart;
    }
}
