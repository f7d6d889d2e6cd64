/*
 * Draws bar and column plots. RenderPlot picks stacked drawing for stacked groupings and clustered
 * drawing for all others, then draws the data table. Each path first sets the shared barWidth
 * field and then turns every series point into a plot position. DrawBar uses barWidth, through
 * ComputeBarBounds, to build a rectangle that is drawn and then used to lay out the data label. In
 * stacked mode a per-category baseline array links the series, so series order decides which bar
 * sits on which.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarChartRenderer : ChartRendererBase {
    private BarChart2 chart;
    private float barWidth;

    public BarChartRenderer(ChartModel A_0) : base(A_0) { chart = (BarChart2) A_0; }

    private BarDirection Direction { get { return chart.ibe; } }

    internal override void RenderPlot(ChartCanvas A_0, ChartRenderContext A_1) {
        Grouping a = chart.ibh;
 if ((a == Grouping.Clustered) || (a == Grouping.Standard)) {
    this.DrawClustered((CartesianPlaneRenderer) A_0, A_1);
} else if ((a == Grouping.Stacked) || (a == Grouping.PercentStacked)) {
   this.DrawStacked((CartesianPlaneRenderer) A_0, A_1);
} else {
   this.DrawClustered((CartesianPlaneRenderer) A_0, A_1);
}
        DataTable.ngf(A_0, A_1);
    }

    private void DrawClustered(CartesianPlaneRenderer A_0, ChartRenderContext A_1) {
        // Width of one bar when all series share a category slot side by side.
        barWidth = A_0.ComputeScaledSpan(chart.iau.Count, chart.ibf);

        // Base point for every clustered bar. It also stands in for a point with a missing value,
        // which gives a zero-size bar.
        PointF a = A_0.__n3d914f9348c9cc0ff8a79716();
 for (int b = 0; b < chart.iau.Count; b++) {
                    var c = (ChartSeries) chart.iau[b];
   for (int d = 0; d < c.aljt; d++) {
                       ChartValueBase e = c.aljq.anww(d);
                       ChartValueBase f = c.aljr.anww(d);

                       PointF m = (e == null || f == null)
                                     ? a
                                     : A_0.__nd59eced1ded07f84c145592f(
                                                                       e.__n5feceb66ffc86f38d952786c(),
                                                                       f.__n5feceb66ffc86f38d952786c());

                       PointF g = m;
                       // Passing the series count and the series index lets ComputeBarBounds place
                       // each series in its own sub-slot.
                       this.DrawBar(chart.iau.Count, b, d, a, g, c, A_1);
   }
}
    }

    private void DrawStacked(CartesianPlaneRenderer A_0, ChartRenderContext A_1) {
        // Stacked bars use a single slot, so the width is computed for one bar.
        barWidth = A_0.ComputeScaledSpan(1, chart.ibf);
        PointF[] a = CreateBaselines(chart, A_0);
        foreach (ChartSeries c in chart.iau) {
 for (int d = 0; d < c.aljt; d++) {
                    ChartValueBase e = c.aljq.anww(d);
                    ChartValueBase f = c.aljr.anww(d);

                    PointF g =
                        e != null && f != null ? A_0.__nd59eced1ded07f84c145592f(
                                                        e.__n5feceb66ffc86f38d952786c(),
                                                        f.__n5feceb66ffc86f38d952786c()) : a[d];

                    // Each bar runs from the category's current baseline to this series' point.
                    // The baseline then moves to that point, so the next series starts where this
                    // one ended. A missing value leaves the baseline unchanged.
                    this.DrawBar(1, 0, d, a[d], g, c, A_1);
                    a[d] = g;
   }
}
    }

    private static PointF[] CreateBaselines(BarChart2 A_0, CartesianPlaneRenderer A_1) {
        // One baseline per category, sized by chart.iba. Every baseline starts at the plot point
        // for axis value smc and zero.
        var a = new PointF[A_0.iba];
        PointF b = A_1.__nd59eced1ded07f84c145592f(
                                                   A_0.__nd4735e3a265e16eee03f5971.smc,
                                                   0);

        for (int c = 0; c < a.Length; c++) {
           a[c] = b;
        }
    
        return a;
    }

    private void DrawBar(int A_0, int A_1, int A_2, PointF A_3, PointF A_4,
                     ChartSeries A_5, ChartRenderContext A_6) {
        // The same rectangle is used for both the drawn shape and the label layout.
        RectangleF a = this.ComputeBarBounds(A_0, A_1, A_3, A_4);

        GraphicsPath2 b = GraphicsPath2.hvq(a);
        // The point index selects this point's entry in the series' alka list.
        AxisMath.afaa(b, A_5.alka[A_2].vyt,
                     (ChartSeriesBase) A_6.StyleResolver().nix, A_5.aljk);

        A_6.CurrentState().hvf(b);

        DataLabelLayout c =
            DataLabelLayout.Create(A_2, A_5, (ChartModel) chart, A_6, a, A_3, A_4);

        __n5feceb66ffc86f38d952786c(c);
    }

    private RectangleF ComputeBarBounds(int A_0, int A_1, PointF A_2, PointF A_3) {
        // a is the full slot width and b is this series' offset within it. When smh is set the
        // order is reversed. For 3 series of width 10, series 0 gets offset 0 normally and 20 when
        // reversed.
        float a = barWidth*A_0;
        float b;
 if (chart.__nd4735e3a265e16eee03f5971.smh) {
                       b = a - barWidth*(A_1 + 1);
          } else {
               b = barWidth*A_1;
 }    

        float c;
 // Columns are centred on the point's X. For X 50 with a slot of 30, the slot starts at 35, and
 // series 1 starts at 45.
 if (Direction == BarDirection.Column) {
                       c = A_3.X - a/2;
 } else {
    c = A_2.X;
}
        float d;
 if (Direction == BarDirection.Bar) {
                       // Bars are centred on the point's Y and offsets move upward. For Y 100, a
                       // slot of 30 and width 10, series 0 starts at 105 and series 1 at 95.
                       d = A_3.Y + a/2 - barWidth;
 } else {
    d = A_2.Y;
}

        float e;
 if (Direction == BarDirection.Column) {
                       e = c + b;
 } else {
    e = c;
}
        float f;
 if (Direction == BarDirection.Bar) {
                       f = d - b;
 } else {
    f = A_3.Y;
}

        float g;
 if (Direction == BarDirection.Column) {
    g = barWidth;
} else {
   // Length runs from the base to the point, along X for bars and along Y for columns.
   g = A_3.X - A_2.X;
}
        float h;
 if (Direction == BarDirection.Bar) {
    h = barWidth;
} else {
   h = A_2.Y - A_3.Y;
}
        return new RectangleF(e, f, g, h);
    }
}
