/*
 * Draws a pie or doughnut chart from the chart's first series. Render derives a radius from the
 * request and gives each point a sweep in proportion to the series total. It moves the slice
 * outward when the point's wcu() is positive and builds a closed wedge path, with a hole cut out
 * when the chart type is DoughnutChart. It passes the wedge to NumericHelper.afcd with the context
 * palette, then adds it and a slice label. Each slice starts where the previous one ended.
 * AddSeriesLabels adds one legend entry for each label string of the same series.
 */
using System;
using System.Drawing;

internal class DoughnutSeriesRenderer : ChartBase
{
    /// <summary>
    /// Holds the same host object, cast to ChartModel; the cast throws if the host is not one. The
    /// object is also cast to DoughnutSettings and ChartHost later.
    /// </summary>
    private ChartModel chart;

    public DoughnutSeriesRenderer(ChartHost host) : base(host)
    {
        chart = (ChartModel)host;
    }

    private SeriesData FirstSeries
    {
        get
        {
            // Only index 0 is read, so every member here works on that one series.
            return (SeriesData)chart.ibx()[0];
        }
    }

    private bool IsDoughnutChart
    {
        get
        {
            return chart.__n5feceb66ffc86f38d952786c() ==
                    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
        }
    }

    internal override void Render(RenderRequest request , ChartRenderContext context)
    {
        DataPoint state = ( DataPoint ) request;
        System.Drawing.PointF center = state.__n9f14025af0065b30e47e23eb();
        // Used as a radius: the plot square spans center plus or minus this value.
        float chartSize = this.GetChartSize(state);
        System.Drawing.RectangleF bounds = GetPlotBounds(center , chartSize);
        System.Drawing.RectangleF holeBounds = this.GetHoleBounds(center , chartSize);
        // Holds raw point values, not percentages; GetAverageAngle scales them into degrees.
        float[] percent = CalculatePointPercent(FirstSeries);
        // This gives degrees per unit of value, not an average. For values 1, 2, 1 the total is 4,
        // so 90 each, giving slices of 90, 180 and 90. A zero total gives zero.
        float average = GetAverageAngle(percent);
        // The start is shifted back by 90. CalculateShadowOffset adds the 90 again before taking
        // sine for x and minus cosine for y.
        float angle = chart.__n6b86b273ff34fce19d6b804e() - 90;
        for ( int i = 0 ; i < percent.Length ; i++ )
        {
            float seriesAngle = percent[i] * average;
            SliceInfo point = FirstSeries.alnj().psy(i);
            // The offset is taken from point.wcu() as a percentage of chartSize. Zero or negative
            // gives an outline with no offset set.
            ShapeOutline offset = CalculateShadowOffset(angle , seriesAngle , chartSize , 
                    point.wcu() , state);
            // The outer and hole rectangles are moved by the same offset, so the hole stays
            // centred on the moved slice.
            System.Drawing.RectangleF pointBounds = offset.ahbo(bounds); 
            System.Drawing.RectangleF holePointBounds = offset.ahbo(holeBounds);  
            GradientPath shape = CreateShape(pointBounds , holePointBounds , angle , seriesAngle);
            NumericHelper.afcd(shape , point.wcz() , 
                    ( ( Palette ) context.adot().nkm() ) , i);
            context.ados().hwi(( ShapeElement ) shape); 
            SliceLabel __state__ = SliceLabel.allz ( i , FirstSeries , ( ChartHost ) chart , context , pointBounds ,  holePointBounds , angle , seriesAngle );
            this.__n5feceb66ffc86f38d952786c(__state__);
            // The next slice starts at this slice's end, so with a nonzero total the sweeps add up
            // to one full turn.
            angle += seriesAngle;
        }
    }

