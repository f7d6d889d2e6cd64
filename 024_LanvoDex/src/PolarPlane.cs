using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlane : ChartPlaneBase
{
    internal PolarPlane(Axis firstAxis, Axis secondAxis, ChartPlaneContext context, RectangleF bounds, bool flag)
        : base(firstAxis, secondAxis, context, bounds)
    {
        ᜂ(flag);
    }

    public override DmlChartPlaneType PlaneKind()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half the smaller of ᜢ() and ᜤ(), so the circle fits both ways; for example, 200 and 150 give
    /// 75.
    /// </summary>
    internal float Radius()
    {
        return (ᜢ() > ᜤ()) ? (ᜤ() / 2.0f) : (ᜢ() / 2.0f);
    }

    /// <summary>
    /// Splits the radius evenly between the gaps of lim's tick list; five ticks over a radius of 80
    /// give 20 per gap.
    /// </summary>
    private float LabelSpacing()
    {
        return Radius() / (lim.him().Length - 1.0f);
    }

    private int LabelInterval()
    {
        return NumericHelper.ᜀ(LabelSpacing(), lim.hik(), lih);
    }

    private float RadiusPerUnit()
    {
        return Radius() / lim.hin();
    }

    /// <summary>
    /// Each category gets an equal slice of the full turn, so four categories are 90 degrees apart.
    /// </summary>
    private float DegreesPerCategory()
    {
        return 360.0f / lif.hin();
    }

    public override PointF ToPlanePoint(float x, float y)
    {
        var category = default(float); var value = default(float);

        // lin decides which incoming coordinate is the category and which is the value.
        if (lin)
        {
            category = x;
            value = y;
        }
        else
        {
            category = y;
            value = x;
        }

        return ToPolarPoint(category, value);
    }

    private PointF ToPolarPoint(float category, float value)
    {
        // Both inputs are shifted by their axis's ᜋ() first, so that value sits at the centre and
        // that category sits at the starting angle.
        category -= lif.ᜋ();
        value -= lim.ᜋ();

        if (MathUtil.ᜀ(value))
        {
            return Center();
        }

        // The arc starts at -90 degrees, so the first category points straight up; a shifted
        // category of 2 with 90 degrees each sweeps 180 degrees.
        var angle = category * DegreesPerCategory();
        var distance = value * RadiusPerUnit();
        var center = Center();
        var circle = new RectangleF(center.X - distance, center.Y - distance, distance * 2, distance * 2);

        var arc = new ArcGeometry(circle, -90.0, angle);

        return arc.ᜀ();
    }

    public override PointF Center()
    {
        return new PointF(lis + ᜢ() / 2.0f, liv + ᜤ() / 2.0f);
    }

    protected override void DrawSeries()
    {
        var center = Center();
        var items = lif.him();

        // Draws one spoke per category, from the centre out to lim.hio() on that category, and
        // then draws that category's label.
        for (var i = 0; i < items.Length; i++)
        {
            var item = items[i];
            var end = ToPolarPoint(item.ᜀ(), lim.hio());

            ᜀ(center, end, lim.ᜊ());
            ᜁ(item, false);
        }
    }

    protected override void DrawCategories()
    {
        for (var i = 0; i < lim.him().Length; i++)
        {
            // Only every LabelInterval()-th value label is drawn, and index 0 always passes.
            if ((i % LabelInterval()) != 0)
            {
                continue;
            }

            ᜁ(lim.him()[i], true);
        }
    }

    protected override void DrawItem(ChartSeriesItem item, bool onValueAxis)
    {
        var axis = onValueAxis ? lim : lif;
        var category = onValueAxis ? lif.hio() : item.ᜀ();
        var value = onValueAxis ? item.ᜀ() : lim.hio();

        var anchor = ToPolarPoint(category, value);
        var position = anchor;

        var label = item.ᜀ(lih.ᜆ(), axis.hik(), axis.ᜊ(), lih);

        // Value labels sit to the left of their point and are centred on it vertically.
        if (onValueAxis)
        {
            position.X = anchor.X - (label.ᜁ().Width + lij);
            position.Y = anchor.Y - label.ᜁ().Height / 2;
        }
        else
        {
            var angle = (item.ᜀ() - lif.ᜋ()) * DegreesPerCategory();

            // Category labels go above the point at 0 degrees, to the right between 0 and 180,
            // below at exactly 180, and to the left between 180 and 360. Any other angle leaves
            // the label at the point.
            if (angle == 0)
            {
                position.X = anchor.X - label.ᜁ().Width / 2;
                position.Y = anchor.Y - (label.ᜁ().Height + lii);
            }
            else if (angle > 0 && angle < 180)
            {
                position.X = anchor.X + lii;
                position.Y = anchor.Y - label.ᜁ().Height / 2;
            }
            else if (angle == 180)
            {
                position.X = anchor.X - label.ᜁ().Width / 2;
                position.Y = anchor.Y + lii;
            }
            else if (angle > 180 && angle < 360)
            {
                position.X = anchor.X - label.ᜁ().Width - lii;
                position.Y = anchor.Y - label.ᜁ().Height / 2;
            }
        }

        label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        lih.ᜄ().ᜁ(label.ᜀ());
    }

    protected override void ResetLayout()
    {
    }

    protected override void DrawLabels()
    {
        // The minor grid (style ᜩ) is drawn before the major grid (style hif).
        if (lim.ᜩ() != null)
        {
            DrawGridLines(false);
        }

        if (lim.hif() != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool major)
    {
        var ticks = major ? (lim.him()) : (lim.ᜥ());
        var style = major ? (lim.hif()) : (lim.ᜩ());

        // Each tick becomes a closed web that joins that tick's value on every category spoke,
        // rather than a circle.
        for (int i = 0; i < ticks.Length; i++)
        {
            var tick = ticks[i];
            var points = new PointF[lif.him().Length];

            for (int j = 0; j < lif.him().Length; j++)
            {
                var item = lif.him()[j];
                var point = ToPolarPoint(item.ᜀ(), tick.ᜀ());

                points[j] = point;
            }

            ᜁ(points, style, major);
        }
    }

    protected override void MeasureLayout()
    {
        // The top offset is restarted from liq plus lii, but the side and bottom margins only ever
        // grow through Math.Max.
        var top = liq + (lii); liv = top;
        var items = lif.him();

        for (var i = 0; i < items.Length; i++)
        {
            var item = items[i];
            var angle = (item.ᜀ() - lif.ᜋ()) * DegreesPerCategory();
            var radians = MathUtil.ᜄ(angle);

            var label = item.ᜀ(lih.ᜆ(), lif.hik(), lif.ᜊ(), lih);
            var width = label.ᜁ().Width + (lii);

            if (angle == 0 || angle == 180)
            {
                lis = Math.Max(lis, width / 2 - (Radius()));
                liu = Math.Max(liu, width / 2 - (Radius()));
            }

            // A label facing sideways overhangs by its whole width. At 30 degrees with a radius of
            // 100, half the radius is used up, so the overhang is width - 50.
            var overhang = width - (Radius() - ((float)Math.Abs(Math.Sin(radians)) * Radius()));

            if (angle > 0 && angle < 180)
            {
                liu = Math.Max(liu, overhang);
            }
            else if (angle > 180 && angle < 360)
            {
                lis = Math.Max(lis, overhang);
            }

            // At 180 degrees the cosine is -1, so this gives top itself; with top at 20, lir
            // reaches at least 20.
            var bottom = (top) - ((Radius()) + ((float)Math.Cos(radians) * Radius()));

            lir = Math.Max(lir, bottom);
        }

        BalanceMargins();
    }

    private void BalanceMargins()
    {
        var horizontal = (lip.Width - Radius() * 2) / 2;
        var vertical = (lip.Height - Radius() * 2) / 2;

        // When both margins on an axis are below the slack left by the circle, both are raised to
        // that slack to centre the circle; a width of 300 with a radius of 100 gives 50 on each
        // side.
        if (lis < horizontal && liu < horizontal)
        {
            lis = horizontal;
            liu = horizontal;
        }

        if (liv < vertical && lir < vertical)
        {
            liv = vertical;
            lir = vertical;
        }
    }
}
