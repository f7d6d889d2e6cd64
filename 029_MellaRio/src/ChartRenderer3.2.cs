/// <summary>
/// Draws a bar chart of DataPoint2 values onto a bitmap supplied by the caller, through a Canvas.
/// The constructor sizes the plot and calls BuildSegments. BuildSegments picks a TrendDirection,
/// copies and sorts the values, and builds one BarSegment per point, with a height measured from
/// the first or last sorted value. Render sets the canvas transform for that direction, lays the
/// bars out in equal slots, stacks fills in theme colors and returns the same bitmap. Dispose
/// disposes that bitmap and then calls Paint on the canvas, so it must come after the caller is
/// finished with the rendered image.
/// </summary>
internal class ChartRenderer3 : System.IDisposable {
    private ChartTheme theme;
    private System.Drawing.Bitmap bitmap;
    private Canvas context;
    private int innerWidth;
    private int plotHeight;
    private int height;
    private int width;
    private System.Collections.ArrayList segments;
    private float[] values;
    private bool disposed;
    private TrendDirection direction;
    private float range;
    private float baseline;
    internal ChartRenderer3(ChartTheme theme, DataPoint2[] points, int width, int height, System.Drawing.Bitmap bitmap, Canvas context) {
        this.theme = theme;
        // The subtracted term simplifies to width * 0.3 / points.Length, the gap of one slot. For
        // width 100 and 4 points it is 7.5, which Convert.ToInt32 rounds to the even number 8,
        // giving 92.
        innerWidth = width - System.Convert.ToInt32(width * 0.3d - width * 0.3d / points.Length * (points.Length - 1));
        // The 8 pixels removed here match the 4 pixels that Render adds to baseY and the y = 4
        // where upward bars start.
        plotHeight = height - 8;
        this.height = height;
        this.width = width;
        segments = new System.Collections.ArrayList();
        values = new float[points.Length];
        this.bitmap = bitmap;
        this.context = context;
        BuildSegments(points);
    }

    private void BuildSegments(DataPoint2[] points) {
        int count = points.Length;
        direction = ArrayUtils.ComputeRank(points);
        // This is integer division, so width 100 with 3 points gives a step of 33. An empty points
        // array throws DivideByZeroException here.
        int step = width / count;
        for (int index = 0; index < count; ++index) {
            // A point whose ToString equals the fixed marker string, ignoring case, puts 0 into
            // the sorted array instead of its ahgl value.
            if (!string.Equals(points[index].ToString(), "XC320A", System.StringComparison.InvariantCultureIgnoreCase)) {
                values[index] = System.Convert.ToSingle(points[index].ahgl);
            } else {
                values[index] = 0.0f;
            }
        }
        // From here on, values[0] and values[values.Length - 1] are the ends of this sorted copy,
        // not the first and last points. The segments still follow the original order of points.
        ArrayUtils.QuickSort(values);
        switch (direction) {
            case TrendDirection.Negative:
                // range is the signed difference of first minus last. Render divides by it, so if
                // both ends are equal, range is zero and the float divisions give infinite or NaN
                // heights.
                range = values[0] - values[values.Length - 1];
                for (int index = 1; index <= count; ++index) {
                    BarSegment segment = new BarSegment();
                    // aomm is the centre of slot index - 1: a step of 25 and an index of 1 give 25
                    // - 12 = 13, because step / 2 is integer division.
                    segment.aomm = System.Convert.ToSingle(step * index - step / 2);
                    // A point rejected by ArrayUtils.MatchesName gets the fixed value 1 instead of
                    // its data.
                    if (ArrayUtils.MatchesName(points[index - 1])) {
                        segment.aomn = System.Convert.ToSingle(points[index - 1].ahgl);
                    } else {
                        segment.aomn = 1f;
                    }
                    segments.Add(segment);
                }
                break;
            case TrendDirection.Positive:
                // Here range is rounded to an integer, and heights are measured from the first
                // sorted value, which is also stored as baseline. With ends 10 and 60, a point of
                // 35 gets aomn 25 over a range of 50.
                range = System.Convert.ToInt32(values[values.Length - 1] - values[0]);
                baseline = values[0];
                for (int index = 1; index <= count; ++index) {
                    BarSegment segment = new BarSegment();
                    segment.aomm = System.Convert.ToSingle(step * index - step / 2);
                    if (ArrayUtils.MatchesName(points[index - 1])) {
                        segment.aomn = System.Convert.ToSingle(points[index - 1].ahgl) - values[0];
                    } else {
                        segment.aomn = 1f;
                    }
                    segments.Add(segment);
                }
                break;
            case TrendDirection.Mixed:
                // Mixed measures heights from the last sorted value instead and stores that value
                // as baseline. range is still first minus last.
                range = values[0] - values[count - 1];
                baseline = values[count - 1];
                for (int index = 1; index <= count; ++index) {
                    BarSegment segment = new BarSegment();
                    segment.aomm = System.Convert.ToSingle(step * index - step / 2);
                    if (ArrayUtils.MatchesName(points[index - 1])) {
                        segment.aomn = System.Convert.ToSingle(points[index - 1].ahgl) - values[count - 1];
                    } else {
                        segment.aomn = 1f;
                    }
                    segments.Add(segment);
                }
                break;
        }
    }

