/*
 * Draws a polar chart on a square plot whose radius is half the smaller of ᜢ() and ᜤ(). Each
 * category gets an equal share of 360 degrees, and values along jso are scaled to the radius.
 * ToChartPoint turns a category and value pair into a point by building an arc around Center.
 * DrawSeries, DrawGridLines and DrawLabel all place their output through that one mapping.
 * ComputeBounds first grows the margins jsu, jsw, jsx and jst from the sizes of the category
 * labels, and Center then offsets the plot by jsu and jsx.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartRendererBase
{
    #region 构造

    internal PolarChartRenderer ( ṋ primaryAxis, ṋ secondaryAxis, ChartLayout layout, RectangleF bounds, Boolean flag )
        : base ( primaryAxis, secondaryAxis, layout, bounds )
    {
        this.ᜂ ( flag );
    }

    #endregion

    #region 图表布局类型

    public override DmlChartPlaneType PlaneType ()
    {
        return DmlChartPlaneType.Polar;
    }

    #endregion

    #region 图表区域半径

    /// <summary>
    /// Takes half the smaller of ᜢ() and ᜤ(): with 300 and 200 the radius is 100, so the circle
    /// fits both dimensions.
    /// </summary>
    internal Single Radius ()
    {
        if ( this.ᜢ () <= this.ᜤ () )
        {
            return this.ᜢ () / 2;
        }

        return this.ᜤ () / 2;
    }

    #endregion

    #region 刻度

    /// <summary>
    /// Splits the radius evenly over the gaps between jso's ticks: a radius of 100 with 5 ticks
    /// gives 25. A single tick divides by zero.
    /// </summary>
    private Single TickSpacing ()
    {
        return this.Radius () / ( jso.ghs ().Length - 1 );
    }

    private Int32 LabelInterval ()
    {
        return ChartMath.ᜀ ( this.TickSpacing (), jso.ghq (), jsj );
    }

    /// <summary>
    /// Gives the pixels per value unit: a radius of 100 and jso.ght() of 50 give 2.
    /// </summary>
    private Single ValueScale ()
    {
        return this.Radius () / jso.ght ();
    }

    #endregion

    #region 计算

    /// <summary>
    ///     求得分类轴的刻度间的夹角。
    /// </summary>
    private Single CategoryAngle ()
    {
        // With jsh.ght() of 6, each category is 60 degrees apart.
        return 360f / jsh.ght ();
    }

    /// <summary>
    ///     计算指定的点相对于区域左顶点的偏移值。
    /// </summary>
    /// <param name="categoryValue">
    ///     分类轴上的值
    /// </param>
    /// <param name="value">
    ///     数值轴上的值
    /// </param>
    public override PointF PolarToPoint ( Single categoryValue, Single value )
    {
        Single category;
        Single amount;

        // The jsp flag decides whether the arguments are passed through as given or swapped before
        // mapping. Grid lines go through this method, so they follow the same choice.
        if ( this.jsp )
        {
            category = categoryValue;
            amount = value;
        }
        else
        {
            category = value;
            amount = categoryValue;
        }

        return this.ToChartPoint ( category, amount );
    }

    /// <summary>
    ///     求得图表中心点指定角度和所在半径的点相对于区域左顶点的偏移值。
    /// </summary>
    /// <param name="category">
    ///     分类轴上的值
    /// </param>
    /// <param name="value">
    ///     数值轴上的值
    /// </param>
    private PointF ToChartPoint ( Single category, Single value )
    {
        // Both coordinates are shifted by their axis's ᜋ() before scaling, so that origin maps to
        // angle 0 and length 0.
        category -= jsh.ᜋ ();
        value -= jso.ᜋ ();

        // When MathUtil.ᜀ accepts the shifted value, the center is returned directly and no arc is
        // built.
        if ( MathUtil.ᜀ ( ( Double ) value ) )
        {
            return this.Center ();
        }

        Single angle = category * this.CategoryAngle ();
        Single length = value * this.ValueScale ();
        PointF center = this.Center ();

        // The square has side 2 × length around the center, and the arc starts at -90 degrees and
        // sweeps the category angle.
        RectangleF rect = new RectangleF ( center.X - length, center.Y - length, length * 2, length * 2 );
        ArcGeometry arc = new ArcGeometry ( rect, -90, angle );
        return arc.ᜀ ();
    }

    public override PointF Center ()
    {
        // The offsets jsu and jsx come from ComputeBounds and BalanceMargins, so the center moves
        // when those margins change.
        return new PointF ( this.jsu + this.ᜢ () / 2, this.jsx + this.ᜤ () / 2 );
    }

    #endregion

    #region 绘制

    protected override void DrawSeries ()
    {
        PointF center = this.Center ();

        ᵳ[] items = jsh.ghs ();

        for ( Int32 i = 0; i < items.Length; i++ )
        {
            ᵳ item = items[i];
            // Each category gets a line from the center to the point at jso.ghu(), and the item is
            // then passed to ᜁ with false.
            PointF end = this.ToChartPoint ( item.ᜀ (), jso.ghu () );

            this.ᜀ ( center, end, jso.ᜊ () );
            this.ᜁ ( item, false );
        }
    }

    protected override void DrawAxisLabels ()
    {
        for ( Int32 i = 0; i < jso.ghs ().Length; i++ )
        {
            // Skips ticks whose index is not a multiple of LabelInterval(); for example, an
            // interval of 2 keeps indexes 0, 2 and 4.
            if ( i % this.LabelInterval () != 0 )
            {
                continue;
            }

            this.ᜁ ( jso.ghs ()[i], true );
        }
    }

    protected override void DrawLabel ( ᵳ item, Boolean isValueLabel )
    {
        // Value labels sit on the jsh.ghu() spoke at their own value, while category labels sit at
        // jso.ghu() on their own spoke.
        ṋ axis = isValueLabel ? jso : jsh;
        Single category = isValueLabel ? jsh.ghu () : item.ᜀ ();
        Single value = isValueLabel ? item.ᜀ () : jso.ghu ();

        PointF anchor = this.ToChartPoint ( category, value );
        PointF location = anchor;
        LabelRenderer label = item.ᜀ ( jsj.ᜆ (), axis.ghq (), axis.ᜊ (), jsj );

        if ( isValueLabel )
        {
            RectangleF size = label.ᜁ ();
            // Value labels are right-aligned jsl to the left of the anchor and centered vertically
            // on it.
            location = new PointF ( anchor.X - ( size.Width + this.jsl ), anchor.Y - size.Height / 2 );
        }
        else
        {
            Single angle = ( item.ᜀ () - jsh.ᜋ () ) * this.CategoryAngle ();

            // Category labels are placed by angle: centered above at 0, to the right for 0 to 180,
            // centered below at 180, and to the left for 180 to 360. Any other angle leaves the
            // label at the anchor.
            if ( angle == 0 )
            {
                RectangleF size = label.ᜁ ();
                location = new PointF ( anchor.X - size.Width / 2, anchor.Y - ( size.Height + this.jsk ) );
            }
            else if ( angle > 0 && angle < 180 )
            {
                RectangleF size = label.ᜁ ();
                location = new PointF ( anchor.X + this.jsk, anchor.Y - size.Height / 2 );
            }
            else if ( angle == 180 )
            {
                RectangleF size = label.ᜁ ();
                location = new PointF ( anchor.X - size.Width / 2, anchor.Y + this.jsk );
            }
            else if ( angle > 180 && angle < 360 )
            {
                RectangleF size = label.ᜁ ();
                location = new PointF ( anchor.X - size.Width - this.jsk, anchor.Y - size.Height / 2 );
            }
        }

        label.ᜀ ().ᜀ ().ᜀ ( location.X, location.Y );
        this.jsj.ᜄ ().ᜁ ( ( DrawingElement ) label.ᜀ () );
    }

    protected override void ResetState ()
    {
    }

    protected override void DrawLabels ()
    {
        // The pass for ᜥ()/ᜩ() runs before the major pass, and each runs only when its style is
        // non-null.
        if ( jso.ᜩ () != null )
        {
            this.DrawGridLines ( false );
        }

        if ( jso.ghl () != null )
        {
            this.DrawGridLines ( true );
        }
    }

    private void DrawGridLines ( Boolean major )
    {
        ᵳ[] ticks = major ? jso.ghs () : jso.ᜥ ();
        ᵷ style = major ? jso.ghl () : jso.ᜩ ();

        for ( Int32 i = 0; i < ticks.Length; i++ )
        {
            ᵳ tick = ticks[i];
            // Each tick becomes a polygon with one vertex per category, all at the tick's value.
            PointF[] points = new PointF[jsh.ghs ().Length];

            for ( Int32 j = 0; j < jsh.ghs ().Length; j++ )
            {
                ᵳ category = jsh.ghs ()[j];
                PointF point = this.PolarToPoint ( category.ᜀ (), tick.ᜀ () );
                points[j] = point;
            }

            this.ᜁ ( points, style, major );
        }
    }

    protected override void ComputeBounds ()
    {
        // The top margin is set outright to jss + jsk, while the other margins only grow through
        // Math.Max.
        Single top = jss + jsk;
        jsx = top;

        ᵳ[] items = jsh.ghs ();

        for ( Int32 i = 0; i < items.Length; i++ )
        {
            ᵳ item = items[i];
            Single angle = ( item.ᜀ () - jsh.ᜋ () ) * this.CategoryAngle ();

            Double radians = MathUtil.ᜄ ( angle );

            LabelRenderer label = item.ᜀ ( jsj.ᜆ (), jsh.ghq (), jsh.ᜊ (), jsj );
            Single width = label.ᜁ ().Width + jsk;

            // Labels at 0 and 180 degrees are centered on their spoke, so half their width beyond
            // the radius is needed on both sides.
            if ( angle == 0 || angle == 180 )
            {
                jsu = System.Math.Max ( jsu, width / 2 - this.Radius () );
                jsw = System.Math.Max ( jsw, width / 2 - this.Radius () );
            }

            // The label width counts less when the spoke is off the horizontal: with |sin| = 1 the
            // full width counts, and with |sin| = 0.5 and a radius of 100, 50 units are
            // subtracted.
            Single overhang = width - ( this.Radius () - ( Single ) System.Math.Abs ( System.Math.Sin ( radians ) ) * this.Radius () );

            if ( angle > 0 && angle < 180 )
            {
                jsw = System.Math.Max ( jsw, overhang );
            }
            else if ( angle > 180 && angle < 360 )
            {
                jsu = System.Math.Max ( jsu, overhang );
            }

            Single bottom = top - ( this.Radius () + ( Single ) System.Math.Cos ( radians ) * this.Radius () );
            jst = System.Math.Max ( jst, bottom );
        }

        // Runs after all labels have raised the margins, so it only widens margins that are still
        // small.
        this.BalanceMargins ();
    }

    private void BalanceMargins ()
    {
        Single horizontal = ( this.jsr.Width - this.Radius () * 2 ) / 2;
        Single vertical = ( this.jsr.Height - this.Radius () * 2 ) / 2;

        // A pair is reset only when both sides fall below the slack: a width of 300 and a radius
        // of 100 give 50 on each side, which centers the circle.
        if ( jsu < horizontal && jsw < horizontal )
        {
            jsu = horizontal;
            jsw = horizontal;
        }
        if ( jsx < vertical && jst < vertical )
        {
            jsx = vertical;
            jst = vertical;
        }
    }

    #endregion
}
