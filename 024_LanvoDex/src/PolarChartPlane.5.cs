/*
 * Lays out and draws a polar chart plane, where category values become angles around a circle and
 * value-axis values become distances from its centre. ToPoint and PolarToPoint turn data
 * coordinates, measured from each scale's minimum, into points on a circle of Radius centred in
 * the plot area, with angle zero at the top. ComputeBounds grows the margins to fit the category
 * labels, and ClampMargins then centres the circle in the bounds. Prepare draws gridlines as
 * polygons through every category spoke, CreateSeriesGroup draws the spokes with their category
 * labels, and CreatePointGroup draws the value labels.
 */
using System;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlaneBase
{
    internal PolarChartPlane( ChartAxesPair axes, ChartAxisOptions options, RectangleF bounds, bool swapAxes )
        : base( axes.CategoryAxis(), axes.ValueAxis(), options, bounds, swapAxes  )
    {
        Initialize();
    }

    public override PointF ToPoint( float x, float y )
    {
        float len;
        
        // With swapped axes, x is the angle and y the radius; otherwise y is the angle and x the
        // radius.
        switch ( axesSwapped ? 1 : 0 )
        {
            case 1: len = y; break;
            default: len = x; break;
        }
        float ang = axesSwapped ? x : y;
        return PolarToPoint( ang, len );
    }

    private PointF PolarToPoint( float angle, float length )
    {
        // Shifting by each scale's minimum places the category minimum at angle zero and the value
        // minimum at the centre.
        angle -= this.categoryAxis.Scale().Minimum();
        length -= this.valueAxis.Scale().Minimum();

        // A zero radius returns the centre at once rather than building a zero-size ellipse.
        if ( AngleConverter.IsZero( length ) )
        {
            return Center();
        }

        // Example: a category span of 4 gives 90 degrees per unit, and a value span of 10 with
        // Radius 100 gives 10 per unit.
        float ang = angle * DegreesPerUnit;
        float len = length * RadiusPerUnit;

        var ctr = Center();
        var rect = new RectangleF( ctr.X - len, ctr.Y - len, len * 2, len * 2 );
        // The arc starts at -90 degrees, the top of the circle, and sweeps ang degrees; its end
        // point is the result.
        var ellipse = new EllipseArc( rect, -90.0, ang );
        return ellipse.EndPoint();
    }

    public override PointF Center()
    {
        return new PointF( leftMargin + PlotWidth() / 2, topMargin + PlotHeight() / 2 );
    }
    protected override AxisLabel CreateSeriesGroup()
    {
        var ctr = this.Center();
        var ret = new AxisLabel();
        this.renderContext.BeginGroup( ret );
        // Each major category point gets one spoke, running from the centre to the value-axis
        // maximum in the value axis's line format, followed by its label.
        foreach ( var lb in this.categoryAxis.Scale().MajorPoints() )
        {   
            var ang = this.PolarToPoint( lb.Value(), this.valueAxis.Scale().Maximum() );
            this.DrawLine( ctr, ang, this.valueAxis.LineFormat() );
            this.DrawLabel( lb, false );
        }

        this.renderContext.EndGroup();
        return ret;
    }

    protected override AxisLabel CreatePointGroup()
    {
        var ret = new AxisLabel();
        this.renderContext.BeginGroup( ret );
        for ( int i = 0; i < this.valueAxis.Scale().MajorPoints().Length; i++ )
        {
            // Only every LabelStep-th value tick is labelled: a step of 2 labels ticks 0, 2 and 4.
            if ( i % this.LabelStep != 0 ) continue;
            this.DrawLabel( this.valueAxis.Scale().MajorPoints()[ i ], true );
        }
        this.renderContext.EndGroup();
        return ret;
    }

    protected override void DrawDataLabel( ChartPoint point, bool isValueLabel )
    {
        AxisModel axis = isValueLabel ? this.valueAxis : this.categoryAxis;
        // Value labels sit on the spoke at the category maximum's angle at the point's radius;
        // category labels sit on the outer rim at the point's angle.
        float angleValue = isValueLabel ? this.categoryAxis.Scale().Maximum() : point.Value();
        float radiusValue = isValueLabel ? point.Value() : this.valueAxis.Scale().Maximum();
        var pt = this.PolarToPoint( angleValue, radiusValue );

        PointF lp = pt;
        var lb = point.CreateLabel( this.renderContext.FontProvider(), axis.TextFormat(), axis.LineFormat(), this.renderContext );
        if ( isValueLabel )
        {
            lp = new PointF( pt.X - ( lb.Bounds().Width + this.valueAxis.LabelOffset() ), pt.Y - lb.Bounds().Height / 2 );
        }
        else
        {
            // Category labels are pushed outward by quadrant: centred above at 0, to the right
            // between 0 and 180, centred below at 180, and to the left between 180 and 360. Any
            // other angle, such as exactly 360, leaves the label's corner at the point.
            float ang = ( point.Value() - this.categoryAxis.Scale().Minimum() ) * this.DegreesPerUnit;
            if ( ang == 0 )
                lp = new PointF( pt.X - lb.Bounds().Width / 2, pt.Y - ( lb.Bounds().Height + this.categoryAxis.LabelOffset() ) );
            else if ( ang > 0 && ang < 180 )
                lp = new PointF( pt.X + this.categoryAxis.LabelOffset(), pt.Y - lb.Bounds().Height / 2 );
            else if ( ang == 180 )
                lp = new PointF( pt.X - lb.Bounds().Width / 2, pt.Y + this.categoryAxis.LabelOffset() );
            else if ( ang > 180 && ang < 360 )
                lp = new PointF( pt.X - lb.Bounds().Width - this.categoryAxis.LabelOffset(), pt.Y - lb.Bounds().Height / 2 );
        }

        lb.Element().Transform().Translate( lp.X, lp.Y );
        this.renderContext.CurrentGroup().Add( lb.Element() );
    }

    protected override void ResetState()
    {
    }

    protected override void Prepare()
    {
        // Minor gridlines are drawn first, so major ones are drawn over them.
        if ( valueAxis.MinorGridlines() != null )
            this.DrawGridLines( false );
        if ( valueAxis.MajorGridlines() != null )
            this.DrawGridLines( true );
    }

    private void DrawGridLines( bool major )
    {
        var lbs = major ? valueAxis.Scale().MajorPoints() : valueAxis.Scale().MinorPoints();
        var format = major ? valueAxis.MajorGridlines() : valueAxis.MinorGridlines();

        // Each value tick becomes a polygon that joins its radius on every category spoke, which
        // forms a web rather than circles.
        foreach ( var lb in lbs )
        {
            var lps = new PointF[ categoryAxis.Scale().MajorPoints().Length ];
            for ( int i = 0; i < categoryAxis.Scale().MajorPoints().Length; i++ )
            {
                var pt = this.PolarToPoint( categoryAxis.Scale().MajorPoints()[ i ].Value(), lb.Value() );
                lps[ i ] = pt;
            }
            this.DrawGridPolygon( lps, format, major );
        }
    }

    protected override void ComputeBounds()
    {
        // The top margin holds the label at angle zero, which needs the category label height plus
        // the offset.
        float wd = categoryAxis.LabelHeight() + categoryAxis.LabelOffset();
        this.topMargin = wd;
        var lbs = categoryAxis.Scale().MajorPoints();

        for (int i = 0; i < lbs.Length; i++)
        {
            var lb = lbs[ i ];
            var ang = (lb.Value() - this.categoryAxis.Scale().Minimum()) * DegreesPerUnit;
            var nAng = AngleConverter.ToRadians( ang );
            var lbrd = lb.CreateLabel( this.renderContext.FontProvider(), this.categoryAxis.TextFormat(), this.categoryAxis.LineFormat(), this.renderContext );
            float lbWidth = lbrd.Bounds().Width + this.categoryAxis.LabelOffset();

            if ( ang == 0 || ang == 180 )
            {
                // A label at 0 or 180 degrees is centred on the spoke, so it overhangs the circle
                // sideways by half its width minus the radius.
                this.leftMargin = Math.Max( this.leftMargin, lbWidth / 2 - this.Radius );
                this.rightMargin = Math.Max( this.rightMargin, lbWidth / 2 - this.Radius );
            }

            // The gap between the label point and the circle's side is Radius minus Radius times
            // |sin|. At 30 degrees with Radius 100 the gap is 50, so a label 70 wide needs a
            // margin of 20.
            float loc = lbWidth - ( this.Radius - ( float ) Math.Abs( Math.Sin( nAng ) ) * this.Radius );
            if ( ang > 0 && ang < 180 )
                this.rightMargin = Math.Max( this.rightMargin, loc );
            else if ( ang > 180 && ang < 360 )
                this.leftMargin = Math.Max( this.leftMargin, loc );

            // At 180 degrees the cosine is -1, so the bottom margin needs the full label height
            // plus offset; near the top the value goes negative, and the Max keeps the earlier
            // margin.
            float bottom = wd - ( this.Radius + ( float ) Math.Cos( nAng ) * this.Radius );
            this.bottomMargin = Math.Max( this.bottomMargin, bottom );
        }

        this.ClampMargins();
    }

    private void ClampMargins()
    {
        if ( Radius < 0 )
        {
            this.leftMargin = 0;
            this.rightMargin = 0;
            this.topMargin = 0;
            this.bottomMargin = 0;
        }

        // Each value is half the space left over after the circle's diameter. When both margins on
        // an axis fall below it, both are raised to it, which centres the circle: width 400 with
        // Radius 150 gives 50 on each side.
        float newHW = ( bounds.Width - Radius * 2 ) / 2;
        float newHH = ( bounds.Height - Radius * 2 ) / 2;
        if ( leftMargin < newHW && rightMargin < newHW )
        {
            this.leftMargin = newHW;
            this.rightMargin = newHW;
        }
        if ( this.topMargin < newHH && this.bottomMargin < newHH )
        {
            this.topMargin = newHH;
            this.bottomMargin = newHH;
        }
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    internal float Radius
    {
        // Taking half the smaller plot dimension makes the circle fit both directions.
        get { return PlotWidth() > PlotHeight() ? PlotHeight() / 2 : PlotWidth() / 2; }
    }

    private float LabelSpacing
    {
        // This is the distance between value ticks along a spoke: 6 major points with Radius 100
        // give 20.
        get { return Radius / ( this.valueAxis.Scale().MajorPoints().Length - 1 ); }
    }

    private int LabelStep
    {
        get { return ChartMath.ComputeLabelStep( LabelSpacing, this.valueAxis.TextFormat(), this.renderContext ); }
    }

    private float RadiusPerUnit
    {
        get { return Radius / this.valueAxis.Scale().Span(); }
    }

    private float DegreesPerUnit
    {
        // A full turn is spread over the category span, so a span of 5 gives 72 degrees per unit.
        get { return 360f / this.categoryAxis.Scale().Span(); }
    }
}