    internal System.Drawing.Bitmap Render() {
        float baseY = 0.0f;
        context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
        // Negative and Mixed apply the same rotate, mirror and shift. If Canvas combines these
        // like Graphics with prepended matrices, each scale is diagonal, so the net effect maps y
        // to height - y.
        switch (direction) {
            case TrendDirection.Negative:
                context.RotateTransform(180f);
                context.TranslateTransform(0.0f, 0.0f);
                context.ScaleTransform(-1f, 1f);
                context.TranslateTransform(0.0f, -height);
                // baseY is the zero line, placed from the last sorted value. For example,
                // plotHeight 92, a last value of -20 and range 50 give 36.8 + 4 = 40.8.
                baseY = System.Math.Abs(plotHeight * values[values.Length - 1] / range) + 4f;
                break;
            case TrendDirection.Positive:
                context.TranslateTransform(0.0f, 0.0f);
                baseY = System.Math.Abs(plotHeight * values[values.Length - 1] / range) + 4f;
                break;
            case TrendDirection.Mixed:
                context.RotateTransform(180f);
                context.TranslateTransform(0.0f, 0.0f);
                context.ScaleTransform(-1f, 1f);
                context.TranslateTransform(0.0f, -height);
                baseY = System.Math.Abs(plotHeight * values[values.Length - 1] / range) + 4f;
                break;
        }
        // Each of the equal slots is 70% bar and 30% gap, with half a gap before each bar. Width
        // 100 and 4 segments give barWidth 17.5, gap 7.5 and offset 3.75, so the bars start at
        // 3.75, 28.75, 53.75 and 78.75.
        float offset = System.Convert.ToSingle((width * 0.3d - width * 0.3d / segments.Count * (segments.Count - 1)) / 2d);
        float barWidth = System.Convert.ToSingle(width * 0.7d / segments.Count);
        float gap = System.Convert.ToSingle(width * 0.3d / segments.Count);
        int index = 0;
        foreach (BarSegment segment in segments) {
            float x = offset + (gap + barWidth) * index;
            float barHeight;
            switch (direction) {
                case TrendDirection.Negative:
                    // Every fill is opaque and covers the same rectangle, so the last condition
                    // that holds decides the color you see.
                    barHeight = System.Math.Abs(plotHeight * (segment.aomn / range));
                    if (theme.xkh()) {
                        FillFromBase(theme.xki().Color, segment, x, baseY, barWidth, barHeight);
                    }
                    FillFromBase(theme.xkj().Color, segment, x, baseY, barWidth, barHeight);
                    if (theme.xkd() && segment.Equals(segments[0])) {
                        FillFromBase(theme.xkf().Color, segment, x, baseY, barWidth, barHeight);
                    }
                    if (theme.xkg() && segment.Equals(segments[segments.Count - 1])) {
                        FillFromBase(theme.xke().Color, segment, x, baseY, barWidth, barHeight);
                    }
                    // These checks compare the sorted ends with the rounded aomn directly, because
                    // this case stores raw ahgl values with no baseline subtracted.
                    if (theme.xjv() && values[0] == System.Convert.ToInt32(segment.aomn)) {
                        FillFromBase(theme.xjx().Color, segment, x, baseY, barWidth, barHeight);
                    }
                    if (theme.xjz() && values[values.Length - 1] == System.Convert.ToInt32(segment.aomn)) {
                        FillFromBase(theme.xkb().Color, segment, x, baseY, barWidth, barHeight);
                    }
                    if (theme.xkc() && segment.aomn < 0.0f) {
                        FillFromBase(theme.xjy().Color, segment, x, baseY, barWidth, barHeight);
                    }
                    break;
                case TrendDirection.Positive:
                    // Bars here start at y = 4. With aomn 25, range 50 and plotHeight 92, the
                    // height is |46 + 1| = 47.
                    barHeight = System.Math.Abs(plotHeight * segment.aomn / range + 1f);
                    if (theme.xkh()) {
                        FillBar(theme.xki().Color, x, 4f, barWidth, barHeight);
                    }
                    FillBar(theme.xkj().Color, x, 4f, barWidth, barHeight);
                    // Unlike the Negative case, the fill for negative values comes before the
                    // checks for the first, last and extreme segments, so those colors win over it
                    // here.
                    if (theme.xkc() && segment.aomn < 0.0f) {
                        FillBar(theme.xjy().Color, x, 4f, barWidth, barHeight);
                    }
                    if (theme.xkd() && segment.Equals(segments[0])) {
                        FillBar(theme.xkf().Color, x, 4f, barWidth, barHeight);
                    }
                    // Because baseline equals values[0] in this case, the left side is always 0,
                    // so this matches segments whose aomn rounds to 0.
                    if (theme.xjv() && System.Convert.ToInt32(values[0] - baseline) == System.Convert.ToInt32(segment.aomn)) {
                        FillBar(theme.xjx().Color, x, 4f, barWidth, barHeight);
                    }
                    if (theme.xkg() && segment.Equals(segments[segments.Count - 1])) {
                        FillBar(theme.xke().Color, x, 4f, barWidth, barHeight);
                    }
                    if (theme.xjz() && System.Convert.ToInt32(values[values.Length - 1] - baseline) == System.Convert.ToInt32(segment.aomn)) {
                        FillBar(theme.xkb().Color, x, 4f, barWidth, barHeight);
                    }
                    break;
                case TrendDirection.Mixed:
                    barHeight = System.Math.Abs(plotHeight * segment.aomn / range + 1f);
                    if (theme.xkh()) {
                        FillBar(theme.xki().Color, x, 0.0f, barWidth, barHeight);
                    }
                    FillBar(theme.xkj().Color, x, 4f, barWidth, barHeight);
                    if (theme.xkd() && segment.Equals(segments[0])) {
                        FillBar(theme.xkf().Color, x, 4f, barWidth, barHeight);
                    }
                    if (theme.xkg() && segment.Equals(segments[segments.Count - 1])) {
                        FillBar(theme.xke().Color, x, 4f, barWidth, barHeight);
                    }
                    // In Mixed, baseline is the last sorted value. This check therefore compares
                    // against first minus last rounded, and the check below compares against 0.
                    if (theme.xjv() && System.Convert.ToInt32(values[0] - baseline) == System.Convert.ToInt32(segment.aomn)) {
                        FillBar(theme.xjx().Color, x, 4f, barWidth, barHeight);
                    }
                    if (theme.xjz() && System.Convert.ToInt32(values[values.Length - 1] - baseline) == System.Convert.ToInt32(segment.aomn)) {
                        FillBar(theme.xkb().Color, x, 4f, barWidth, barHeight);
                    }
                    if (theme.xkc() && segment.aomn < 0.0f) {
                        FillBar(theme.xjy().Color, x, 4f, barWidth, barHeight);
                    }
                    break;
            }
            ++index;
        }
        // The zero line at baseY is drawn only for the Negative direction.
        if (theme.xkm() && direction == TrendDirection.Negative) {
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, theme.xkk().Color), 0.5f);
            context.DrawLine(pen, 0.0f, baseY, (float) width, baseY);
            pen.Dispose();
        }
        // theme.xka runs once, after all drawing is done and before the bitmap is handed back.
        theme.xka();
        return bitmap;
    }

    private void FillBar(System.Drawing.Color color, float x, float y, float barWidth, float barHeight) {
        // Alpha is forced to 255, so every fill is opaque whatever the alpha of the theme color.
        context.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, color)), x, y, barWidth, barHeight);
    }

    private void FillFromBase(System.Drawing.Color color, BarSegment segment, float x, float baseY, float barWidth, float barHeight) {
        // A non-negative bar hangs from baseY by barHeight. A negative bar ends at baseY instead:
        // aomn -10, range 50 and plotHeight 92 give a depth of 18.4, drawn from baseY - 18.4.
        if (segment.aomn >= 0.0f) {
            FillBar(color, x, baseY, barWidth, barHeight);
        } else {
            float depth = System.Math.Abs(plotHeight * segment.aomn / range);
            FillBar(color, x, baseY - depth, barWidth, System.Math.Abs(depth));
        }
    }

    public void Dispose() {
        Dispose6(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose6(bool disposing) {
        if (!disposed) {
            // Only an explicit Dispose touches the bitmap and the canvas; the finalizer only sets
            // the flag. The disposed flag makes every call after the first do nothing.
            if (disposing) {
                bitmap.Dispose();
                context.Paint();
            }
            disposed = true;
        }
    }

    ~ChartRenderer3() {
        Dispose6(false);
    }
}