    protected override void AddSeriesLabels(LabelCollection labelCollection , ChartRenderContext context)
    {
        // The label count drives the loop, and label i is paired with point i of the same series.
        string[] labels = ChartBase.__n5feceb66ffc86f38d952786c(( ChartHost ) chart , FirstSeries);
        for ( int i = 0 ; i < labels.Length ; i++ )
        { 
            LayoutResult legendRenderer =
                    LabelFactory.ucl (i , FirstSeries.alnj().psy(i) , labelCollection.alla() , context);
            labelCollection.alln(( ShapeElement ) legendRenderer , labels[i]);
        }
    }

    private RectangleF GetPlotBounds(PointF center , float chartSize)
    {
        // Example: center (100,100) and chartSize 40 give the square (60,60,80,80).
        return new RectangleF(center.X - chartSize , center.Y - chartSize , chartSize * 2 , chartSize * 2);
    }

    private RectangleF GetHoleBounds(PointF center , float chartSize)
    {
        if ( this.IsDoughnutChart )
        {
            DoughnutSettings doughnutChart = ( DoughnutSettings ) chart;
            // abnz() is treated as a percentage of the outer radius; 50 with chartSize 40 gives a
            // hole radius of 20.
            float radiu = chartSize * doughnutChart.abnz() / 100f;
            RectangleF a = new RectangleF(center.X - radiu , center.Y - radiu , radiu * 2 ,
                    radiu * 2); 
            return a;
        }
        // An empty hole makes CreateShape close the wedge with three points instead of an inner
        // arc.
        return RectangleF.Empty;
    }

    private float GetChartSize(DataPoint state)
    {
        // Shrinks the radius so that it, plus a wcu() percent extension, fits in agxe(). For
        // agxe() 120 and wcu() 20 this gives 100. A negative wcu() leaves agxe() unchanged.
        if ( this.FirstSeries.alni().wcu() >= 0 )
        {
            float value = state.agxe() /
                    ( 1 + this.FirstSeries.alni().wcu() / 100f );
            return value; 
        }
        return state.agxe();
    }

    private static ShapeOutline CalculateShadowOffset(float angle , float angle2 , 
            float chartSize , int distance , DataPoint state)
    {
        ShapeOutline __result__; 
        if ( distance > 0 )
        { 
            angle = angle + ( 90 ); 
            // The direction is the slice's bisector: start plus 90 plus half the sweep.
            double angleInRadian = MathUtil.afua(angle + angle2 / 2);
            // Example: chartSize 40 and distance 25 give an offset length of 10.
            float radiu = chartSize * ( distance / ( 100f ) );
            float offsetX = ( float ) ( radiu * System.Math.Sin(angleInRadian) );
            float offsetY = ( float ) -( radiu * System.Math.Cos(angleInRadian) ); 
            System.Drawing.SizeF size = CalculatePieShadowSize ( angle , angle2 , chartSize );
            System.Drawing.RectangleF bounds = state.__n4fc82b26aecb47d2868c4efb();
            // If the slice's extent plus the offset passes half the bounds width, x is clamped to
            // the remaining room with its sign kept. y is then recomputed from the tangent so the
            // offset stays on the bisector. The height check below can override both again.
            if ( size.Width + Math.Abs( offsetX ) > bounds.Width / 2 )
            {
                (offsetX) = ( bounds.Width / 2 - size.Width ) * ( offsetX < 0 ? -1 : 1 );
                (offsetY) = -offsetX / ( float ) Math.Tan( angleInRadian );
            }
            if ( size.Height + Math.Abs(offsetY) > bounds.Height / 2 )
            {
                (offsetY) = ( bounds.Height / 2 - size.Height ) * ( offsetY < 0 ? -1 : 1 );
                (offsetX) = -offsetY * ( float ) Math.Tan( angleInRadian );
            }
            __result__ = new ShapeOutline();
            __result__.ahbo(offsetX , offsetY);
            return __result__;
        }
        __result__ = new ShapeOutline();
        return __result__;
    }

