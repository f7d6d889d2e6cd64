/*
 * Draws a stock chart on an axis plane. The main draw call first runs ᜅ() against the plane, then
 * CollectSeries fills the open, high, low and close slots by series name, computing each one's
 * points and a bar width. When both high and low series are found, the two-argument ᜃ (only if
 * chartData.ᜁ() is true) and ᜂ run. After that comes one up-down bar per index, then lines and
 * markers for each found series. Legend entries are built for every series, and the slot fields
 * keep whatever CollectSeries last assigned.
 */
using System;
using System.Collections;
using System.Drawing;

internal class StockChartRenderer : sprᮔ
{
    private readonly rp chartData;
    private float barWidth;
    private sprᬅ closeSeries;
    private PointF[] closePoints;
    private sprᬅ highSeries;
    private PointF[] highPoints;
    private sprᬅ lowSeries;
    private PointF[] lowPoints;
    private sprᬅ openSeries;
    private PointF[] openPoints;

    public StockChartRenderer(sprᷯ chart): base(chart)
    {
        // The chart must be an rp; any other type throws InvalidCastException here.
        chartData = (rp) chart;
    }

    /// <summary>
    /// Null until CollectSeries finds a series matching the high name; ᜃ() behaves the same way for
    /// the low series.
    /// </summary>
    protected override sprᬅ ᜂ()
    {
        return highSeries;
    }

    protected override sprᬅ ᜃ()
    {
        return lowSeries;
    }

    internal override void ᜀ(IChartPlane plane, ChartContext2 context)
    {
        ᜅ().ᜀ(plane, context);
        // Stock charts need an sprᬁ plane; a polar or other plane passed here throws
        // InvalidCastException.
        sprᬁ axisPlane = (sprᬁ) plane;
        CollectSeries(axisPlane);
        if (ᜂ() != null && ᜃ() != null)
        {
            if (chartData.ᜁ())
            {
                ᜃ(axisPlane, context);
            }
            ᜂ(axisPlane, context);
        }
        // Bars are drawn for indexes 0 to dig() - 1. When open and close series both exist, their
        // point arrays must hold at least dig() points.
        for (int index = 0; index < chartData.dig(); index++)
        {
            DrawUpDownBar(index, context);
        }
        DrawSeries(openPoints, openSeries, context);
        DrawSeries(closePoints, closeSeries, context);
        DrawSeries(highPoints, highSeries, context);
        DrawSeries(lowPoints, lowSeries, context);
    }

    protected override void ᜀ(sprᬍ legend, ChartContext2 context)
    {
        ᜁ(legend, context);
    }

    /// <summary>
    /// Adds one legend node per series, including series whose names matched no slot, keyed by the
    /// series name ᜇ().
    /// </summary>
    protected override void ᜁ(sprᬍ legend, ChartContext2 context)
    {
        IEnumerator enumerator;
        IDisposable idisposable;
        enumerator = chartData.ᜎ().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprᬅ next = (sprᬅ)enumerator.Current;
                DocumentNode node = sprᬮ.ᜀ(next.ᜊ(), next.ᜅ().ᜁ(), legend.ᜇ(), context);
                legend.ᜀ((sprᯩ)node, next.ᜇ());
            }
        }
        finally
        {
            idisposable = enumerator as IDisposable;
            if (idisposable != null)
            {
                idisposable.Dispose();
            }
        }
    }

    private void DrawUpDownBar(int index, ChartContext2 context)
    {
        if (closeSeries != null && openSeries != null)
        {
            DrawBar(openPoints[index], closePoints[index], barWidth, chartData.ᜄ(), context);
        }
    }

    /// <summary>
    /// Builds a rectangle of the given width, centred horizontally on start.X, starting at start.Y
    /// with height end.Y - start.Y. For example, start (100, 200), end (100, 150) and width 10 give
    /// x 95, y 200 and height -50. A negative height selects the ᜆ() shape and barFormat.ᜀ() style;
    /// otherwise ᜀ() and ᜁ() are used. A default SeriesStyle is used when barFormat is null.
    /// </summary>
    internal static void DrawBar(PointF start, PointF end, float width, sprᤇ barFormat, ChartContext2 context)
    {
        float num;
        float x;
        float y;
        RectangleF bounds;
        ThemedShapeBase shape;
        SeriesStyle style;
        sprḖ path;
        num = end.Y - start.Y;
        x = start.X - width / 2f;
        y = start.Y;
        bounds = new RectangleF(x, y, width, num);
        shape = (num < 0f) ? context.StyleResolver().ᜆ() : context.StyleResolver().ᜀ();
        style = new SeriesStyle();
        if (barFormat != null)
        {
            style = (num < 0f) ? barFormat.ᜀ() : barFormat.ᜁ();
        }
        path = sprḖ.FromRectangleSegment(bounds);
        sprᾫ.AppendElements(path, style, shape, 0);
        context.CurrentState().Add3((sprᯩ)path);
    }

    /// <summary>
    /// Absent series are skipped. Otherwise line drawing comes first, then markers built from the
    /// same points are handed to ᜀ.
    /// </summary>
    private void DrawSeries(PointF[] points, sprᬅ series, ChartContext2 context)
    {
        sprᢛ[] markers;
        if (series != null)
        {
            spr᠘.ᜁ(points, context, series, false, false);
            spr᠘.ᜀ(points, context, series);
            markers = sprᢛ.ᜀ(series, (sprᷯ)chartData, context, points);
            this.ᜀ(markers);
        }
    }

    private void CollectSeries(sprᬁ plane)
    {
        sprᬅ next;
        string name;
        IEnumerator enumerator;
        IDisposable idisposable;
        enumerator = chartData.ᜎ().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                next = (sprᬅ)enumerator.Current;
                if ((name = next.ᜇ()) == null)
                {
                    continue;
                }
                // Each name is compared with a string returned by PdfNamedAction.b. The first
                // matching branch wins, and a later series with a matching name replaces the
                // earlier one in that slot.
                if (name == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    openSeries = next;
                    openPoints = plane.ᜀ(openSeries);
                }
                else if (name == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    highSeries = next;
                    highPoints = plane.ᜀ(highSeries);
                }
                else if (name == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    lowSeries = next;
                    lowPoints = plane.ᜀ(lowSeries);
                }
                else if (name == LanvoDex.Actions.PdfNamedAction.b("", 12))
                {
                    closeSeries = next;
                    closePoints = plane.ᜀ(closeSeries);
                }
            }
        }
        finally
        {
            idisposable = enumerator as IDisposable;
            if (idisposable != null)
            {
                idisposable.Dispose();
            }
        }
        // A value of 0 is passed to the plane when chartData.ᜄ() is null.
        barWidth = plane.ᜀ(1, (chartData.ᜄ() != null) ? chartData.ᜄ().ᜃ() : 0);
    }
}
