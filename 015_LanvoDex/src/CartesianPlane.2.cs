/*
 * Maps axis values to pixel positions on a rectangular plot, then draws gridlines, axis lines with
 * tick marks and axis labels, and reserves margins so the labels fit. Every drawing step goes
 * through ToPlanePoint, which reads the margin fields kfa and kfd, so UpdateLayout must settle the
 * margins before anything is drawn. Label extents are measured lazily and cached in mxu and mxv. X
 * labels are rotated by -45 degrees when the widest one is wider than the tick spacing times the
 * label interval.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.Graphics;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlane : spr᫅
{
    internal CartesianPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartArea chartArea, RectangleF plotBounds, bool layoutFlag)
        : base(firstAxis, secondAxis, chartArea, plotBounds)
    {
        // SizeF.Empty marks a cache as unmeasured, so a measurement that really comes out as 0×0
        // is repeated on every read.
        mxu = SizeF.Empty;
        mxv = SizeF.Empty;
        ᜂ(layoutFlag);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per axis unit: for example, ᜤ() of 300 over a ket.ghl() of 150 gives 2, and a zero
    /// ghl() gives an infinite float rather than an exception.
    /// </summary>
    private float GetYScale()
    {
        return ᜤ()/ket.ghl();
    }

    private float GetXScale()
    {
        return ᜢ()/kem.ghl();
    }

    /// <summary>
    /// Distance from ᜆ() to the edge that gho() selects: with ᜋ()=0, ghm()=100 and ᜆ()=20 this is
    /// 20, or 80 when gho() is true, and GetYCrossRemainder then gives the other part, 80 or 20,
    /// out of a ghl() of 100.
    /// </summary>
    private float GetYCrossOffset()
    {
        return Math.Abs((ket.gho())
                            ? (ket.ghm() - ket.ᜆ())
                            : (ket.ᜆ() - ket.ᜋ()));
    }

    private float GetYCrossRemainder()
    {
        return ket.ghl() - GetYCrossOffset();
    }

    private float GetXCrossOffset()
    {
        return Math.Abs((kem.gho())
                            ? (kem.ghm() - kem.ᜆ())
                            : (kem.ᜆ() - kem.ᜋ()));
    }

    private float GetXCrossRemainder()
    {
        return kem.ghl() - GetXCrossOffset();
    }

    /// <summary>
    /// For example, a 60-pixel-wide label with a tick spacing of 40 and an interval of 1 is
    /// rotated, while an interval of 2 keeps it upright.
    /// </summary>
    private bool IsXLabelRotated()
    {
        return GetXLabelWidth() > (GetXTickSpacing()*GetXLabelInterval());
    }

    private float GetYLabelWidth()
    {
        return GetYLabelsSize().Width;
    }

    private float GetXLabelWidth()
    {
        return GetXLabelsSize().Width;
    }

    private float GetXLabelHeight()
    {
        return IsXLabelRotated() ? GetRotatedHeight(GetXLabelsSize()) : GetXLabelsSize().Height;
    }

    /// <summary>
    /// Spacing between adjacent labels, for example 300/(4-1)=100; with a single label the int
    /// divisor is 0 and the float result is infinite.
    /// </summary>
    private float GetYTickSpacing()
    {
        return ᜤ()/(ket.ghk().Length - 1);
    }

    /// <summary>
    /// The draw loops use this value as an integer modulus, so a zero result would throw
    /// DivideByZeroException there.
    /// </summary>
    private int GetYLabelInterval()
    {
        return ChartMath.ᜀ(GetYTickSpacing(), ket.ghi(), keo);
    }

    private float GetXTickSpacing()
    {
        return ᜢ()/(kem.ghk().Length - 1);
    }

    private int GetXLabelInterval()
    {
        return ChartMath.ᜀ(GetXTickSpacing(), kem.ghi(), keo);
    }

    /// <summary>
    /// Half a tick spacing, for example 50 for a spacing of 100, when ᜪ() is set, so that labels
    /// sit midway between ticks.
    /// </summary>
    private float GetXBetweenOffset()
    {
        return kem.ᜪ() ? GetXTickSpacing()/2f : 0f;
    }

    private float GetYBetweenOffset()
    {
        return ket.ᜪ() ? GetYTickSpacing()/2f : 0f;
    }

    private SizeF GetXLabelsSize()
    {
        // The assignment inside the conditional stores the measurement so that later calls skip
        // MeasureLabels.
        return !(mxu.IsEmpty)?mxu:(mxu = MeasureLabels(kem.ghk(), kem));
    }

    private SizeF GetYLabelsSize()
    {
        return !(mxv.IsEmpty)?mxv:(mxv = MeasureLabels(ket.ghk(), ket));
    }

    public override PointF GetOriginPoint()
    {
        return ToPlanePoint(kem.ᜆ(), ket.ᜆ());
    }

    /// <summary>
    /// keu decides which argument is plotted on kem and which on ket; the Y offset is subtracted
    /// because larger ket values map to smaller y unless gho() is set.
    /// </summary>
    public override PointF ToLabelPoint(float primary, float secondary)
    {
        float A = keu ? primary : secondary;
        float B = keu ? secondary : primary;
        PointF point = ToPlanePoint(A, B);
        return new PointF(point.X + GetXBetweenOffset(), point.Y - GetYBetweenOffset());
    }
    
    /// <summary>
    /// Worked example: with kem.ᜋ()=0, ᜢ()=400 and ghl()=100 the scale is 4, so x_value 25 maps to
    /// 100 plus kfa, or to 400-100 plus kfa when gho() reverses the axis.
    /// </summary>
    private PointF ToPlanePoint(float x_value, float y_value)
    {
        float point_x;

        x_value -= kem.ᜋ();
        y_value -= ket.ᜋ();

        point_x = kem.gho()
                      ? ᜢ() - x_value*GetXScale()
                      : x_value*GetXScale();
        point_x += kfa;

        float point_y;

        point_y = ket.gho()
                      ? y_value*GetYScale()
                      : ᜤ() - y_value*GetYScale();
        point_y += kfd;

        return new PointF(point_x, point_y);
    }

    /// <summary>
    /// Draws lines at the kem positions, spanning ket from ᜋ() to ghm(): first with the ᜩ() style
    /// over ᜥ(), then with the ghd() style over ghk(), each pass skipped when its style is null.
    /// </summary>
    protected override void DrawPrimaryAxisLine()
    {
        PointF start = ToPlanePoint(kem.ᜆ(), ket.ᜋ());
        PointF end = ToPlanePoint(kem.ᜆ(), ket.ghm());

        if (kem.ᜩ() != null)
            DrawGridlines(kem, start, end, true, false);

        if (kem.ghd() != null)
            DrawGridlines(kem, start, end, true, true);
    }

    protected override void DrawSecondaryAxisLine()
    {
        var start = ToPlanePoint(kem.ᜋ(), ket.ᜆ());
        var end = ToPlanePoint(kem.ghm(), ket.ᜆ());

        if (ket.ᜩ() != null)
            DrawGridlines(ket, start, end, false, false);

        if (ket.ghd() != null)
            DrawGridlines(ket, start, end, false, true);
    }

    /// <summary>
    /// Both coordinates come from the same label value, but only the one along the chosen direction
    /// is kept; the other is taken from the axis endpoints, so every line spans the full plot.
    /// </summary>
    private void DrawGridlines(ChartAxis axis, PointF axis_start, PointF axis_end, bool is_vertical, bool is_labelled)
    {
        AxisLabel[] arrange = is_labelled ? axis.ghk() : axis.ᜥ();
        sprᴃ attr_g = is_labelled ? axis.ghd() : axis.ᜩ();
        PointF tmp, start, end;

        foreach (AxisLabel g in arrange)
        {
            tmp = ToPlanePoint(g.ᜀ(), g.ᜀ());
            start = is_vertical ? new PointF(tmp.X, axis_start.Y) : new PointF(axis_start.X, tmp.Y);
            end = is_vertical ? new PointF(tmp.X, axis_end.Y) : new PointF(axis_end.X, tmp.Y);
            ᜀ(start, end, attr_g, is_labelled);
        }
    }
    
    /// <summary>
    /// Draws the line at ket.ᜆ() across the kem range, then a tick of length ken for each kem
    /// label, pointing up when the position is Top and down otherwise.
    /// </summary>
    protected override void DrawYAxisLabels()
    {
        AxisLabel arr;
        PointF start = ToPlanePoint(kem.ᜋ(), ket.ᜆ());
        PointF end = ToPlanePoint(kem.ghm(), ket.ᜆ()), tmp;
        float mv_y;

        ᜀ(start, end, kem.ᜊ());

        for (int i = 0; i < kem.ghk().Length; i++)
        {
            arr = kem.ghk()[i];
            start = ToPlanePoint(arr.ᜀ(), ket.ᜆ());

            mv_y = (kem.ᜬ() == AxisPosition.Top) ? start.Y - ken : start.Y + ken;

            tmp = new PointF(start.X, mv_y);

            ᜀ(tmp, start, kem.ᜊ());

            // Every label gets a tick, but only every GetXLabelInterval()-th label gets text, so
            // an interval of 2 labels indices 0, 2 and 4.
            if (i%GetXLabelInterval() != 0)
                continue;

            ᜁ(arr, false);
        }
    }

    /// <summary>
    /// Mirrors DrawYAxisLabels with the axes swapped: ticks of length kev point left for a Left
    /// position, and text follows GetYLabelInterval().
    /// </summary>
    protected override void DrawXAxisLabels()
    {
        AxisLabel arr;
        PointF start = ToPlanePoint(kem.ᜆ(), ket.ᜋ());
        PointF end = ToPlanePoint(kem.ᜆ(), ket.ghm()), tmp;
        float mv_x;

        ᜀ(start, end, ket.ᜊ());

        for (int i = 0; i < ket.ghk().Length; i++)
        {
            arr = ket.ghk()[i];
            start = ToPlanePoint(kem.ᜆ(), arr.ᜀ());
            mv_x = (ket.ᜬ() == AxisPosition.Left) ? start.X - kev : start.X + kev;

            tmp = new PointF(mv_x, start.Y);

            ᜀ(tmp, start, ket.ᜊ());

            if (i%GetYLabelInterval() != 0)
                continue;

            ᜁ(arr, true);
        }
    }

    /// <summary>
    /// Vertical labels are centred on their point and placed keq to one side, chosen by ᜮ();
    /// horizontal labels sit kep below or above and are centred, unless they are rotated, in which
    /// case one edge is aligned to the point.
    /// </summary>
    protected override void DrawAxisLabel(AxisLabel label, bool is_vertical)
    {
        var value = is_vertical ? kem.ᜐ() : label.ᜀ();
        var category = is_vertical ? label.ᜀ() : ket.ᜐ();
        var axis = is_vertical ? ket : kem;

        PointF point = ToPlanePoint(value, category);
        var text_box = label.ᜀ(keo.ᜆ(), axis.ghi(), axis.ᜊ(), keo);
        float x = point.X, y = point.Y;

        if (is_vertical)
        {
            y += -GetYBetweenOffset() - text_box.ᜁ().Height/2f;
            x += axis.ᜮ() ? -(text_box.ᜁ().Width + keq) : keq;
        }
        else
        {
            y += axis.ᜮ() ? kep : -(text_box.ᜁ().Height + kep);

            if (IsXLabelRotated())
                x += axis.ᜮ() ? GetXBetweenOffset() - text_box.ᜁ().Width : GetXBetweenOffset();
            else
                x += GetXBetweenOffset() - text_box.ᜁ().Width/2f;
        }

        PointF left_bottom = new PointF(x, y);
        text_box.ᜀ().ᜀ().ᜀ(left_bottom.X, left_bottom.Y);

        DrawingShape text_out_path = new DrawingShape();
        text_out_path.ᜁ((sprὠ)text_box.ᜀ());

        // The -45 degree rotation pivots on a corner chosen by ᜮ(), so rotated text hangs from the
        // tick instead of from its own centre.
        if (!is_vertical && IsXLabelRotated())
        {
            float out_x = axis.ᜮ() ? left_bottom.X + text_box.ᜁ().Width : left_bottom.X;
            float out_y = axis.ᜮ() ? left_bottom.Y : left_bottom.Y + text_box.ᜁ().Height;

            text_out_path.ᜀ(new sprᰰ());
            text_out_path.ᜀ().ᜀ(-45f, new PointF(out_x, out_y));
        }        

        keo.ᜄ().ᜁ((sprὠ)text_out_path);
    }

    /// <summary>
    /// For example, a spacing of 100 with count 3 and percent 50 gives 100/3.5, about 28.57.
    /// </summary>
    internal float ComputeLabelScale(int count, int percent)
    {
        return (keu ? GetXTickSpacing() : GetYTickSpacing()) / (count + percent / 100f);
    }

    /// <summary>
    /// The order matters: the Y step sets kfa and kfc, the X step sets kfd and kez, and the
    /// crossing fit may then shrink either pair before ClampMargins applies the floors.
    /// </summary>
    protected override void UpdateLayout()
    {
        ReserveYLabelMargins();
        ReserveXLabelMargins();
        FitCrossingMargins();
    }

    private void FitCrossingMargins()
    {
        // When ghn() holds, only the margin on the side picked by ᜮ() is scaled, using the share
        // of the axis range on that side of the crossing.
        if (kem.ghn())
        {
            if (kem.ᜮ())
                kez = ComputeMargin(kez, kew.Height, GetYCrossOffset(), ket.ghl(), kes);
            else
                kfd = ComputeMargin(kfd, kew.Height, GetYCrossRemainder(), ket.ghl(), kes);
        }

        if (ket.ghn())
        {
            if (ket.ᜮ())
                kfa = ComputeMargin(kfa, kew.Width, GetXCrossOffset(), kem.ghl(), GetLabelOverhang(true));
            else
                kfc = ComputeMargin(kfc, kew.Width, GetXCrossRemainder(), kem.ghl(), GetLabelOverhang(false));
        }

        ClampMargins();
    }

    /// <summary>
    /// The floors are ker for kfa and kfc and kes for kfd and kez, so no shrinking pushes a margin
    /// below its minimum.
    /// </summary>
    private void ClampMargins()
    {
        kfa = Math.Max(kfa, ker);
        kfc = Math.Max(kfc, ker);
        kfd = Math.Max(kfd, kes);
        kez = Math.Max(kez, kes);
    }

    /// <summary>
    /// With margin 40 of total 400 (0.1) and part 20 of range 100 (0.2), 0.1 ≤ 0.2 returns minimum;
    /// with part 5 (0.05) it returns 0.95×40=38.
    /// </summary>
    private static float ComputeMargin(float margin, float total, float part, float range, float minimum)
    {
        return margin/total <= part/range ? minimum : (1 - part/range)*margin;
    }

    /// <summary>
    /// For example, a label height of 20 with kep 5 reserves 25 on the side given by ᜮ() and kes on
    /// the other.
    /// </summary>
    private void ReserveXLabelMargins()
    {
        if (kem.ghb() || kem.ᜄ())
            return;

        var h = GetXLabelHeight() + kep;
        kfd = kem.ᜮ() ? kes : h;
        kez = kem.ᜮ() ? h : kes;
    }

    private void ReserveYLabelMargins()
    {
        if (!ket.ghb() && !ket.ᜄ())
        {
            var w = GetYLabelWidth() + keq;

            kfa = ket.ᜮ() ? w : ker;
            kfc = ket.ᜮ() ? ker : w;
        }

        var value_axis_w = GetLabelOverhang(true);
        var category_axis_h = GetLabelOverhang(false);

        // The overhangs are read again after each pass, and the loop exits only when neither
        // margin is below the latest values.
        while (kfa < value_axis_w || kfc < category_axis_h)
        {
            kfa = Math.Max(kfa, value_axis_w);
            kfc = Math.Max(kfc, category_axis_h);
            value_axis_w = GetLabelOverhang(true);
            category_axis_h = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Returns how far the first or last label extends beyond the plot edge: half its width when it
    /// is centred on an edge tick, none when it is centred between ticks, and, when rotated, its
    /// rotated height on the ᜮ() side only, less half a spacing when ᜪ() holds.
    /// </summary>
    private float GetLabelOverhang(bool is_value)
    {
        if (kem.ghb() || kem.ᜄ())
            return 0;

        var from_start = is_value ? !kem.gho() : kem.gho();
        var actual_size = GetEdgeLabelSize(from_start);

        if (!IsXLabelRotated())
            return kem.ᜪ() ? 0 : actual_size.Width / 2.0f;

        var rotated_size = GetRotatedHeight(actual_size);

        if (kem.ᜮ() != is_value)
            return 0;

        return kem.ᜪ() ? rotated_size - GetXTickSpacing()/2.0f : rotated_size;
    }

    /// <summary>
    /// Steps inward from the chosen end past labels whose ᜈ() is zero; if all of them are zero, the
    /// last label examined is measured.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool from_start)
    {
        var i = from_start ? 0 : kem.ghk().Length - 1;
        AxisLabel arr = kem.ghk()[i];

        while (arr.ᜈ() == 0 && (from_start ? i < kem.ghk().Length : i >= 0))
        {
            arr = from_start ? kem.ghk()[i++] : kem.ghk()[i--];
        }

        var ret = arr.ᜀ(keo.ᜆ(), kem.ghi(), kem.ᜊ(), keo);

        return ret.ᜁ().Size;
    }

    /// <summary>
    /// Width and height are separate maxima, so they may come from different labels; an empty array
    /// gives 0×0.
    /// </summary>
    private SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
    {
        float width = 0, height = 0;
        sprḾ text_box;

        for (int i = 0; i < labels.Length; i++)
        {
            text_box = labels[i].ᜀ(keo.ᜆ(), axis.ghi(), axis.ᜊ(), keo);

            width = Math.Max(width, text_box.ᜁ().Width);
            height = Math.Max(height, text_box.ᜁ().Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Extent of a box turned 45 degrees: each side times the square root of one half, added
    /// together, so 100×20 gives 70.71+14.14=84.85.
    /// </summary>
    private static float GetRotatedHeight(SizeF size)
    {
        float value_x, value_y;

        value_x = (float)Math.Sqrt((double)(size.Width * size.Width / 2));
        value_y = (float)Math.Sqrt((double)(size.Height * size.Height / 2));

        return value_x + value_y;
    }
}