    /// <summary>
    /// The slice's extent is measured only within the quadrant holding its bisector. For start 60
    /// and sweep 60, the end is clipped to 90, giving a width equal to chartSize and a height of
    /// half of it. The angles are first shifted by whole turns so the bisector lies in 0 to 360.
    /// </summary>
    private static SizeF CalculatePieShadowSize(float start , float sweep , float chartSize)
    {  
        // angle is the slice end and angle3 its bisector.
        float angle = start + sweep;
        float angle3 = start + sweep / 2;
        float turns = (float)Math.Floor(angle3 / 360f) * 360f;
        start -= turns;
        angle -= turns;
        angle3 -= turns;
        if ( angle3 >= 0 && angle3 <= 90 )
        {
            if ( start < 0 )
            {
                start = 0;
            }
            if ( angle > 90 )
            {
                angle = 90;
            }
        } 
        else if ( angle3 > 90 && angle3 <= 180 )
        {
            if ( start < 90 )
            {
                start = 90;
            }
            if ( angle > 180 )
            {
                angle = 180;
            }
        } 
        else if ( angle3 > 180 && angle3 <= 270 )
        {
            if ( start < 180 )
            {
                start = 180;
            }
            if ( angle > 270 )
            {
                angle = 270;
            }
        } 
        else if ( angle3 > 270 && angle3 <= 360 )
        {
            if ( start < 270 )
            {
                start = 270;
            }
            if ( angle > 360 )
            {
                angle = 360;
            }
        }
        // Each axis extent is chartSize times the larger absolute sine (x) or cosine (y) at the
        // two clipped ends.
        double startAngle = MathUtil.afua(start);
        double stopAngle = MathUtil.afua(angle);
        float x = MaxAbs( chartSize * ( float ) Math.Sin( startAngle ) ,
                chartSize * ( float ) Math.Sin( stopAngle ) );
        float y = MaxAbs( chartSize * ( float ) Math.Cos( startAngle ) ,
                chartSize * ( float ) Math.Cos( stopAngle ) );
        return new SizeF( x , y );
    }

    private static float MaxAbs(float first , float second)
    {
        return System.Math.Max( Math.Abs( first ) , Math.Abs( second ) );
    }

    private static GradientPath CreateShape(RectangleF outerBounds , RectangleF innerBounds ,
            float angle , float angle2)
    {
        GradientPath shape = new GradientPath();
        PathBuilder path = new PathBuilder();
        RotatedFrame bounds = new RotatedFrame(outerBounds , angle , angle2);
        path.nag(bounds);
        // With no hole, the outer frame is joined through three of its own points.
        if ( innerBounds.IsEmpty )
        {
            path.nai(new PointF[] { bounds.aipo() , bounds.aipu() , bounds.aipv() });
        }
        else
        {
            // The hole frame starts at the outer end angle with a negative sweep, so the inner arc
            // runs backwards. The path is: outer arc, line to the inner arc, inner arc, then a
            // line back to close the ring segment.
            RotatedFrame holeBounds = new RotatedFrame(innerBounds , angle + angle2 , -angle2);
            path.naf(bounds.aipo() , holeBounds.aipv());
            path.nag(holeBounds);
            path.naf(holeBounds.aipo() , bounds.aipv());
        }
        path.nag(true);
        shape.hwi(path);
        return shape;
    }

    private static float[] CalculatePointPercent(SeriesData series)
    { 
        // One entry per alnc() point. Each value is cast to NumericValue, and any other kind
        // throws on the cast.
        float[] result = new float[series.alnc()];
        for ( int i = 0 ; i < series.alnc() ; i++ )
        {
            result[i] = ( float ) ( ( NumericValue )
                    series.alna().anzm(i) )
                    .afcm();
        }
        return result;
    }

    private static float GetAverageAngle(float[] percent)
    {
        float total = 0;
        for ( int i = 0 ; i < percent.Length ; i++ )
        {
            total += percent[i];
        } 
        return (total == 0f) ? 0f : 360f / total;
    }
}
