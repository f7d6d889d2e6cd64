/*
 * Fits trendlines to chart series and draws them, together with their equation and R² labels, on
 * column charts (vertical value axis) and bar charts (horizontal value axis). CalculateTrendlines
 * runs first: it fits each trendline to the series' usable points and passes the coefficients and
 * R² back to the trendline. The column and bar entry points then read the coefficients from zaq(),
 * map them through the axis bounds into pixels, and draw a straight line, a sampled curve or a
 * moving average. Each draw path except moving average stores its last drawn point in zaj.
 * DrawTrendlineLabels uses zaj as the label anchor, so labels must be drawn after the lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial struct TrendlineRenderer
{
    /// <summary>
    /// For every series from chart.GetPictures(), fits each of its trendlines to the series data by
    /// trendline kind. The coefficients go to __n5feceb66ffc86f38d952786c and the fit quality to
    /// __nd4735e3a265e16eee03f5971. Kinds with no case below, such as MovingAverage, get no new
    /// coefficients but still receive an R² of 0.
    /// </summary>
    internal static void CalculateTrendlines(ChartData chart)
    {
        foreach (DataSeries3 series in chart.GetPictures())
        {
            // A series with no trendlines is skipped before any axis or point work is done.
            if (series.lad().Count == 0)
                continue;
            AxisScale2 axis;
            if (!series.__n4a44dc15364204a80fe80e90())
                axis = chart.GetTopSection();
            else
                axis = chart.GetLeftSection();
            for (int index = 0; index < series.lad().Count; index++)
            {
                // The arrays are rebuilt for each trendline because the fit methods change them in
                // place. FitPower and FitLogarithmic take logarithms, and intercept fits subtract
                // the intercept, so reusing one array would feed already-changed data to the next
                // trendline.
                double[] values;
                double[] xValues;
                GetSeriesValues(series, axis, out values, out xValues);
                double rSquared = 0d;
                Cursor trendline = series.lad().aind(index);
                // Trendlines whose zam().avlq() is false are neither fitted nor given a new R²;
                // their previous values stay as they are.
                if (!trendline.zam().avlq())
                    continue;
                // A fit needs at least two usable points. With zero or one point the trendline
                // keeps whatever coefficients it already held.
                if (xValues.Length < 2 || values.Length < 2)
                    continue;
                // Linear, exponential and polynomial fits can be pinned to a fixed intercept taken
                // from zao() and __ne7f6c011776e8db7cd330b54(). Logarithmic and power fits are
                // always fitted freely.
                switch (trendline.__n4fc82b26aecb47d2868c4efb())
                {
                    case MarkerKind2.Exponential:
                        trendline.__n5feceb66ffc86f38d952786c(FitExponential(values, xValues, trendline.zao(), trendline.__ne7f6c011776e8db7cd330b54(), out rSquared));
                        break;
                    case MarkerKind2.Linear:
                        trendline.__n5feceb66ffc86f38d952786c(FitLinear(values, xValues, trendline.zao(), trendline.__ne7f6c011776e8db7cd330b54(), out rSquared));
                        break;
                    case MarkerKind2.Logarithmic:
                        trendline.__n5feceb66ffc86f38d952786c(FitLogarithmic(values, xValues, out rSquared));
                        break;
                    // __n19581e27de7ced00ff1ce50b() supplies the requested polynomial order.
                    // FitPolynomial lowers it when there are too few points.
                    case MarkerKind2.Polynomial:
                        trendline.__n5feceb66ffc86f38d952786c(FitPolynomial(values, xValues, trendline.__n19581e27de7ced00ff1ce50b(), trendline.zao(), trendline.__ne7f6c011776e8db7cd330b54(), out rSquared));
                        break;
                    case MarkerKind2.Power:
                        trendline.__n5feceb66ffc86f38d952786c(FitPower(values, xValues, out rSquared));
                        break;
                }
                // rSquared stays 0 unless one of the fit cases above sets it.
                trendline.__nd4735e3a265e16eee03f5971(rSquared);
            }
        }
    }

    /// <summary>
    /// Draws every trendline of a series on a column chart, where categories run horizontally
    /// across bounds and values run vertically from crossPosition. Nothing is drawn for an empty
    /// rectangle. A trendline is skipped when zam().avlq() is false or when zaq() is null or has a
    /// NaN entry. This check applies to moving averages as well, even though they never use the
    /// coefficients.
    /// </summary>
    internal static void DrawColumnTrendlines(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue)
    {
        if (ChartRenderHelper.IsRectangleEmpty(bounds))
            return;
        for (int index = 0; index < series.lad().Count; index++)
        {
            Cursor trendline = series.lad().aind(index);
            if (!trendline.zam().avlq())
                continue;
            if (!HasValidCoefficients(trendline.zaq()))
                continue;
            // A linear trendline is drawn as one segment between its two end values because it is
            // straight. The other fitted kinds are sampled along the axis, and a moving average is
            // built from the data points.
            switch (trendline.__n4fc82b26aecb47d2868c4efb())
            {
                case MarkerKind2.Exponential:
                case MarkerKind2.Logarithmic:
                case MarkerKind2.Polynomial:
                case MarkerKind2.Power:
                    DrawColumnCurveTrendline(context, series, bounds, crossPosition, crossValue, trendline);
                    break;
                case MarkerKind2.Linear:
                    DrawColumnLinearTrendline(context, series, bounds, crossPosition, crossValue, trendline);
                    break;
                case MarkerKind2.MovingAverage:
                    DrawColumnMovingAverage(context, series, bounds, crossPosition, crossValue, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a linear trendline on a column chart as one segment. The segment runs from the fitted
    /// value at the smallest x to the fitted value at the largest x, with both x values widened by
    /// GetXRange. The end point is kept in zaj so the label can be placed next to it.
    /// </summary>
    private static void DrawColumnLinearTrendline(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue, Cursor trendline)
    {
        if (!trendline.zam().avlq())
            return;
        ChartData chart = series.kzu();
        AxisKind axisKind = series.lan();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        // The primary axis group uses the left and bottom sections; the secondary group uses the
        // top and right sections. The same pairing is used by every draw method here.
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        // When the value axis flag __n3fdba35f04dc8c462986c992() is set, the axis bounds and the
        // crossing value are converted with ComputeLog10. Pixel positions are then measured in
        // that converted space.
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(crossValue) : crossValue;
        double unit = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        // On a time-scale category axis, the category unit is replaced by the result of
        // AddDateInterval, using ScaleInfo.Month and the axis's major value. The half-unit offsets
        // below then use that value.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
            unit = LabelRenderer2.AddDateInterval(ScaleInfo.Month, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.kzu().GetIsLocked());
        double range;
        double startOffset;
        double endOffset;
        // When the category axis flag __n5feceb66ffc86f38d952786c() is set, or the chart
        // auto-scales, the axis gets one extra unit and points sit half a unit in, at category
        // centres. Example: categoryMin 1, categoryMax 5, unit 1 gives range 5; minX 1 gives
        // startOffset 0.5.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
        {
            range = categoryMax - categoryMin + unit;
            startOffset = minX - categoryMin + unit / 2d;
            // This equals maxX − categoryMin + unit/2, the same half-unit shift as the start
            // point.
            endOffset = maxX - categoryMin + unit - unit / 2d;
        }
        else
        {
            range = categoryMax - categoryMin;
            startOffset = minX - categoryMin;
            endOffset = maxX - categoryMin;
        }
        // Pixels per category unit. Continuing the example, a width of 500 over range 5 gives 100,
        // so the start point lies 50 px from the edge.
        double scale = bounds.Width / range;
        double startX = startOffset * scale;
        // When __n2c624232cdd221771294dfbb() is set on the category axis, offsets are measured
        // leftward from the right edge instead of rightward from the left edge.
        if (!categoryAxis.__n2c624232cdd221771294dfbb())
            startX = bounds.Left + startX;
        else
            startX = bounds.Right - startX;
        double startY = crossPosition;
        double startValue = EvaluateTrendline(trendline, minX);
        // The value is turned into pixels relative to the crossing line. Example: value range
        // 0..100, crossValue 0, fitted value 25 and height 200 give 50 px. Normally this is
        // subtracted, so the point moves up; it is added when the value axis flag is set.
        double startHeight = (startValue - crossValue) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.__n2c624232cdd221771294dfbb())
            startY += startHeight;
        else
            startY -= startHeight;
        double endX = endOffset * scale;
        if (!categoryAxis.__n2c624232cdd221771294dfbb())
            endX = bounds.Left + endX;
        else
            endX = bounds.Right - endX;
        double endY = crossPosition;
        double endValue = EvaluateTrendline(trendline, maxX);
        double endHeight = (endValue - crossValue) / (valueMax - valueMin) * bounds.Height;
        if (valueAxis.__n2c624232cdd221771294dfbb())
            endY += endHeight;
        else
            endY -= endHeight;
        // The segment is drawn with the trendline's zam() line style.
        LineStyleRenderer.DrawLineXY(context, (float)startX, (float)startY, (float)endX, (float)endY, trendline.zam());
        // zaj holds the end of the line, and DrawTrendlineLabels anchors the label box there.
        trendline.zaj = new PointF((float)endX, (float)endY);
    }

    /// <summary>
    /// Draws an exponential, logarithmic, polynomial or power trendline on a column chart. The
    /// fitted function is sampled about once per horizontal pixel and the samples are passed to
    /// DrawTrendlinePoints with smoothing on. The axis setup matches DrawColumnLinearTrendline.
    /// </summary>
    private static void DrawColumnCurveTrendline(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue, Cursor trendline)
    {
        if (!trendline.zam().avlq())
            return;
        ChartData chart = series.kzu();
        AxisKind axisKind = series.lan();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(crossValue) : crossValue;
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double unit = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
            unit = LabelRenderer2.AddDateInterval(ScaleInfo.Month, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.kzu().GetIsLocked());
        // The range here uses the same extra-unit rule as the linear case, so curves and straight
        // lines line up with the category centres.
        double range;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
            range = categoryMax - categoryMin + unit;
        else
            range = categoryMax - categoryMin;
        IList points = new ArrayList();
        // Category units per pixel. Example: range 5 and width 500 give a step of 0.01, about 500
        // samples across a full-width curve.
        double step = range / bounds.Width;
        // The sampled span is clipped to the category axis bounds, so a trendline widened by
        // GetXRange does not run past the axis ends.
        double start = minX < categoryMin ? categoryMin : minX;
        double end = maxX > categoryMax ? categoryMax : maxX;
        // Each sample x is mapped to pixels with the same offset, reversal and value-height rules
        // as the linear case. The value comes from EvaluateTrendline, so for example a logarithmic
        // curve at x ≤ 0 yields non-finite values.
        for (double x = start; x <= end; x += step)
        {
            double pointX;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
                pointX = (x - categoryMin + unit / 2d) * bounds.Width / range;
            else
                pointX = (x - categoryMin) * bounds.Width / range;
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
                pointX = bounds.Left + pointX;
            else
                pointX = bounds.Right - pointX;
            double pointY = crossPosition;
            double value = EvaluateTrendline(trendline, x);
            double height = (value - crossValue) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
                pointY += height;
            else
                pointY -= height;
            points.Add(new PointF((float)pointX, (float)pointY));
        }
        // DrawTrendlinePoints draws nothing when fewer than two samples were collected, for
        // example when start is already past end.
        DrawTrendlinePoints(context, points, trendline, true);
        // The last sample becomes the label anchor. It is left unchanged when no samples were
        // produced.
        if (points.Count > 0)
            trendline.zaj = (PointF)points[points.Count - 1];
    }

    /// <summary>
    /// Draws a moving-average trendline on a column chart. Each point is the mean of the last
    /// period values from the series' sorted points, placed at the newest point's x. The points are
    /// joined without smoothing. zaj is not updated on this path.
    /// </summary>
    private static void DrawColumnMovingAverage(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue, Cursor trendline)
    {
        if (!trendline.zam().avlq())
            return;
        ChartData chart = series.kzu();
        AxisKind axisKind = series.lan();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(crossValue) : crossValue;
        double unit = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
            unit = LabelRenderer2.AddDateInterval(ScaleInfo.Month, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.kzu().GetIsLocked());
        double range;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
            range = categoryMax - categoryMin + unit;
        else
            range = categoryMax - categoryMin;
        // Pixels per category unit, used directly because each moving-average point already has
        // its own x.
        double scale = bounds.Width / range;
        IList points = new ArrayList();
        SeriesCollection2 seriesPoints = series.lac();
        // GetSorted supplies the point order that the moving window slides over.
        ArrayList sortedPoints = seriesPoints.GetSorted();
        // The loop starts at period − 1 so that the first window, covering positions 0..period−1,
        // never reaches below index 0. Example: with a period of 3 the first point is index 2 and
        // averages points 0, 1 and 2.
        for (int index = trendline.__n7902699be42c8a8e46fbbb45() - 1; index < sortedPoints.Count; index++)
        {
            DataPoint3 point = (DataPoint3)sortedPoints[index];
            double average;
            // GetMovingAverage returns true when every point in the window is empty. No point is
            // added then, and the line simply joins the surrounding averages.
            if (GetMovingAverage(index, trendline.__n7902699be42c8a8e46fbbb45(), sortedPoints, out average))
                continue;
            double pointX;
            // The point's __n19581e27de7ced00ff1ce50b() is used as its x, the same member
            // GetSeriesValues uses for fitting.
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
                pointX = (point.__n19581e27de7ced00ff1ce50b() - categoryMin + unit / 2d) * scale;
            else
                pointX = (point.__n19581e27de7ced00ff1ce50b() - categoryMin) * scale;
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
                pointX = bounds.Left + pointX;
            else
                pointX = bounds.Right - pointX;
            double pointY = crossPosition;
            // The average is placed vertically with the same crossing-line formula used for fitted
            // values.
            double height = (average - crossValue) / (valueMax - valueMin) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
                pointY += height;
            else
                pointY -= height;
            points.Add(new PointF((float)pointX, (float)pointY));
        }
        // Moving-average points are drawn unsmoothed (smooth false), unlike the fitted curves.
        DrawTrendlinePoints(context, points, trendline, false);
    }

    /// <summary>
    /// Bar-chart version of DrawColumnTrendlines: categories run vertically and values
    /// horizontally. It has the same skip rules and the same per-kind dispatch.
    /// </summary>
    internal static void DrawBarTrendlines(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue)
    {
        if (ChartRenderHelper.IsRectangleEmpty(bounds))
            return;
        for (int index = 0; index < series.lad().Count; index++)
        {
            Cursor trendline = series.lad().aind(index);
            if (!trendline.zam().avlq())
                continue;
            if (!HasValidCoefficients(trendline.zaq()))
                continue;
            switch (trendline.__n4fc82b26aecb47d2868c4efb())
            {
                case MarkerKind2.Exponential:
                case MarkerKind2.Logarithmic:
                case MarkerKind2.Polynomial:
                case MarkerKind2.Power:
                    DrawBarCurveTrendline(context, series, bounds, crossPosition, crossValue, trendline);
                    break;
                case MarkerKind2.Linear:
                    DrawBarLinearTrendline(context, series, bounds, crossPosition, crossValue, trendline);
                    break;
                case MarkerKind2.MovingAverage:
                    DrawBarMovingAverage(context, series, bounds, crossPosition, crossValue, trendline);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a linear trendline on a bar chart as one segment. It mirrors DrawColumnLinearTrendline
    /// with the axes swapped: category offsets use bounds.Height, and value offsets use
    /// bounds.Width measured from crossPosition along x.
    /// </summary>
    private static void DrawBarLinearTrendline(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue, Cursor trendline)
    {
        if (!trendline.zam().avlq())
            return;
        ChartData chart = series.kzu();
        AxisKind axisKind = series.lan();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(crossValue) : crossValue;
        double unit = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
            unit = LabelRenderer2.AddDateInterval(ScaleInfo.Month, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.kzu().GetIsLocked());
        double range;
        double startOffset;
        double endOffset;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
        {
            range = categoryMax - categoryMin + unit;
            startOffset = minX - categoryMin + unit / 2d;
            endOffset = maxX - categoryMin + unit - unit / 2d;
        }
        else
        {
            range = categoryMax - categoryMin;
            startOffset = minX - categoryMin;
            endOffset = maxX - categoryMin;
        }
        // Pixels per category unit along the vertical axis.
        double scale = bounds.Height / range;
        double startY = startOffset * scale;
        // With the category axis flag set, categories go down from the top edge; otherwise they go
        // up from the bottom edge. This is the opposite sense from the column case, where the flag
        // means measuring from the right.
        if (categoryAxis.__n2c624232cdd221771294dfbb())
            startY = bounds.Top + startY;
        else
            startY = bounds.Bottom - startY;
        double startX = crossPosition;
        double startValue = EvaluateTrendline(trendline, minX);
        // Value offset in pixels. Larger values move right of the crossing line, or left when the
        // value axis flag is set. Example: value range 0..50, crossValue 0, value 10 and width 300
        // give 60 px.
        double startWidth = (startValue - crossValue) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.__n2c624232cdd221771294dfbb())
            startX -= startWidth;
        else
            startX += startWidth;
        double endY = endOffset * scale;
        if (categoryAxis.__n2c624232cdd221771294dfbb())
            endY = bounds.Top + endY;
        else
            endY = bounds.Bottom - endY;
        double endX = crossPosition;
        double endValue = EvaluateTrendline(trendline, maxX);
        double endWidth = (endValue - crossValue) / (valueMax - valueMin) * bounds.Width;
        if (valueAxis.__n2c624232cdd221771294dfbb())
            endX -= endWidth;
        else
            endX += endWidth;
        // The segment is drawn with the trendline's zam() line style.
        LineStyleRenderer.DrawLineXY(context, (float)startX, (float)startY, (float)endX, (float)endY, trendline.zam());
        // The segment end is stored as the label anchor. DrawTrendlineLabels places bar-chart
        // labels centred below this point.
        trendline.zaj = new PointF((float)endX, (float)endY);
    }

    /// <summary>
    /// Samples a fitted curve on a bar chart about once per vertical pixel and draws it smoothed.
    /// It mirrors DrawColumnCurveTrendline with the axes swapped.
    /// </summary>
    private static void DrawBarCurveTrendline(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue, Cursor trendline)
    {
        if (!trendline.zam().avlq())
            return;
        ChartData chart = series.kzu();
        AxisKind axisKind = series.lan();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(crossValue) : crossValue;
        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);
        double unit = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
            unit = LabelRenderer2.AddDateInterval(ScaleInfo.Month, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.kzu().GetIsLocked());
        double range;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
            range = categoryMax - categoryMin + unit;
        else
            range = categoryMax - categoryMin;
        IList points = new ArrayList();
        // Category units per pixel along the height.
        double step = range / bounds.Height;
        // Here the sampled span is the full widened range from GetXRange, without the clipping to
        // the category axis bounds done in the column version.
        for (double x = minX; x <= maxX; x += step)
        {
            double pointY;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
                pointY = (x - categoryMin + unit / 2d) * bounds.Height / range;
            else
                pointY = (x - categoryMin) * bounds.Height / range;
            // A set category axis flag measures from the top edge; otherwise positions are
            // measured up from the bottom.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
                pointY = bounds.Top + pointY;
            else
                pointY = bounds.Bottom - pointY;
            double pointX = crossPosition;
            double value = EvaluateTrendline(trendline, x);
            double width = (value - crossValue) / (valueMax - valueMin) * bounds.Width;
            // A set value axis flag places larger values to the left of crossPosition instead of
            // to the right.
            if (valueAxis.__n2c624232cdd221771294dfbb())
                pointX -= width;
            else
                pointX += width;
            points.Add(new PointF((float)pointX, (float)pointY));
        }
        // Curves are drawn smoothed, and the last sample becomes the label anchor when any samples
        // exist.
        DrawTrendlinePoints(context, points, trendline, true);
        if (points.Count > 0)
            trendline.zaj = (PointF)points[points.Count - 1];
    }

    /// <summary>
    /// Bar-chart moving average: the same sliding window as DrawColumnMovingAverage, with the
    /// category position taken vertically and the average horizontally. zaj is not updated here.
    /// </summary>
    private static void DrawBarMovingAverage(Canvas context, DataSeries3 series, Rectangle bounds, float crossPosition, double crossValue, Cursor trendline)
    {
        if (!trendline.zam().avlq())
            return;
        ChartData chart = series.kzu();
        AxisKind axisKind = series.lan();
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
        }
        else
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
        }
        double valueMin = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(crossValue) : crossValue;
        double unit = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__n8527a891e224136950ff32ca()) : categoryAxis.__n8527a891e224136950ff32ca();
        double categoryMax = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nb17ef6d19c7a5b1ee83b907c()) : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        double categoryMin = categoryAxis.__n3fdba35f04dc8c462986c992() ? ChartRenderHelper.ComputeLog10(categoryAxis.__nf5ca38f748a1d6eaf726b8a4()) : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
            unit = LabelRenderer2.AddDateInterval(ScaleInfo.Month, categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), 0, series.kzu().GetIsLocked());
        double range;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
            range = categoryMax - categoryMin + unit;
        else
            range = categoryMax - categoryMin;
        // Pixels per category unit along the vertical axis.
        double scale = bounds.Height / range;
        IList points = new ArrayList();
        SeriesCollection2 seriesPoints = series.lac();
        ArrayList sortedPoints = seriesPoints.GetSorted();
        // Starting at period − 1 keeps the whole window inside the sorted list.
        for (int index = trendline.__n7902699be42c8a8e46fbbb45() - 1; index < sortedPoints.Count; index++)
        {
            DataPoint3 point = (DataPoint3)sortedPoints[index];
            double average;
            if (GetMovingAverage(index, trendline.__n7902699be42c8a8e46fbbb45(), sortedPoints, out average))
                continue;
            double pointY;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
                pointY = (point.__n19581e27de7ced00ff1ce50b() - categoryMin + unit / 2d) * scale;
            else
                pointY = (point.__n19581e27de7ced00ff1ce50b() - categoryMin) * scale;
            // Vertical placement follows the same top/bottom rule as the other bar methods.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
                pointY = bounds.Top + pointY;
            else
                pointY = bounds.Bottom - pointY;
            double pointX = crossPosition;
            double width = (average - crossValue) / (valueMax - valueMin) * bounds.Width;
            // Horizontal placement follows the same value-axis direction rule as
            // DrawBarCurveTrendline.
            if (valueAxis.__n2c624232cdd221771294dfbb())
                pointX -= width;
            else
                pointX += width;
            points.Add(new PointF((float)pointX, (float)pointY));
        }
        // Moving-average points are joined unsmoothed.
        DrawTrendlinePoints(context, points, trendline, false);
    }

    /// <summary>
    /// Averages the points at positions index − period + 1 through index, counting null points and
    /// points whose __n5feceb66ffc86f38d952786c() is set as empty. The return value is true when
    /// nothing can be averaged, so callers skip the point on true. Example: a period of 3 with
    /// values 4, empty, 8 gives 12 / 2 = 6 and returns false.
    /// </summary>
    private static bool GetMovingAverage(int index, int period, ArrayList points, out double average)
    {
        double sum = 0d;
        int emptyCount = 0;
        // The caller guarantees index ≥ period − 1, so the first position is never negative.
        for (int position = index - period + 1; position <= index; position++)
        {
            DataPoint3 point = (DataPoint3)points[position];
            // Empty points are left out of both the sum and the divisor, so they do not pull the
            // average towards zero.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                emptyCount++;
                continue;
            }
            sum += point.__n8527a891e224136950ff32ca();
        }
        // If at least one point in the window has a value, the average is taken over only those
        // points.
        if (period != emptyCount)
        {
            average = sum / (period - emptyCount);
            return false;
        }
        // When every point in the window is empty, average is set to 0 only to satisfy the out
        // parameter, and the true result tells the caller to skip the point.
        average = 0d;
        return true;
    }

    /// <summary>
    /// Evaluates a fitted trendline at x from the coefficients in zaq(). It assumes each kind's
    /// array has the layout its fit produced: index 0 is the slope-like term and index 1 the scale
    /// or constant.
    /// </summary>
    private static double EvaluateTrendline(Cursor trendline, double x)
    {
        double[] coefficients = trendline.zaq();
        switch (trendline.__n4fc82b26aecb47d2868c4efb())
        {
            case MarkerKind2.Exponential:
                // Exponential: coefficients[1] · e^(coefficients[0] · x). Example: {0.5, 2} at x =
                // 2 gives 2e ≈ 5.44.
                return coefficients[1] * Math.Pow(2.718281828459045, coefficients[0] * x);
            case MarkerKind2.Linear:
                // Linear: coefficients[0] · x + coefficients[1]. Example: {2, 3} at x = 4 gives
                // 11.
                return coefficients[0] * x + coefficients[1];
            case MarkerKind2.Logarithmic:
                // Logarithmic: coefficients[0] · ln x + coefficients[1]. Math.Log gives NaN for
                // negative x and negative infinity at 0.
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case MarkerKind2.MovingAverage:
                // A moving average has no formula; its drawing methods compute values from the
                // data points instead of calling this.
                return 0d;
            case MarkerKind2.Polynomial:
                // The first coefficient is treated as the highest power and the last as the
                // constant. Example: {2, 3, 1} at x = 2 gives 2·4 + 3·2 + 1 = 15.
                double result = 0d;
                for (int index = 0; index < coefficients.Length; index++)
                    result += coefficients[index] * Math.Pow(x, (double)(coefficients.Length - 1 - index));
                return result;
            case MarkerKind2.Power:
                // Power: coefficients[1] · x^coefficients[0]. Example: {2, 3} at x = 2 gives 12.
                return coefficients[1] * Math.Pow(x, coefficients[0]);
            default:
                // Unknown kinds evaluate to 0, which would place the point on the crossing line.
                return 0d;
        }
    }

    /// <summary>
    /// Draws a polyline through the given points with a pen built from the trendline's zam() style.
    /// The smooth flag chooses which of the two Canvas drawing calls receives the pen and points.
    /// </summary>
    internal static void DrawTrendlinePoints(Canvas context, IList points, Cursor trendline, bool smooth)
    {
        // The IList is copied into a PointF array because the Canvas drawing calls take an array.
        PointF[] pointArray = new PointF[points.Count];
        points.CopyTo(pointArray, 0);
        // With zero or one point there is nothing to connect, so the method returns before a pen
        // is created.
        if (pointArray.Length <= 1)
            return;
        // The using block disposes the pen after drawing.
        using (Pen pen = LineStyleRenderer.CreatePen(trendline.zam()))
        {
            if (smooth)
                context.__nd4735e3a265e16eee03f5971(pen, pointArray);
            else
                context.__n4e07408562bedb8b60ce05c1(pen, pointArray);
        }
    }

    /// <summary>
    /// Collects the y values (__n8527a891e224136950ff32ca) and x values
    /// (__n19581e27de7ced00ff1ce50b) of the series' usable points into two parallel arrays. A point
    /// is skipped when it is null or when either of its two flags is set. Example: five points with
    /// one null and one flagged give arrays of length 3.
    /// </summary>
    private static void GetSeriesValues(DataSeries3 series, AxisScale2 axis, out double[] values, out double[] xValues)
    {
        // The first pass only counts, so both arrays can be created at their exact size.
        int count = series.lac().Count;
        for (int index = 0; index < series.lac().Count; index++)
        {
            DataPoint3 point = series.lac().GetItem(index);
            if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e())
                count--;
        }
        // Both arrays have the same length and their entries match by index, which the fit methods
        // rely on.
        values = new double[count];
        xValues = new double[count];
        int valueIndex = 0;
        // The second pass repeats the first pass's skip test exactly. If the two tests drifted
        // apart, valueIndex would overrun the arrays or leave trailing zeros.
        for (int index = 0; index < series.lac().Count; index++)
        {
            DataPoint3 point = series.lac().GetItem(index);
            if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e())
                continue;
            values[valueIndex] = point.__n8527a891e224136950ff32ca();
            xValues[valueIndex] = point.__n19581e27de7ced00ff1ce50b();
            valueIndex++;
        }
    }

    /// <summary>
    /// Finds the smallest and largest x among points that are not null and whose
    /// __n6b86b273ff34fce19d6b804e() is not set. It then widens the range by two trendline amounts.
    /// Example: xs from 1 to 5, __nd4735e3a265e16eee03f5971() = 0.5 and
    /// __nef2d127de37b942baad06145() = 2 give 0.5..7.
    /// </summary>
    private static void GetXRange(DataSeries3 series, Cursor trendline, out double min, out double max)
    {
        // These starting values are only placeholders. The first usable point overwrites both, and
        // the case with no usable points is handled after the loop.
        min = 2.147483647e+09;
        max = -2.147483648e+09;
        SeriesCollection2 points = series.lac();
        bool first = true;
        for (int index = 0; index < points.Count; index++)
        {
            // Unlike GetSeriesValues, this test does not skip points whose
            // __n5feceb66ffc86f38d952786c() is set, so those points still count towards the range.
            if (points[index] == null || points[index].__n6b86b273ff34fce19d6b804e())
                continue;
            double x = points[index].__n19581e27de7ced00ff1ce50b();
            // The first usable x sets both bounds, so one point gives a zero-width range before
            // widening.
            if (first)
            {
                min = x;
                max = x;
                first = false;
            }
            if (x < min)
                min = x;
            if (x > max)
                max = x;
        }
        // With no usable points the range collapses to 0..0, so widening is the only thing that
        // gives it width.
        if (first)
        {
            min = 0d;
            max = 0d;
        }
        // The first amount extends the range before the data and the second extends it after, in
        // category units.
        min = min - trendline.__nd4735e3a265e16eee03f5971();
        max = max + trendline.__nef2d127de37b942baad06145();
    }

    /// <summary>
    /// Returns false when the array is null or holds any NaN, and true otherwise. An empty array
    /// passes, and so does an infinite value, such as a power or exponential fit on zero data can
    /// produce.
    /// </summary>
    private static bool HasValidCoefficients(double[] coefficients)
    {
        if (coefficients == null)
            return false;
        foreach (double coefficient in coefficients)
        {
            if (double.IsNaN(coefficient))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Least-squares straight-line fit using one column of x values. When hasIntercept is set, the
    /// intercept is subtracted from every y and the fit goes through MatrixUtil.gbd; otherwise it
    /// goes through gbc. The first row of the result gives the coefficients and result[2][0] gives
    /// R².
    /// </summary>
    private static double[] FitLinear(double[] values, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        // Each row of the design matrix holds only the x value, so the method builds no constant
        // column.
        double[][] matrix = new double[values.Length][];
        for (int index = 0; index < values.Length; index++)
            matrix[index] = new double[] { xValues[index] };
        object[][] result;
        if (hasIntercept)
        {
            // This changes the caller's values array in place, which is why CalculateTrendlines
            // rebuilds the arrays for each trendline.
            for (int index = 0; index < values.Length; index++)
                values[index] = values[index] - intercept;
            result = MatrixUtil.gbd(values, matrix);
        }
        else
        {
            result = MatrixUtil.gbc(values, matrix);
        }
        // The coefficient count comes from the result's first row, not from the matrix width.
        double[] coefficients = new double[result[0].Length];
        for (int index = 0; index < coefficients.Length; index++)
        {
            coefficients[index] = (double)result[0][index];
            // The last coefficient is the constant term that EvaluateTrendline adds. With a fixed
            // intercept it is overwritten by that intercept, so the line passes through it
            // exactly.
            if (index == coefficients.Length - 1 && hasIntercept)
                coefficients[index] = intercept;
        }
        // R² is read from the first entry of the third result row and is reported unchanged to
        // CalculateTrendlines.
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Polynomial least-squares fit whose design matrix has one column per power from x¹ up to
    /// x^order. It uses the same intercept handling, coefficient copy and R² extraction as
    /// FitLinear.
    /// </summary>
    private static double[] FitPolynomial(double[] values, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[xValues.Length][];
        // The order is capped at one less than the number of points. Example: three points with an
        // order of 4 fit only x and x², the highest order those points can support.
        if (order > xValues.Length - 1)
            order = xValues.Length - 1;
        for (int row = 0; row < xValues.Length; row++)
        {
            // Column k holds x^(k+1), built by multiplying the previous column by x, so no
            // Math.Pow call is needed.
            matrix[row] = new double[order];
            matrix[row][0] = xValues[row];
            for (int column = 1; column < order; column++)
                matrix[row][column] = xValues[row] * matrix[row][column - 1];
        }
        object[][] result;
        // When the intercept is fixed, the y values are changed in place before the gbd fit, as in
        // FitLinear.
        if (hasIntercept)
        {
            for (int index = 0; index < values.Length; index++)
                values[index] = values[index] - intercept;
            result = MatrixUtil.gbd(values, matrix);
        }
        else
        {
            result = MatrixUtil.gbc(values, matrix);
        }
        double[] coefficients = new double[result[0].Length];
        for (int index = 0; index < coefficients.Length; index++)
        {
            coefficients[index] = (double)result[0][index];
            if (index == coefficients.Length - 1 && hasIntercept)
                coefficients[index] = intercept;
        }
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Power fit y = b·x^a done as a straight line in log–log space: ln y = a·ln x + ln b. Both
    /// arrays are overwritten with their logarithms, so zero or negative values become negative
    /// infinity or NaN.
    /// </summary>
    private static double[] FitPower(double[] values, double[] xValues, out double rSquared)
    {
        for (int index = 0; index < values.Length; index++)
        {
            values[index] = Math.Log(values[index]);
            xValues[index] = Math.Log(xValues[index]);
        }
        // The fit is always free here, so the last coefficient is ln b.
        double[] coefficients = FitLinear(values, xValues, false, 0d, out rSquared);
        // ln b is turned back into b, so EvaluateTrendline's coefficients[1] · x^coefficients[0]
        // works directly.
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Logarithmic fit y = a·ln x + c done as a straight-line fit against ln x. Only the x array is
    /// overwritten; the y values are used unchanged.
    /// </summary>
    private static double[] FitLogarithmic(double[] values, double[] xValues, out double rSquared)
    {
        for (int index = 0; index < values.Length; index++)
            xValues[index] = Math.Log(xValues[index]);
        // The linear coefficients {a, c} are already the form EvaluateTrendline expects for this
        // kind.
        return FitLinear(values, xValues, false, 0d, out rSquared);
    }

    /// <summary>
    /// Exponential fit y = b·e^(a·x) done as a straight line in ln y: ln y = a·x + ln b. The y
    /// array is overwritten with logarithms, so data at or below zero yields negative infinity or
    /// NaN.
    /// </summary>
    private static double[] FitExponential(double[] values, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        for (int index = 0; index < values.Length; index++)
            values[index] = Math.Log(values[index]);
        double logIntercept = 0d;
        // A fixed intercept b must be moved into the same log space as the y values, so ln b is
        // what FitLinear subtracts and pins.
        if (hasIntercept)
            logIntercept = Math.Log(intercept);
        double[] coefficients = FitLinear(values, xValues, hasIntercept, logIntercept, out rSquared);
        // The pinned case restores the user's intercept directly. The free case exponentiates the
        // fitted ln b. Either way, coefficients[1] ends up as b.
        if (hasIntercept)
            coefficients[1] = intercept;
        else
            coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Draws the label of each visible trendline in the series that has valid coefficients, placed
    /// next to the zaj point left by the drawing pass. A custom text, when set, is drawn as a plain
    /// or boxed label. Otherwise an equation line and an R² line are built from text fragments,
    /// measured, boxed and drawn. An exponent part is drawn raised in a smaller font.
    /// </summary>
    internal static void DrawTrendlineLabels(Canvas context, DataSeries3 series)
    {
        int stringKey = 3;
        bool isBarChart = false;
        // For the three bar kinds, labels go centred below the anchor. For all other kinds they go
        // to its left and are vertically centred.
        if (series.lao() == TokenKind5.BarClustered || series.lao() == TokenKind5.BarStacked || series.lao() == TokenKind5.BarStacked100)
            isBarChart = true;
        for (int index = 0; index < series.lad().Count; index++)
        {
            Cursor trendline = series.lad().aind(index);
            if (!trendline.zam().avlq())
                continue;
            if (!HasValidCoefficients(trendline.zaq()))
                continue;
            string text = null;
            // A custom label text, when present, replaces the equation and R² text completely;
            // both custom branches end this iteration.
            if (trendline.__n6b51d431df5d7f141cbececc().__ne629fa6598d732768f7c726b() != null)
            {
                text = trendline.__n6b51d431df5d7f141cbececc().__ne629fa6598d732768f7c726b();
                // When zap().zbz() is true, the label is sized from zbx()'s own dimensions and
                // drawn as a text box instead of measured text.
                if (trendline.zap().zbz())
                {
                    CellData boxLabel = trendline.zap();
                    Size boxSize = new Size(boxLabel.zbx().__n4ec9599fc203d176a301536c(), boxLabel.zbx().__n535fa30d7e25dd8a49f15367());
                    // The box sits 8 px left of the anchor and is vertically centred on it.
                    // Example: anchor (300, 120) with a 60×20 box gives a top-left corner of (232,
                    // 110).
                    Rectangle boxBounds = new Rectangle((int)trendline.zaj.X - boxSize.Width - 8, (int)trendline.zaj.Y - boxSize.Height / 2, boxSize.Width, boxSize.Height);
                    if (isBarChart)
                        boxBounds = new Rectangle((int)trendline.zaj.X - boxSize.Width / 2, (int)trendline.zaj.Y + 10, boxSize.Width, boxSize.Height);
                    // Bounds are assigned to aejk and then aekf() is called. The rectangle
                    // actually drawn is read back from aejj, so this order must stay as it is.
                    boxLabel.zbx().aejk = boxBounds;
                    boxLabel.zbx().aekf();
                    RectangleF boxTextBounds = new RectangleF((float)boxLabel.zbx().aejj.X, (float)boxLabel.zbx().aejj.Y, (float)boxLabel.zbx().__n4ec9599fc203d176a301536c(), (float)boxLabel.zbx().aejj.Height);
                    DrawLabelTextBox(context, boxTextBounds, boxLabel);
                    continue;
                }
                // An empty custom text draws nothing.
                if (text == "")
                    continue;
                CellData customLabel = trendline.zap();
                SizeF pageSize = new SizeF((float)trendline.zal().__n5feceb66ffc86f38d952786c(), (float)trendline.zal().GetHeight());
                // The custom text is measured as rotated text within the page size from zal(),
                // using the label's font and alignment values, so the box fits the text as it will
                // be drawn.
                Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, customLabel.__n19581e27de7ced00ff1ce50b(), customLabel.zbx().__n5f9c4ab08cac7457e9111a30(), pageSize, customLabel.__n4a44dc15364204a80fe80e90(), customLabel.__n4fc82b26aecb47d2868c4efb());
                // Placement follows the same rule as the box label: left of the anchor, or centred
                // below it on bar charts.
                Rectangle labelBounds = new Rectangle((int)trendline.zaj.X - textSize.Width - 8, (int)trendline.zaj.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                if (isBarChart)
                    labelBounds = new Rectangle((int)trendline.zaj.X - textSize.Width / 2, (int)trendline.zaj.Y + 10, textSize.Width, textSize.Height);
                customLabel.zbx().aejk = labelBounds;
                customLabel.zbx().aekf();
                RectangleF customBounds = new RectangleF((float)customLabel.zbx().aejj.X, (float)customLabel.zbx().aejj.Y, (float)customLabel.zbx().aejj.Width, (float)customLabel.zbx().aejj.Height);
                // The drawn rectangle is pulled back inside the page from zal() before the fill
                // and border are painted.
                CellTextLayout.ClampRectToPage(ref customBounds, trendline.zal());
                RectangleF customFrame = customBounds;
                // The frame is grown by 4 px above and below the text, with no horizontal growth.
                customFrame.Inflate(0f, 4f);
                BrushFactory2.PaintRectangle(context, customFrame, customLabel.zbx().aejy());
                LineStyleRenderer.DrawRectangle(context, customFrame, customLabel.zbx().aejz());
                CellTextLayout.DrawRotatedText(context, customLabel, Rectangle.Round(customBounds), text, customLabel.__n19581e27de7ced00ff1ce50b(), customLabel.zbx().__n5f9c4ab08cac7457e9111a30(), customLabel.zbx().__n4e07408562bedb8b60ce05c1(), customLabel.__n4a44dc15364204a80fe80e90(), customLabel.__n4fc82b26aecb47d2868c4efb());
                continue;
            }

            // Each list holds the label fragments in order: the normal text, then an optional part
            // drawn smaller and raised, then optional trailing normal text. The measuring and
            // drawing code below reads them by these positions.
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();
            // __n4e07408562bedb8b60ce05c1() controls whether an equation is built. iom supplies
            // one formatted string per coefficient, read by the same index as coefficients.
            if (trendline.__n4e07408562bedb8b60ce05c1())
            {
                double[] coefficients = trendline.zaq();
                string[] formatted = iom(series.kzu(), trendline.zaq(), trendline);
                switch (trendline.__n4fc82b26aecb47d2868c4efb())
                {
                    case MarkerKind2.Exponential:
                        text = RecordTableEnumerator.b("", stringKey);
                        // A sign fragment is added only for negative values. Since iom's strings
                        // are appended right after, the magnitude tests on the next lines use
                        // Math.Abs.
                        if (coefficients[1] < 0d)
                            text += RecordTableEnumerator.b("", stringKey);
                        // A coefficient whose magnitude is exactly 1 is written without its
                        // number; only the fragment that follows is added.
                        if (Math.Abs(coefficients[1]) != 1d)
                            text = string.Concat(text, formatted[1], RecordTableEnumerator.b("", stringKey));
                        else
                            text += RecordTableEnumerator.b("", stringKey);
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.b("", stringKey);
                        if (Math.Abs(coefficients[0]) != 1d)
                            text = string.Concat(text, formatted[0], RecordTableEnumerator.b("", stringKey));
                        else
                            text += RecordTableEnumerator.b("", stringKey);
                        equationParts.Add(text);
                        break;
                    case MarkerKind2.Linear:
                        text = RecordTableEnumerator.b("", stringKey);
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.b("", stringKey);
                        if (Math.Abs(coefficients[0]) != 1d)
                            text = string.Concat(text, formatted[0], RecordTableEnumerator.b("", stringKey));
                        else
                            text += RecordTableEnumerator.b("", stringKey);
                        // A zero constant term is left out, and the fragment before it is chosen
                        // by the constant's sign.
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            else if (coefficients[1] < 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            text += formatted[1];
                        }
                        equationParts.Add(text);
                        break;
                    case MarkerKind2.Logarithmic:
                        text = RecordTableEnumerator.b("", stringKey);
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.b("", stringKey);
                        if (Math.Abs(coefficients[0]) != 1d)
                            text = string.Concat(text, formatted[0], RecordTableEnumerator.b("", stringKey));
                        else
                            text += RecordTableEnumerator.b("", stringKey);
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            else if (coefficients[1] < 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            text += formatted[1];
                            equationParts.Add(text);
                        }
                        break;
                    case MarkerKind2.Polynomial:
                        // Polynomial labels assume at least three coefficients, read from index 0
                        // as the highest power.
                        text = RecordTableEnumerator.b("", stringKey);
                        // A non-zero leading term adds two parts, the base and a raised fragment,
                        // so the equation then has three parts and is laid out with a raised
                        // exponent. A zero leading term leaves one part.
                        if (coefficients[0] != 0d)
                        {
                            if (coefficients[0] < 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            if (Math.Abs(coefficients[0]) != 1d)
                                text = string.Concat(text, formatted[0], RecordTableEnumerator.b("", stringKey));
                            else
                                text += RecordTableEnumerator.b("", stringKey);
                            equationParts.Add(text);
                            equationParts.Add(RecordTableEnumerator.b("", stringKey));
                        }
                        text = "";
                        // The middle term always gets a sign fragment, because it follows the
                        // leading term, unlike the first term, which gets one only when negative.
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] < 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            else
                                text += RecordTableEnumerator.b("", stringKey);
                            if (Math.Abs(coefficients[1]) != 1d)
                                text = string.Concat(text, formatted[1], RecordTableEnumerator.b("", stringKey));
                            else
                                text += RecordTableEnumerator.b("", stringKey);
                        }
                        // The constant is appended only when non-zero, with the fragment chosen by
                        // its sign, as in the linear case.
                        if (coefficients[2] != 0d)
                        {
                            if (coefficients[2] > 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            else if (coefficients[2] < 0d)
                                text += RecordTableEnumerator.b("", stringKey);
                            text += formatted[2];
                        }
                        equationParts.Add(text);
                        break;
                    // Power and exponential labels always produce two parts: the scale factor as
                    // normal text and the exponent as the raised part.
                    case MarkerKind2.Power:
                        text = RecordTableEnumerator.b("", stringKey);
                        if (coefficients[1] < 0d)
                            text += RecordTableEnumerator.b("", stringKey);
                        if (Math.Abs(coefficients[1]) != 1d)
                            text = string.Concat(text, formatted[1], RecordTableEnumerator.b("", stringKey));
                        else
                            text += RecordTableEnumerator.b("", stringKey);
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.b("", stringKey);
                        text += formatted[0];
                        equationParts.Add(text);
                        break;
                }
            }
            // __n4b227777d4dd1fc61c6f884f() controls the R² line. It always has exactly three
            // parts: a prefix, a small raised part and the formatted value.
            if (trendline.__n4b227777d4dd1fc61c6f884f())
            {
                text = "";
                text += RecordTableEnumerator.b("", stringKey);
                rSquaredParts.Add(text);
                rSquaredParts.Add(RecordTableEnumerator.b("", stringKey));
                // The number format starts as a default fragment and is treated as general unless
                // the trendline's own format replaces it.
                bool isGeneralFormat = true;
                string numberFormat = RecordTableEnumerator.b("", stringKey);
                if (trendline.__n6b51d431df5d7f141cbececc().__n6b51d431df5d7f141cbececc() != "")
                {
                    numberFormat = trendline.__n6b51d431df5d7f141cbececc().__n6b51d431df5d7f141cbececc();
                    isGeneralFormat = false;
                    // A user format that matches this fragment, ignoring case, is treated like the
                    // default, so the trimming below still applies.
                    if (numberFormat.ToLower().Equals(RecordTableEnumerator.b("", stringKey)))
                    {
                        numberFormat = RecordTableEnumerator.b("", stringKey);
                        isGeneralFormat = true;
                    }
                }
                text = RecordTableEnumerator.b("", stringKey);
                // R² from zar() is formatted with the chart's page setup and the chosen format.
                string rSquaredText = ValueFormatter2.FormatWithEngine(series.kzu().GetPageSetup(), trendline.zar(), numberFormat);
                // Only general formatting is changed further: non-zero results lose trailing
                // zeros, and zero results are formatted again from the raw value.
                if (isGeneralFormat)
                {
                    // double.Parse uses the current culture, like the decimal separator
                    // TrimTrailingZeros looks for.
                    if (double.Parse(rSquaredText) != 0d)
                    {
                        rSquaredText = TrimTrailingZeros(rSquaredText);
                    }
                    else
                    {
                        // When the formatted text reads as zero, the raw R² may still be small but
                        // non-zero. It is formatted again and, if written in E notation, rebuilt
                        // from the trimmed mantissa, a fragment and the exponent digits.
                        double rSquared = trendline.zar();
                        rSquaredText = rSquared.ToString(RecordTableEnumerator.b("", stringKey));
                        // Splitting on 'E' separates the mantissa from the exponent. Text without
                        // an 'E' gives one part and is used as it is.
                        string[] parts = rSquaredText.Split(new char[] { 'E' });
                        if (parts.Length > 1)
                        {
                            rSquaredText = string.Concat(TrimTrailingZeros(parts[0]), RecordTableEnumerator.b("", stringKey));
                            for (int part = 1; part < parts.Length; part++)
                                rSquaredText += parts[part];
                        }
                    }
                }
                text += rSquaredText;
                rSquaredParts.Add(text);
            }

            // The joined strings are used to detect an empty label and to draw a one-part equation
            // as one string.
            string equation = "";
            for (int part = 0; part < equationParts.Count; part++)
                equation += (string)equationParts[part];
            string rSquaredLabel = "";
            for (int part = 0; part < rSquaredParts.Count; part++)
                rSquaredLabel += (string)rSquaredParts[part];
            // When both lines are empty, nothing is drawn, not even a frame.
            if (equation == "" && rSquaredLabel == "")
                continue;

            CellData label = trendline.zap();
            // The raised parts use a font 0.7 times the size of the label font. Example: a 10 pt
            // label font gives 7 pt raised text.
            Font smallFont = new Font(label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971().FontFamily, label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971().Size * 0.7f);
            SizeF equationSize = new SizeF(0f, 0f);
            // A one-part equation is measured as a whole. A multi-part equation adds up the widths
            // of its parts, each in its own font, but takes its height only from the first part.
            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    equationSize = TextLayoutHelper.MeasureUnboundedTextSize(context, equation, label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                }
                else
                {
                    SizeF partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, (string)equationParts[0], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                    equationSize.Width += partSize.Width;
                    equationSize.Height += partSize.Height;
                    partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, (string)equationParts[1], smallFont);
                    equationSize.Width += partSize.Width;
                    if (equationParts.Count > 2)
                    {
                        partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, (string)equationParts[2], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                        equationSize.Width += partSize.Width;
                    }
                }
            }
            // The R² line is measured part by part in the same way. Its height also comes from the
            // first part only.
            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                SizeF partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, (string)rSquaredParts[0], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                rSquaredSize.Width += partSize.Width;
                rSquaredSize.Height += partSize.Height;
                partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, (string)rSquaredParts[1], smallFont);
                rSquaredSize.Width += partSize.Width;
                partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, (string)rSquaredParts[2], label.__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
                rSquaredSize.Width += partSize.Width;
            }
            // Each line's raise is a quarter of its measured height. Example: a 20 px line rises 5
            // px, so the line's box grows to 25 px to leave room for the raised text.
            float equationRaise = equationSize.Height / 4f;
            if (equationParts.Count > 1)
                equationSize.Height += equationRaise;
            float rSquaredRaise = rSquaredSize.Height / 4f;
            if (equationParts.Count > 1)
                rSquaredSize.Height += rSquaredRaise;

            // The label box is as wide as the wider line and as tall as both lines together.
            float labelWidth = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
            float labelHeight = equationSize.Height + rSquaredSize.Height;
            // The same placement as the custom labels: 8 px left of the anchor and vertically
            // centred, or centred 10 px below it on bar charts.
            RectangleF labelRect = new RectangleF(trendline.zaj.X - labelWidth - 8f, trendline.zaj.Y - labelHeight / 2f, labelWidth, labelHeight);
            if (isBarChart)
                labelRect = new RectangleF(trendline.zaj.X - labelWidth / 2f, trendline.zaj.Y + 10f, labelWidth, labelHeight);
            // The box is rounded into aejk. After aekf(), the text origin is read from aejj, so
            // these two calls must come before the copy below.
            label.zbx().aejk = Rectangle.Round(labelRect);
            label.zbx().aekf();
            RectangleF textBounds = ImageUtil.ToRectangleF(ImageUtil.CopyRectangle(label.zbx().aejj));
            // The text rectangle is kept inside the page from zal(), and the frame is built from
            // the clamped rectangle.
            CellTextLayout.ClampRectToPage(ref textBounds, trendline.zal());
            RectangleF frameBounds = ImageUtil.CopyRectangleF(textBounds);
            // The frame is larger than the text rectangle by 2 px on each side and 4 px above and
            // below.
            frameBounds.Inflate(2f, 4f);
            BrushFactory2.PaintRectangle(context, frameBounds, label.zbx().aejy());
            LineStyleRenderer.DrawRectangle(context, frameBounds, label.zbx().aejz());
            PointF position = textBounds.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            // The narrower line gets half the difference as a left indent, so both lines are
            // centred in the box. Example: widths 120 and 80 give the R² line an indent of 20.
            if (equationSize.Width > rSquaredSize.Width)
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
            else
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;

            if (equationParts.Count > 0)
            {
                // A one-part equation is drawn in one call at the text origin, with no raise.
                if (equationParts.Count == 1)
                {
                    context.__n5feceb66ffc86f38d952786c(equation, label.zbx().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                }
                else
                {
                    // The base text is drawn lowered by the raise. The smaller part is then drawn
                    // at the original y, so it sits one raise higher than the base.
                    position.X += equationIndent;
                    position.Y += equationRaise;
                    string part = (string)equationParts[0];
                    context.__n5feceb66ffc86f38d952786c(part, label.zbx().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                    // The following part's x is found by measuring the text just drawn in the
                    // drawing font, so each part starts where the previous one ends.
                    SizeF partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, part, label.zbx().__n5f9c4ab08cac7457e9111a30());
                    position.X += partSize.Width;
                    position.Y -= equationRaise;
                    string exponent = (string)equationParts[1];
                    context.DrawString(exponent, smallFont, new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                    if (equationParts.Count > 2)
                    {
                        partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, exponent, smallFont);
                        position.X += partSize.Width;
                        // Trailing text goes back down to the base line.
                        position.Y += equationRaise;
                        part = (string)equationParts[2];
                        context.__n5feceb66ffc86f38d952786c(part, label.zbx().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                    }
                }
            }
            // The R² line starts at the left of the text rectangle, one full equation height down.
            // It uses the same three-step raised layout as the equation.
            if (rSquaredParts.Count > 0)
            {
                position.X = textBounds.X;
                position.Y = textBounds.Y + equationSize.Height;
                position.X += rSquaredIndent;
                position.Y += rSquaredRaise;
                string part = (string)rSquaredParts[0];
                context.__n5feceb66ffc86f38d952786c(part, label.zbx().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                SizeF partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, part, label.zbx().__n5f9c4ab08cac7457e9111a30());
                position.X += partSize.Width;
                position.Y -= rSquaredRaise;
                string exponent = (string)rSquaredParts[1];
                context.DrawString(exponent, smallFont, new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                if (rSquaredParts.Count > 2)
                {
                    partSize = TextLayoutHelper.MeasureUnboundedTextSize(context, exponent, smallFont);
                    position.X += partSize.Width;
                    position.Y += rSquaredRaise;
                    part = (string)rSquaredParts[2];
                    context.__n5feceb66ffc86f38d952786c(part, label.zbx().__n5f9c4ab08cac7457e9111a30(), new SolidBrush(label.zbx().__n4e07408562bedb8b60ce05c1()), position);
                }
            }
        }
    }

    /// <summary>
    /// Draws a label's text inside the given rectangle as a block. The block takes its horizontal
    /// and vertical alignment from the label's two alignment values, converted by
    /// ToStringAlignment, and uses the label's __nb17ef6d19c7a5b1ee83b907c() content and zbx()
    /// font.
    /// </summary>
    private static void DrawLabelTextBox(Canvas context, RectangleF bounds, CellData label)
    {
        TextAlignment style = new TextAlignment();
        style.Horizontal(TextLayoutHelper.ToStringAlignment(label.__n4a44dc15364204a80fe80e90()));
        style.Vertical(TextLayoutHelper.ToStringAlignment(label.__n4fc82b26aecb47d2868c4efb()));
        // The layout object gets the rectangle, the alignment style, the content and the font, and
        // then draws itself on the canvas.
        TextBlockLayout textBox = new TextBlockLayout(bounds, style, label.__nb17ef6d19c7a5b1ee83b907c(), label.zbx().__n5f9c4ab08cac7457e9111a30());
        textBox.Draw(context);
    }

    /// <summary>
    /// Removes trailing '0' characters and current-culture decimal separators from the end of the
    /// text. Example: "0.9500" becomes "0.95" and "1.000" becomes "1". Null or empty input returns
    /// an empty string.
    /// </summary>
    private static string TrimTrailingZeros(string text)
    {
        if (text == null || text == "")
            return "";
        // The separator comes from the current culture, so "0,50" is trimmed where the comma is
        // the decimal separator.
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int index = text.Length - 1;
        char current = text[index];
        // The loop walks back from the end while the character is a zero or the separator, and
        // stops at index −1 when every character matches.
        while (current == '0' || current == decimalSeparator)
        {
            index--;
            if (index < 0)
                break;
            current = text[index];
        }
        // The kept prefix runs up to the last character that is neither a zero nor the separator.
        // When every character matched, index + 1 is 0 and the result is empty.
        return text.Substring(0, index + 1);
    }
}
