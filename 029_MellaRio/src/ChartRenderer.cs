/*
 * Fits regression curves to a chart's data series and turns them into drawable trendline geometry
 * and labels. RenderSeries runs first: for each series with trendlines it collects the usable
 * points, runs the fit that matches each visible trendline's kind, and stores the coefficients and
 * R-squared on the trendline. The column and bar entry points later read those coefficients back,
 * evaluate the curve across the category range, map values to pixels, and hand the resulting
 * geometry to the trendline's shape, recording an end point. RenderLegend relies on that end point
 * and on the stored coefficients and R-squared to place and compose each label, so it has to run
 * after the drawing pass. Moving averages skip the fitting step and are computed from the raw
 * points at draw time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Computes chart trendlines and draws them together with their equation labels.
/// </summary>
internal partial struct ChartRenderer
{
    #region FITTING

    /// <summary>
    /// Fits every visible trendline of every series of the chart.
    /// </summary>
    internal static void RenderSeries(PageRenderer2 chart)
    {
        // Each element of the collection returned by Sheets is iterated as a data series. The
        // foreach statement casts each element to DataSeries2, so an element of another type
        // throws InvalidCastException.
        SegmentCollection seriesCollection = chart.Sheets();
        foreach (DataSeries2 series in seriesCollection)
        {
            // A series with no trendlines is skipped before any axis lookup or point collection is
            // done for it.
            if (series.Trendlines().Count == 0)
                continue;

            AxisScale3 axis;
            // The axis is chosen per series from the secondary-axis flag and passed to the point
            // collector together with the series.
            if (!series.UsesSecondaryAxis())
                axis = chart.LeftMargin();
            else
                axis = chart.RightMargin();

            // Trendlines are walked by index because the collection is read through ItemAt rather
            // than enumerated.
            for (int index = 0; index < series.Trendlines().Count; index++)
            {
                double[] yValues;
                double[] xValues;
                // The arrays are collected again for every trendline because the fitters rewrite
                // them in place: log transforms and intercept subtraction replace the stored
                // values. Sharing one pair of arrays would feed already transformed data to the
                // next trendline.
                CollectPointValues(series, axis, out yValues, out xValues);
                // Starts at zero so that a moving average, or any kind the switch does not match,
                // stores an R-squared of zero.
                double rSquared = 0d;
                ItemFrame trendline = series.Trendlines().ItemAt(index);

                // A hidden trendline is left alone, so its earlier coefficients and R-squared stay
                // on it.
                if (!trendline.Shape().IsVisible())
                    continue;
                // Both arrays are sized from the same count, so these two checks reject the same
                // cases. With fewer than two usable points no fit is attempted, and the trendline
                // keeps whatever coefficients and R-squared it already had.
                if (xValues.Length < 2)
                    continue;
                if (yValues.Length < 2)
                    continue;

                // Exponential, linear and polynomial fits honour a set intercept; logarithmic and
                // power fits ignore it.
                switch (trendline.Type())
                {
                    case MarkerKind2.Exponential:
                        trendline.SetCoefficients(FitExponential(yValues, xValues, trendline.HasIntercept(), trendline.Intercept(), out rSquared));
                        break;
                    case MarkerKind2.Linear:
                        trendline.SetCoefficients(FitLinear(yValues, xValues, trendline.HasIntercept(), trendline.Intercept(), out rSquared));
                        break;
                    case MarkerKind2.Logarithmic:
                        trendline.SetCoefficients(FitLogarithmic(yValues, xValues, out rSquared));
                        break;
                    // A moving average has no coefficients to fit. The drawing code averages the
                    // raw points itself, and the R-squared stored below stays zero.
                    case MarkerKind2.MovingAverage:
                        break;
                    case MarkerKind2.Polynomial:
                        // The requested order is passed as is; FitPolynomial lowers it when there
                        // are too few points to support it.
                        trendline.SetCoefficients(FitPolynomial(yValues, xValues, trendline.Order(), trendline.HasIntercept(), trendline.Intercept(), out rSquared));
                        break;
                    case MarkerKind2.Power:
                        trendline.SetCoefficients(FitPower(yValues, xValues, out rSquared));
                        break;
                }

                // Runs for every visible trendline that got past the point checks, including
                // moving averages, which therefore always get zero.
                trendline.SetRSquared(rSquared);
            }
        }
    }

    /// <summary>
    /// Collects the values and the categories of the points that carry data.
    /// </summary>
    private static void CollectPointValues(DataSeries2 series, AxisScale3 axis, out double[] yValues, out double[] xValues)
    {
        // The first pass counts the usable points so that both arrays can be sized exactly. For
        // example, five points with one null and one empty give arrays of length three.
        int count = series.Points().Count;
        for (int index = 0; index < series.Points().Count; index++)
        {
            DataPoint point = series.Points().GetPoint(index);
            if (point == null || point.IsEmpty() || point.IsSkipped())
                count--;
        }

        yValues = new double[count];
        xValues = new double[count];
        int position = 0;
        // The second pass has to apply the same three filters as the first, or position would run
        // past the array length or leave slots unfilled.
        for (int index = 0; index < series.Points().Count; index++)
        {
            DataPoint point = series.Points().GetPoint(index);
            if (point == null)
                continue;
            if (point.IsEmpty())
                continue;
            if (point.IsSkipped())
                continue;

            // Values are copied in collection order, so yValues[i] and xValues[i] always come from
            // the same point.
            yValues[position] = point.YValue();
            xValues[position] = point.XValue();
            position++;
        }
    }

    /// <summary>
    /// Returns the range of categories covered by the trendline, forecasts included.
    /// </summary>
    private static void GetXRange(DataSeries2 series, ItemFrame trendline, out double minX, out double maxX)
    {
        // These start values never survive: the first usable point overwrites both through the
        // first flag, and a series with no usable points is reset to zero below.
        minX = int.MaxValue;
        maxX = int.MinValue;
        PointCollection points = series.Points();
        bool first = true;
        for (int index = 0; index < points.Count; index++)
        {
            // Only null and skipped points are filtered here. Empty points still count, so an
            // empty category at either end still widens the range, unlike the data handed to the
            // fitters.
            if (points[index] == null)
                continue;
            if (points[index].IsSkipped())
                continue;

            double x = points[index].XValue();
            if (first)
            {
                minX = x;
                maxX = x;
                first = false;
            }
            if (x < minX)
                minX = x;
            if (x > maxX)
                maxX = x;
        }

        // With no usable point at all, the range collapses to zero before the forecast extensions
        // are applied.
        if (first)
        {
            minX = 0d;
            maxX = 0d;
        }

        // The backward and forward forecasts stretch the range past the data. For example, points
        // at x from 1 to 5 with Backward 0.5 and Forward 2 give a range of 0.5 to 7.
        minX = minX - trendline.Backward();
        maxX = maxX + trendline.Forward();
    }

    /// <summary>
    /// Computes the average of the period ending at the given point.
    /// </summary>
    /// <returns>True, if all points of the period are missing.</returns>
    private static bool ComputeMovingAverage(int index, int period, ArrayList points, out double average)
    {
        // The window covers positions index minus period plus one through index, both included.
        // For period 3 at index 4 that is positions 2, 3 and 4, so callers must start index at no
        // less than period minus one.
        double sum = 0d;
        int missing = 0;
        for (int position = index - period + 1; position <= index; position++)
        {
            DataPoint point = (DataPoint)points[position];
            // Null and empty points count as missing; skipped points are still averaged.
            if (point == null || point.IsEmpty())
                missing++;
            else
                sum += point.YValue();
        }

        // When every point in the window is missing the method returns true, and the callers leave
        // that position out of the line.
        if (period == missing)
        {
            average = 0d;
            return true;
        }

        // Missing points shrink the divisor rather than counting as zero. For example, values 2,
        // empty and 6 with period 3 give 8 / 2 = 4.
        average = sum / (period - missing);
        return false;
    }

    /// <summary>
    /// Evaluates the trendline at the given category.
    /// </summary>
    private static double EvaluateTrendline(ItemFrame trendline, double x)
    {
        // Coefficient layouts by kind: exponential is [rate, multiplier], linear and logarithmic
        // are [factor, constant], power is [exponent, multiplier], and polynomial lists the
        // highest power first.
        double[] coefficients = trendline.Coefficients();
        switch (trendline.Type())
        {
            case MarkerKind2.Exponential:
                // y = c1 * e^(c0 * x). For example, c0 = 0.5, c1 = 2 and x = 2 give 2e, about
                // 5.44.
                return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
            case MarkerKind2.Linear:
                return coefficients[0] * x + coefficients[1];
            case MarkerKind2.Logarithmic:
                // Math.Log returns NaN for negative x and negative infinity for zero, so the curve
                // has no finite value there.
                return coefficients[0] * Math.Log(x) + coefficients[1];
            case MarkerKind2.MovingAverage:
                // Moving averages are drawn from point averages and are never evaluated through
                // this method.
                return 0d;
            case MarkerKind2.Polynomial:
                {
                    double sum = 0d;
                    // Coefficient i multiplies x raised to the power length minus one minus i. For
                    // example, [2, 3, 1] at x = 2 gives 2*4 + 3*2 + 1 = 15.
                    for (int index = 0; index < coefficients.Length; index++)
                        sum += coefficients[index] * Math.Pow(x, coefficients.Length - 1 - index);
                    return sum;
                }
            case MarkerKind2.Power:
                return coefficients[1] * Math.Pow(x, coefficients[0]);
        }

        // A kind that the switch does not list evaluates to zero.
        return 0d;
    }

    /// <summary>
    /// Checks that the coefficients exist and are all numbers.
    /// </summary>
    private static bool AreCoefficientsValid(double[] coefficients)
    {
        // Null stands for a trendline that has never been given coefficients; the draw and label
        // passes skip it.
        if (coefficients == null)
            return false;

        // Only NaN is rejected; infinite coefficients pass this check.
        foreach (double value in coefficients)
        {
            if (double.IsNaN(value))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Fits a straight line; with a set intercept the line is forced through it.
    /// </summary>
    private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        // The design matrix has a single column holding x, and one row per point.
        double[][] matrix = new double[yValues.Length][];
        for (int index = 0; index < yValues.Length; index++)
            matrix[index] = new double[] { xValues[index] };

        object[][] result;
        // With a set intercept, the intercept is subtracted from every y and the regression is run
        // without a constant, so the fitted line passes through (0, intercept). For example,
        // intercept 5 with y = {7, 9} and x = {1, 2} regresses {2, 4} against {1, 2}, which gives
        // slope 2.
        if (hasIntercept)
        {
            for (int index = 0; index < yValues.Length; index++)
                yValues[index] = yValues[index] - intercept;
            // Results are read as coefficients in row 0 and R-squared as the first entry of row 2.
            result = MatrixUtil.RegressThroughOrigin(yValues, matrix);
        }
        else
        {
            result = MatrixUtil.Regress(yValues, matrix);
        }

        // The number of coefficients follows the length of the first result row.
        double[] coefficients = new double[result[0].Length];
        for (int index = 0; index < coefficients.Length; index++)
        {
            coefficients[index] = (double)result[0][index];
            // The last slot is the constant term in the layout EvaluateTrendline reads, so a set
            // intercept replaces whatever the regression left there.
            if (index == coefficients.Length - 1 && hasIntercept)
                coefficients[index] = intercept;
        }

        // With a set intercept, this R-squared comes from the regression of the shifted y values.
        rSquared = (double)result[2][0];
        return coefficients;
    }

    /// <summary>
    /// Fits a polynomial of the given order.
    /// </summary>
    private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
    {
        double[][] matrix = new double[xValues.Length][];
        // The order is capped at the number of points minus one. For example, three points with
        // order 4 fit a polynomial of order 2.
        if (order > xValues.Length - 1)
            order = xValues.Length - 1;

        for (int row = 0; row < xValues.Length; row++)
        {
            // Each row holds x, x², …, x^order, with every column built by multiplying the
            // previous one by x. For example, x = 3 with order 3 gives [3, 9, 27].
            matrix[row] = new double[order];
            matrix[row][0] = xValues[row];
            for (int column = 1; column < order; column++)
                matrix[row][column] = xValues[row] * matrix[row][column - 1];
        }

        object[][] result;
        // The intercept is handled the same way as in FitLinear: shift y, regress without a
        // constant, then write the intercept into the last coefficient.
        if (hasIntercept)
        {
            for (int index = 0; index < yValues.Length; index++)
                yValues[index] = yValues[index] - intercept;
            result = MatrixUtil.RegressThroughOrigin(yValues, matrix);
        }
        else
        {
            result = MatrixUtil.Regress(yValues, matrix);
        }

        // The coefficients come back in the highest-power-first order that EvaluateTrendline
        // expects for polynomials.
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
    /// Fits a power curve.
    /// </summary>
    private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
    {
        // Taking logs of both axes turns y = a * x^b into ln y = b ln x + ln a, which is a
        // straight line. Both arrays are overwritten in place.
        for (int index = 0; index < yValues.Length; index++)
        {
            yValues[index] = Math.Log(yValues[index]);
            xValues[index] = Math.Log(xValues[index]);
        }

        // The linear fit yields [b, ln a]; the slope is already the exponent.
        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        // Only the multiplier is transformed back. For example, a fit of ln y = 2 ln x + ln 3
        // stores [2, 3].
        coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    /// <summary>
    /// Fits a logarithmic curve.
    /// </summary>
    private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
    {
        // Only x is logged, which gives y = a ln x + b. The coefficients from the linear fit are
        // used directly, with no back transform.
        for (int index = 0; index < yValues.Length; index++)
            xValues[index] = Math.Log(xValues[index]);

        double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
        return coefficients;
    }

    /// <summary>
    /// Fits an exponential curve.
    /// </summary>
    private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
    {
        // Logging y turns y = c * e^(k x) into ln y = k x + ln c, so k is the slope of the
        // straight line that is fitted.
        for (int index = 0; index < yValues.Length; index++)
            yValues[index] = Math.Log(yValues[index]);

        double logIntercept = 0d;
        // A set intercept is moved into log space so that the forced line passes through (0, ln
        // intercept). For example, intercept 2 becomes about 0.693.
        if (hasIntercept)
            logIntercept = Math.Log(intercept);

        double[] coefficients = FitLinear(yValues, xValues, hasIntercept, logIntercept, out rSquared);
        // A set intercept is stored as given instead of being run through exp(ln intercept);
        // otherwise the fitted constant ln c goes back to c.
        if (hasIntercept)
            coefficients[1] = intercept;
        else
            coefficients[1] = Math.Exp(coefficients[1]);
        return coefficients;
    }

    #endregion

    #region COLUMN PLOTS

    /// <summary>
    /// Draws the trendlines of a series whose values run vertically.
    /// </summary>
    internal static void RenderColumnPoints(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue)
    {
        // Nothing is drawn when the plot rectangle is empty.
        if (GeometryHelper2.IsEmpty(bounds))
            return;

        for (int index = 0; index < series.Trendlines().Count; index++)
        {
            ItemFrame trendline = series.Trendlines().ItemAt(index);
            if (!trendline.Shape().IsVisible())
                continue;
            // Trendlines that were never fitted, or whose fit produced NaN, are skipped here.
            if (!AreCoefficientsValid(trendline.Coefficients()))
                continue;

            // A linear trendline becomes a straight segment between two evaluated end points. The
            // other fitted kinds are sampled pixel by pixel, and a moving average is built from
            // per-point averages.
            switch (trendline.Type())
            {
                case MarkerKind2.Linear:
                    DrawColumnLinear(context, series, bounds, baseline, baseValue, trendline);
                    break;
                case MarkerKind2.MovingAverage:
                    DrawColumnMovingAverage(context, series, bounds, baseline, baseValue, trendline);
                    break;
                case MarkerKind2.Exponential:
                case MarkerKind2.Logarithmic:
                case MarkerKind2.Polynomial:
                case MarkerKind2.Power:
                    DrawColumnCurve(context, series, bounds, baseline, baseValue, trendline);
                    break;
            }
        }
    }

    private static void DrawColumnLinear(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue, ItemFrame trendline)
    {
        // Repeats the caller's visibility test, so a direct call also leaves hidden trendlines
        // alone.
        if (!trendline.Shape().IsVisible())
            return;

        PageRenderer2 chart = series.Chart();
        AxisKind group = series.AxisGroup();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        // A series outside the primary group reads its category axis from RightMargin and its
        // value axis from BottomMargin; the primary group uses LeftMargin and TopMargin.
        if (group != AxisKind.Primary)
        {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
        }
        else
        {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
        }

        double minX;
        double maxX;
        // The range includes the forward and backward forecasts, so the segment can reach past the
        // data.
        GetXRange(series, trendline, out minX, out maxX);

        // On a logarithmic value axis the limits and the base value are converted with ToLogValue,
        // so heights are proportional in log space.
        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        baseValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(baseValue) : baseValue;

        // The category unit and limits are converted the same way when the category axis is
        // logarithmic.
        double unit = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.MajorUnit()) : categoryAxis.MajorUnit();
        double axisMax = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Maximum()) : categoryAxis.Maximum();
        double axisMin = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Minimum()) : categoryAxis.Minimum();
        // On a time-scale axis the unit is replaced by the interval that AddDateInterval computes
        // from the base unit and the major unit.
        if (categoryAxis.CategoryType() == Orientation2.TimeScale)
            unit = AxisGridPainter.AddDateInterval(ScaleInfo.Days, categoryAxis.BaseUnit(), (int)categoryAxis.MajorUnit(), 0, series.Chart().IsPrintable());

        double span;
        double startOffset;
        double endOffset;
        // In cross-between mode, or while the layout is dirty, the axis is one unit wider and
        // categories sit half a unit in. For example, axisMin 1, axisMax 5 and unit 1 give span 5,
        // start offset 0.5 for minX 1 and end offset 4.5 for maxX 5.
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
        {
            span = axisMax - axisMin + unit;
            startOffset = minX - axisMin + unit / 2d;
            // unit - unit / 2 is half a unit, the same shift as the start offset.
            endOffset = maxX - axisMin + unit - unit / 2d;
        }
        else
        {
            span = axisMax - axisMin;
            startOffset = minX - axisMin;
            endOffset = maxX - axisMin;
        }

        // Pixels per category unit. With the example above and a width of 500, the scale is 100,
        // so the segment runs from Left+50 to Left+450.
        double scale = bounds.Width / span;
        double startX = startOffset * scale;
        // A reversed category axis measures offsets leftward from the right edge.
        if (!categoryAxis.IsReversed())
            startX = bounds.Left + startX;
        else
            startX = bounds.Right - startX;

        double startY = baseline;
        double startValue = EvaluateTrendline(trendline, minX);
        // The height above the baseline is the value's share of the value range times the plot
        // height. For example, range 0 to 100, height 200, value 25 and base 0 give 50 pixels.
        double startHeight = (startValue - baseValue) / (maxValue - minValue) * bounds.Height;
        // A reversed value axis grows downward from the baseline; otherwise the point moves up,
        // since screen y increases downward.
        if (valueAxis.IsReversed())
            startY += startHeight;
        else
            startY -= startHeight;

        double endX = endOffset * scale;
        if (!categoryAxis.IsReversed())
            endX = bounds.Left + endX;
        else
            endX = bounds.Right - endX;

        double endY = baseline;
        double endValue = EvaluateTrendline(trendline, maxX);
        double endHeight = (endValue - baseValue) / (maxValue - minValue) * bounds.Height;
        if (valueAxis.IsReversed())
            endY += endHeight;
        else
            endY -= endHeight;

        // The end points are not clipped to the axis limits; the shape receives a two-point
        // segment.
        trendline.Shape().SetGeometry((float)startX, (float)startY, (float)endX, (float)endY);
        // The end point is recorded so that RenderLegend can anchor the label to it.
        trendline.EndPoint = new PointF((float)endX, (float)endY);
    }

    private static void DrawColumnCurve(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue, ItemFrame trendline)
    {
        if (!trendline.Shape().IsVisible())
            return;

        PageRenderer2 chart = series.Chart();
        AxisKind group = series.AxisGroup();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        if (group != AxisKind.Primary)
        {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
        }
        else
        {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
        }

        // The value range and the base value follow the same log conversion as in the linear case.
        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        baseValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(baseValue) : baseValue;

        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);

        double unit = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.MajorUnit()) : categoryAxis.MajorUnit();
        double axisMax = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Maximum()) : categoryAxis.Maximum();
        double axisMin = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Minimum()) : categoryAxis.Minimum();
        if (categoryAxis.CategoryType() == Orientation2.TimeScale)
            unit = AxisGridPainter.AddDateInterval(ScaleInfo.Days, categoryAxis.BaseUnit(), (int)categoryAxis.MajorUnit(), 0, series.Chart().IsPrintable());

        double span;
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
            span = axisMax - axisMin + unit;
        else
            span = axisMax - axisMin;

        IList points = new ArrayList();
        // One step is the category distance covered by one pixel column, so the curve gets about
        // one sample per pixel. For example, span 5 over 500 pixels gives a step of 0.01.
        double step = span / bounds.Width;
        // Sampling is clamped to the axis limits, so forecasts past the axis are not drawn.
        double x = minX < axisMin ? axisMin : minX;
        double lastX = maxX > axisMax ? axisMax : maxX;

        while (x <= lastX)
        {
            double pixelX;
            // Each sample uses the same half-unit offset rule as the linear segment.
            if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
                pixelX = (x - axisMin + unit / 2d) * bounds.Width / span;
            else
                pixelX = (x - axisMin) * bounds.Width / span;

            if (!categoryAxis.IsReversed())
                pixelX = bounds.Left + pixelX;
            else
                pixelX = bounds.Right - pixelX;

            double pixelY = baseline;
            double value = EvaluateTrendline(trendline, x);
            // Each sample's y follows the same baseline-relative height rule as in the linear
            // case.
            double height = (value - baseValue) / (maxValue - minValue) * bounds.Height;
            if (valueAxis.IsReversed())
                pixelY += height;
            else
                pixelY -= height;

            points.Add(new PointF((float)pixelX, (float)pixelY));
            x += step;
        }

        // Samples are passed with smoothing on, so the path is a spline through them.
        DrawPolyline(context, points, trendline, true);
        // The last sample becomes the label anchor. When no sample was produced, the previous end
        // point stays.
        if (points.Count > 0)
            trendline.EndPoint = (PointF)points[points.Count - 1];
    }

    private static void DrawColumnMovingAverage(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue, ItemFrame trendline)
    {
        if (!trendline.Shape().IsVisible())
            return;

        PageRenderer2 chart = series.Chart();
        AxisKind group = series.AxisGroup();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        if (group != AxisKind.Primary)
        {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
        }
        else
        {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
        }

        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        baseValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(baseValue) : baseValue;

        double unit = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.MajorUnit()) : categoryAxis.MajorUnit();
        double axisMax = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Maximum()) : categoryAxis.Maximum();
        double axisMin = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Minimum()) : categoryAxis.Minimum();
        if (categoryAxis.CategoryType() == Orientation2.TimeScale)
            unit = AxisGridPainter.AddDateInterval(ScaleInfo.Days, categoryAxis.BaseUnit(), (int)categoryAxis.MajorUnit(), 0, series.Chart().IsPrintable());

        double span;
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
            span = axisMax - axisMin + unit;
        else
            span = axisMax - axisMin;

        // The scale is computed once, because every point here maps through the same factor.
        double scale = bounds.Width / span;
        IList points = new ArrayList();
        PointCollection collection = series.Points();
        // The full item list is used, including null, empty and skipped entries, so the period
        // counts categories rather than usable points.
        ArrayList items = collection.Items();

        // Starts at period minus one so that every window lies inside the list. For example,
        // period 3 first plots the point at index 2.
        for (int index = trendline.Period() - 1; index < items.Count; index++)
        {
            DataPoint point = (DataPoint)items[index];
            double average;
            // Windows made up entirely of missing points leave a gap; the surrounding averages are
            // still joined.
            if (ComputeMovingAverage(index, trendline.Period(), items, out average))
                continue;

            // The average is plotted at the x value of the point that ends its window.
            double pixelX;
            if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
                pixelX = (point.XValue() - axisMin + unit / 2d) * scale;
            else
                pixelX = (point.XValue() - axisMin) * scale;

            if (!categoryAxis.IsReversed())
                pixelX = bounds.Left + pixelX;
            else
                pixelX = bounds.Right - pixelX;

            double pixelY = baseline;
            double height = (average - baseValue) / (maxValue - minValue) * bounds.Height;
            if (valueAxis.IsReversed())
                pixelY += height;
            else
                pixelY -= height;

            points.Add(new PointF((float)pixelX, (float)pixelY));
        }

        // Moving averages are passed without smoothing, so straight pieces join the averages.
        DrawPolyline(context, points, trendline, false);
    }

    #endregion

    #region BAR PLOTS

    /// <summary>
    /// Draws the trendlines of a series whose values run horizontally.
    /// </summary>
    internal static void RenderSeriesPoints(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue)
    {
        // Same dispatch as for columns, but every helper maps categories to the vertical direction
        // and values to the horizontal one.
        if (GeometryHelper2.IsEmpty(bounds))
            return;

        for (int index = 0; index < series.Trendlines().Count; index++)
        {
            ItemFrame trendline = series.Trendlines().ItemAt(index);
            if (!trendline.Shape().IsVisible())
                continue;
            if (!AreCoefficientsValid(trendline.Coefficients()))
                continue;

            switch (trendline.Type())
            {
                case MarkerKind2.Linear:
                    DrawBarLinear(context, series, bounds, baseline, baseValue, trendline);
                    break;
                case MarkerKind2.MovingAverage:
                    DrawBarMovingAverage(context, series, bounds, baseline, baseValue, trendline);
                    break;
                case MarkerKind2.Exponential:
                case MarkerKind2.Logarithmic:
                case MarkerKind2.Polynomial:
                case MarkerKind2.Power:
                    DrawBarCurve(context, series, bounds, baseline, baseValue, trendline);
                    break;
            }
        }
    }

    private static void DrawBarLinear(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue, ItemFrame trendline)
    {
        if (!trendline.Shape().IsVisible())
            return;

        PageRenderer2 chart = series.Chart();
        AxisKind group = series.AxisGroup();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        if (group != AxisKind.Primary)
        {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
        }
        else
        {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
        }

        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);

        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        baseValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(baseValue) : baseValue;

        double unit = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.MajorUnit()) : categoryAxis.MajorUnit();
        double axisMax = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Maximum()) : categoryAxis.Maximum();
        double axisMin = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Minimum()) : categoryAxis.Minimum();
        if (categoryAxis.CategoryType() == Orientation2.TimeScale)
            unit = AxisGridPainter.AddDateInterval(ScaleInfo.Days, categoryAxis.BaseUnit(), (int)categoryAxis.MajorUnit(), 0, series.Chart().IsPrintable());

        double span;
        double startOffset;
        double endOffset;
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
        {
            span = axisMax - axisMin + unit;
            startOffset = minX - axisMin + unit / 2d;
            endOffset = maxX - axisMin + unit - unit / 2d;
        }
        else
        {
            span = axisMax - axisMin;
            startOffset = minX - axisMin;
            endOffset = maxX - axisMin;
        }

        // Categories run along the height here, so the scale is pixels per unit vertically.
        double scale = bounds.Height / span;
        double startY = startOffset * scale;
        // The test is the other way round from columns: normally categories climb from the bottom
        // edge, and a reversed axis counts down from the top.
        if (categoryAxis.IsReversed())
            startY = bounds.Top + startY;
        else
            startY = bounds.Bottom - startY;

        double startX = baseline;
        double startValue = EvaluateTrendline(trendline, minX);
        // The value offset is now horizontal, a share of the plot width measured from the
        // baseline.
        double startWidth = (startValue - baseValue) / (maxValue - minValue) * bounds.Width;
        // A reversed value axis grows leftward from the baseline; otherwise values extend to the
        // right.
        if (valueAxis.IsReversed())
            startX -= startWidth;
        else
            startX += startWidth;

        double endY = endOffset * scale;
        if (categoryAxis.IsReversed())
            endY = bounds.Top + endY;
        else
            endY = bounds.Bottom - endY;

        double endX = baseline;
        double endValue = EvaluateTrendline(trendline, maxX);
        double endWidth = (endValue - baseValue) / (maxValue - minValue) * bounds.Width;
        if (valueAxis.IsReversed())
            endX -= endWidth;
        else
            endX += endWidth;

        // As with columns, the two ends are not clipped and the end point anchors the label.
        trendline.Shape().SetGeometry((float)startX, (float)startY, (float)endX, (float)endY);
        trendline.EndPoint = new PointF((float)endX, (float)endY);
    }

    private static void DrawBarCurve(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue, ItemFrame trendline)
    {
        if (!trendline.Shape().IsVisible())
            return;

        PageRenderer2 chart = series.Chart();
        AxisKind group = series.AxisGroup();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        if (group != AxisKind.Primary)
        {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
        }
        else
        {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
        }

        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        baseValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(baseValue) : baseValue;

        double minX;
        double maxX;
        GetXRange(series, trendline, out minX, out maxX);

        double unit = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.MajorUnit()) : categoryAxis.MajorUnit();
        double axisMax = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Maximum()) : categoryAxis.Maximum();
        double axisMin = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Minimum()) : categoryAxis.Minimum();
        if (categoryAxis.CategoryType() == Orientation2.TimeScale)
            unit = AxisGridPainter.AddDateInterval(ScaleInfo.Days, categoryAxis.BaseUnit(), (int)categoryAxis.MajorUnit(), 0, series.Chart().IsPrintable());

        double span;
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
            span = axisMax - axisMin + unit;
        else
            span = axisMax - axisMin;

        IList points = new ArrayList();
        // One step covers one pixel row of the category range.
        double step = span / bounds.Height;
        // Unlike the column curve, sampling is not clamped to the axis limits, so the whole
        // forecast range is sampled.
        double x = minX;

        while (x <= maxX)
        {
            double pixelY;
            if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
                pixelY = (x - axisMin + unit / 2d) * bounds.Height / span;
            else
                pixelY = (x - axisMin) * bounds.Height / span;

            // Uses the same reversed-axis rule as DrawBarLinear: from the bottom normally, from
            // the top when reversed.
            if (categoryAxis.IsReversed())
                pixelY = bounds.Top + pixelY;
            else
                pixelY = bounds.Bottom - pixelY;

            double pixelX = baseline;
            double value = EvaluateTrendline(trendline, x);
            double width = (value - baseValue) / (maxValue - minValue) * bounds.Width;
            if (valueAxis.IsReversed())
                pixelX -= width;
            else
                pixelX += width;

            points.Add(new PointF((float)pixelX, (float)pixelY));
            x += step;
        }

        // The last sample, the one at the largest category value, becomes the label anchor.
        DrawPolyline(context, points, trendline, true);
        if (points.Count > 0)
            trendline.EndPoint = (PointF)points[points.Count - 1];
    }

    private static void DrawBarMovingAverage(Canvas context, DataSeries2 series, Rectangle bounds, float baseline, double baseValue, ItemFrame trendline)
    {
        if (!trendline.Shape().IsVisible())
            return;

        PageRenderer2 chart = series.Chart();
        AxisKind group = series.AxisGroup();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        if (group != AxisKind.Primary)
        {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
        }
        else
        {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
        }

        double minValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Minimum()) : valueAxis.Minimum();
        double maxValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.Maximum()) : valueAxis.Maximum();
        baseValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(baseValue) : baseValue;

        double unit = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.MajorUnit()) : categoryAxis.MajorUnit();
        double axisMax = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Maximum()) : categoryAxis.Maximum();
        double axisMin = categoryAxis.IsLogScale() ? categoryAxis.ToLogValue(categoryAxis.Minimum()) : categoryAxis.Minimum();
        if (categoryAxis.CategoryType() == Orientation2.TimeScale)
            unit = AxisGridPainter.AddDateInterval(ScaleInfo.Days, categoryAxis.BaseUnit(), (int)categoryAxis.MajorUnit(), 0, series.Chart().IsPrintable());

        double span;
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
            span = axisMax - axisMin + unit;
        else
            span = axisMax - axisMin;

        // Vertical pixels per category unit, shared by all averaged points.
        double scale = bounds.Height / span;
        IList points = new ArrayList();
        PointCollection collection = series.Points();
        ArrayList items = collection.Items();

        // The window and gap rules are the same as for columns, with only the axes swapped.
        for (int index = trendline.Period() - 1; index < items.Count; index++)
        {
            DataPoint point = (DataPoint)items[index];
            double average;
            if (ComputeMovingAverage(index, trendline.Period(), items, out average))
                continue;

            double pixelY;
            if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty())
                pixelY = (point.XValue() - axisMin + unit / 2d) * scale;
            else
                pixelY = (point.XValue() - axisMin) * scale;

            if (categoryAxis.IsReversed())
                pixelY = bounds.Top + pixelY;
            else
                pixelY = bounds.Bottom - pixelY;

            double pixelX = baseline;
            double width = (average - baseValue) / (maxValue - minValue) * bounds.Width;
            if (valueAxis.IsReversed())
                pixelX -= width;
            else
                pixelX += width;

            points.Add(new PointF((float)pixelX, (float)pixelY));
        }

        DrawPolyline(context, points, trendline, false);
    }

    #endregion

    #region DRAWING

    /// <summary>
    /// Turns the computed points into the trendline's path.
    /// </summary>
    internal static void DrawPolyline(Canvas context, IList points, ItemFrame trendline, bool smooth)
    {
        // GraphicsPath needs a typed array, so the list is copied first.
        PointF[] array = new PointF[points.Count];
        points.CopyTo(array, 0);
        // With fewer than two points no path is built, and the shape keeps its previous geometry.
        if (array.Length <= 1)
            return;

        GraphicsPath path = new GraphicsPath();
        // AddPolygon adds a closed figure in GDI+, while AddCurve adds a cardinal spline through
        // the points.
        if (!smooth)
            path.AddPolygon(array);
        else
            path.AddCurve(array);

        trendline.Shape().SetGeometry(path);
    }

    /// <summary>
    /// Draws the labels of the trendlines: custom text, or the equation and the R-squared value.
    /// </summary>
    internal static void RenderLegend(Canvas context, DataSeries2 series)
    {
        // The same key is passed to every DecodeString call below that supplies fixed pieces of
        // label text.
        int stringKey = 7;
        bool isBarChart = false;
        // On bar charts a label is centred below the end point instead of being placed to its
        // left.
        if (series.ChartType() == TokenKind5.BarClustered || series.ChartType() == TokenKind5.BarStacked || series.ChartType() == TokenKind5.BarStacked100)
            isBarChart = true;

        for (int index = 0; index < series.Trendlines().Count; index++)
        {
            ItemFrame trendline = series.Trendlines().ItemAt(index);
            if (!trendline.Shape().IsVisible())
                continue;
            if (!AreCoefficientsValid(trendline.Coefficients()))
                continue;

            string text = null;
            // Any non-null text, even an empty one, takes the custom-label path and ends in
            // continue, so no equation or R-squared is composed for that trendline.
            if (trendline.DataLabel().Text() != null)
            {
                text = trendline.DataLabel().Text();
                if (!trendline.DataLabel().HasRichText())
                {
                    // Empty plain text draws nothing at all.
                    if (text != "")
                    {
                        LabelElement customLabel = trendline.DataLabel();
                        // The text is measured against the chart's content area, with the label's
                        // rotation, font and alignment.
                        SizeF area = new SizeF((float)trendline.Shape().Chart().ContentWidth(), (float)trendline.Shape().Chart().ContentHeight());
                        Size textSize = TextMeasurer2.MeasureString(context, text, customLabel.Rotation(), customLabel.Frame().Font(), area, customLabel.HorizontalAlignment(), customLabel.VerticalAlignment());
                        // The label sits 8 pixels left of the end point and is centred on it
                        // vertically. For example, end point (300, 200) and text 80×20 give (212,
                        // 190). On bar charts the text is centred at x 260 and placed 10 pixels
                        // below, at y 210.
                        Rectangle customBounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width - 8, (int)trendline.EndPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                        if (isBarChart)
                            customBounds = new Rectangle((int)trendline.EndPoint.X - textSize.Width / 2, (int)trendline.EndPoint.Y + 10, textSize.Width, textSize.Height);

                        // The requested rectangle goes through UpdateLayout, and only the frame's
                        // resulting Bounds are used from here on.
                        customLabel.Frame().RequestedBounds = new Rectangle(customBounds.X, customBounds.Y, customBounds.Width, customBounds.Height);
                        customLabel.Frame().UpdateLayout();
                        RectangleF customTextBounds = new RectangleF((float)customLabel.Frame().Bounds.X, (float)customLabel.Frame().Bounds.Y, (float)customLabel.Frame().Bounds.Width, (float)customLabel.Frame().Bounds.Height);
                        // ClampToPage adjusts the rectangle through ref before fill, border and
                        // text are placed.
                        trendline.Shape().Chart().ClampToPage(ref customTextBounds);
                        RectangleF customFrameBounds = customTextBounds;
                        // The fill and border extend 4 pixels above and below the text and not at
                        // all sideways.
                        customFrameBounds.Inflate(0f, 4f);
                        customLabel.Frame().Fill().SetBounds(customFrameBounds);
                        customLabel.Frame().Border().SetGeometry(customFrameBounds);
                        CellTextRenderer.DrawRotatableText(context, customLabel, Rectangle.Round(customTextBounds), text, customLabel.Rotation(), customLabel.Frame().Font(), customLabel.Frame().TextColor(), customLabel.HorizontalAlignment(), customLabel.VerticalAlignment());
                    }
                }
                else
                {
                    LabelElement richLabel = trendline.DataLabel();
                    // Rich text is sized from the frame's own text width and height instead of
                    // being measured here.
                    Size richSize = new Size(richLabel.Frame().TextWidth(), richLabel.Frame().TextHeight());
                    Rectangle richBounds = new Rectangle((int)trendline.EndPoint.X - richSize.Width - 8, (int)trendline.EndPoint.Y - richSize.Height / 2, richSize.Width, richSize.Height);
                    if (isBarChart)
                        richBounds = new Rectangle((int)trendline.EndPoint.X - richSize.Width / 2, (int)trendline.EndPoint.Y + 10, richSize.Width, richSize.Height);

                    richLabel.Frame().RequestedBounds = new Rectangle(richBounds.X, richBounds.Y, richBounds.Width, richBounds.Height);
                    richLabel.Frame().UpdateLayout();
                    // The width comes from TextWidth rather than Bounds.Width, and this rectangle
                    // is not passed through ClampToPage.
                    RectangleF richTextBounds = new RectangleF((float)richLabel.Frame().Bounds.X, (float)richLabel.Frame().Bounds.Y, (float)richLabel.Frame().TextWidth(), (float)richLabel.Frame().Bounds.Height);
                    DrawRichText(context, richTextBounds, richLabel);
                }
                continue;
            }

            // An equation with one part is drawn as a single string. With two or three parts, part
            // 0 is in the label font, part 1 is drawn small and raised, and part 2 returns to
            // normal. R-squared parts follow the prefix, raised piece, value pattern.
            ArrayList equationParts = new ArrayList();
            ArrayList rSquaredParts = new ArrayList();

            if (trendline.DisplayEquation())
            {
                double[] coefficients = trendline.Coefficients();
                // The formatted terms are indexed in the same layout as the coefficients.
                string[] terms = FormatCoefficients(series.Chart(), trendline.Coefficients(), trendline);
                switch (trendline.Type())
                {
                    // The multiplier goes into the first part and the rate into the second, which
                    // is drawn raised. A negative sign adds a piece, and a magnitude of exactly 1
                    // is written with a fixed piece instead of the number.
                    case MarkerKind2.Exponential:
                        text = RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[1] < 0d)
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (Math.Abs(coefficients[1]) != 1d)
                            text = string.Concat(text, terms[1], RecordTableEnumerator.DecodeString("", stringKey));
                        else
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (Math.Abs(coefficients[0]) != 1d)
                            text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", stringKey));
                        else
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        equationParts.Add(text);
                        break;

                    // A linear equation is a single part. The constant is appended only when it is
                    // non-zero, after a piece chosen by its sign.
                    case MarkerKind2.Linear:
                        text = RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (Math.Abs(coefficients[0]) != 1d)
                            text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", stringKey));
                        else
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            else if (coefficients[1] < 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            text += terms[1];
                        }
                        equationParts.Add(text);
                        break;

                    // Same pattern as linear, with the log term built from coefficient 0.
                    case MarkerKind2.Logarithmic:
                        text = RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (Math.Abs(coefficients[0]) != 1d)
                            text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", stringKey));
                        else
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[1] != 0d)
                        {
                            if (coefficients[1] > 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            else if (coefficients[1] < 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            text += terms[1];
                            equationParts.Add(text);
                        }
                        break;

                    // The leading coefficient forms a base part followed by a separate raised
                    // part. The next two coefficients are joined into the last part, and each is
                    // omitted when it is zero.
                    case MarkerKind2.Polynomial:
                        text = RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[0] != 0d)
                        {
                            if (coefficients[0] < 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            if (Math.Abs(coefficients[0]) != 1d)
                                text = string.Concat(text, terms[0], RecordTableEnumerator.DecodeString("", stringKey));
                            else
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            equationParts.Add(text);
                            equationParts.Add(RecordTableEnumerator.DecodeString("", stringKey));
                        }
                        text = "";
                        if (coefficients[1] != 0d)
                        {
                            if (!(coefficients[1] < 0d))
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            else
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            if (Math.Abs(coefficients[1]) != 1d)
                                text = string.Concat(text, terms[1], RecordTableEnumerator.DecodeString("", stringKey));
                            else
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                        }
                        if (coefficients[2] != 0d)
                        {
                            if (coefficients[2] > 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            else if (coefficients[2] < 0d)
                                text += RecordTableEnumerator.DecodeString("", stringKey);
                            text += terms[2];
                        }
                        equationParts.Add(text);
                        break;

                    // The multiplier is the base part and the exponent, terms[0], is the raised
                    // part, which gets a sign piece when negative.
                    case MarkerKind2.Power:
                        text = RecordTableEnumerator.DecodeString("", stringKey);
                        if (coefficients[1] < 0d)
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        if (Math.Abs(coefficients[1]) != 1d)
                            text = string.Concat(text, terms[1], RecordTableEnumerator.DecodeString("", stringKey));
                        else
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        equationParts.Add(text);
                        text = "";
                        if (coefficients[0] < 0d)
                            text += RecordTableEnumerator.DecodeString("", stringKey);
                        text += terms[0];
                        equationParts.Add(text);
                        break;
                }
            }

            // R-squared always yields three parts: a prefix, a raised piece and the formatted
            // value.
            if (trendline.DisplayRSquared())
            {
                text = "";
                text += RecordTableEnumerator.DecodeString("", stringKey);
                rSquaredParts.Add(text);
                rSquaredParts.Add(RecordTableEnumerator.DecodeString("", stringKey));
                bool isGeneral = true;
                string format = RecordTableEnumerator.DecodeString("", stringKey);
                // A non-empty number format on the label replaces the default, unless its
                // lower-case form matches one particular piece, in which case the default format
                // and the trimming below come back.
                if (trendline.DataLabel().NumberFormat() != "")
                {
                    format = trendline.DataLabel().NumberFormat();
                    isGeneral = false;
                    if (format.ToLower().Equals(RecordTableEnumerator.DecodeString("", stringKey)))
                    {
                        format = RecordTableEnumerator.DecodeString("", stringKey);
                        isGeneral = true;
                    }
                }

                text = RecordTableEnumerator.DecodeString("", stringKey);
                // The value is formatted through the chart's print options with the chosen format.
                string value = ValueFormatter2.FormatWithEngine(series.Chart().PrintOptions(), trendline.RSquared(), format);
                if (isGeneral)
                {
                    // Parses the formatted text with the current culture. A non-zero result only
                    // has its trailing zeros trimmed; a zero result means the format rounded the
                    // value away, so it is formatted again.
                    if (double.Parse(value) != 0d)
                    {
                        value = TrimTrailingZeros(value);
                    }
                    else
                    {
                        double rSquared = trendline.RSquared();
                        value = rSquared.ToString(RecordTableEnumerator.DecodeString("", stringKey));
                        // When the new text is in exponent form, the mantissa is trimmed and the
                        // exponent digits are joined back after a fixed piece.
                        string[] parts = value.Split(new char[] { 'E' });
                        if (parts.Length > 1)
                        {
                            value = string.Concat(TrimTrailingZeros(parts[0]), RecordTableEnumerator.DecodeString("", stringKey));
                            for (int part = 1; part < parts.Length; part++)
                                value += parts[part];
                        }
                    }
                }
                text += value;
                rSquaredParts.Add(text);
            }

            // The joined parts serve for measuring a single-part equation and for the emptiness
            // check below.
            string equation = "";
            for (int equationIndex = 0; equationIndex < equationParts.Count; equationIndex++)
                equation += (string)equationParts[equationIndex];

            string rSquaredText = "";
            for (int rSquaredIndex = 0; rSquaredIndex < rSquaredParts.Count; rSquaredIndex++)
                rSquaredText += (string)rSquaredParts[rSquaredIndex];

            // A trendline with neither equation nor R-squared enabled gets no label frame.
            if (equation == "" && rSquaredText == "")
                continue;

            LabelElement dataLabel = trendline.DataLabel();
            // Raised pieces use 70 percent of the label font size; for example, 10 pt becomes 7
            // pt.
            Font smallFont = new Font(dataLabel.Frame().Font().FontFamily, dataLabel.Frame().Font().Size * 0.7f);

            SizeF equationSize = new SizeF(0f, 0f);
            if (equationParts.Count > 0)
            {
                // A multi-part equation sums the part widths, but its height is taken from the
                // first part alone.
                if (equationParts.Count == 1)
                {
                    equationSize = TextMeasurer2.MeasureString(context, equation, dataLabel.Frame().Font());
                }
                else
                {
                    string first = (string)equationParts[0];
                    SizeF firstSize = TextMeasurer2.MeasureString(context, first, dataLabel.Frame().Font());
                    equationSize.Width += firstSize.Width;
                    equationSize.Height += firstSize.Height;
                    string exponent = (string)equationParts[1];
                    SizeF exponentSize = TextMeasurer2.MeasureString(context, exponent, smallFont);
                    equationSize.Width += exponentSize.Width;
                    if (equationParts.Count > 2)
                    {
                        string rest = (string)equationParts[2];
                        SizeF restSize = TextMeasurer2.MeasureString(context, rest, dataLabel.Frame().Font());
                        equationSize.Width += restSize.Width;
                    }
                }
            }

            SizeF rSquaredSize = new SizeF(0f, 0f);
            if (rSquaredParts.Count > 0)
            {
                string prefix = (string)rSquaredParts[0];
                SizeF prefixSize = TextMeasurer2.MeasureString(context, prefix, dataLabel.Frame().Font());
                rSquaredSize.Width += prefixSize.Width;
                rSquaredSize.Height += prefixSize.Height;
                string superscript = (string)rSquaredParts[1];
                SizeF superscriptSize = TextMeasurer2.MeasureString(context, superscript, smallFont);
                rSquaredSize.Width += superscriptSize.Width;
                string valueText = (string)rSquaredParts[2];
                SizeF valueSize = TextMeasurer2.MeasureString(context, valueText, dataLabel.Frame().Font());
                rSquaredSize.Width += valueSize.Width;
            }

            float equationShift = equationSize.Height / 4f;
            if (equationParts.Count > 1)
                equationSize.Height += equationShift;

            float rSquaredShift = rSquaredSize.Height / 4f;
            if (equationParts.Count > 1)
                rSquaredSize.Height += rSquaredShift;

            // The block is as wide as the wider line and as high as both lines together.
            float width;
            if (equationSize.Width > rSquaredSize.Width)
                width = equationSize.Width;
            else
                width = rSquaredSize.Width;
            float height = equationSize.Height + rSquaredSize.Height;

            // Placement matches the custom labels: 8 pixels left of the end point and vertically
            // centred, or centred 10 pixels below it on bar charts.
            RectangleF labelBounds = new RectangleF(trendline.EndPoint.X - width - 8f, trendline.EndPoint.Y - height / 2f, width, height);
            if (isBarChart)
                labelBounds = new RectangleF(trendline.EndPoint.X - width / 2f, trendline.EndPoint.Y + 10f, width, height);

            dataLabel.Frame().RequestedBounds = Rectangle.Round(labelBounds);
            dataLabel.Frame().UpdateLayout();
            RectangleF textBounds = new RectangleF((float)dataLabel.Frame().Bounds.X, (float)dataLabel.Frame().Bounds.Y, (float)dataLabel.Frame().Bounds.Width, (float)dataLabel.Frame().Bounds.Height);
            trendline.Shape().Chart().ClampToPage(ref textBounds);
            RectangleF frameBounds = textBounds;
            // The frame extends 2 pixels sideways and 4 pixels vertically around the clamped text.
            frameBounds.Inflate(2f, 4f);
            dataLabel.Frame().Fill().SetBounds(frameBounds);
            dataLabel.Frame().Border().SetGeometry(frameBounds);

            PointF position = textBounds.Location;
            float equationIndent = 0f;
            float rSquaredIndent = 0f;
            if (!(equationSize.Width > rSquaredSize.Width))
                equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
            else
                rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;

            if (equationParts.Count > 0)
            {
                if (equationParts.Count == 1)
                {
                    // A single-part equation is drawn at the top-left corner without the centring
                    // indent.
                    context.DrawString(equation, dataLabel.Frame().Font(), new SolidBrush(dataLabel.Frame().TextColor()), position);
                }
                else
                {
                    // The base text is drawn one shift lower, the raised piece at the original y,
                    // and the rest one shift lower again. With a shift of 4 that puts them at y+4,
                    // y and y+4.
                    position.X += equationIndent;
                    position.Y += equationShift;
                    string first = (string)equationParts[0];
                    context.DrawString(first, dataLabel.Frame().Font(), new SolidBrush(dataLabel.Frame().TextColor()), position);
                    SizeF firstSize = TextMeasurer2.MeasureString(context, first, dataLabel.Frame().Font());
                    position.X += firstSize.Width;
                    position.Y -= equationShift;
                    string exponent = (string)equationParts[1];
                    context.DrawString(exponent, smallFont, new SolidBrush(dataLabel.Frame().TextColor()), position);
                    if (equationParts.Count > 2)
                    {
                        SizeF exponentSize = TextMeasurer2.MeasureString(context, exponent, smallFont);
                        position.X += exponentSize.Width;
                        position.Y += equationShift;
                        string rest = (string)equationParts[2];
                        context.DrawString(rest, dataLabel.Frame().Font(), new SolidBrush(dataLabel.Frame().TextColor()), position);
                    }
                }
            }

            if (rSquaredParts.Count > 0)
            {
                // The R-squared line starts at the left edge again, below the full equation
                // height, indented and shifted like the equation.
                position.X = textBounds.X;
                position.Y = textBounds.Y + equationSize.Height;
                position.X += rSquaredIndent;
                position.Y += rSquaredShift;
                string prefix = (string)rSquaredParts[0];
                context.DrawString(prefix, dataLabel.Frame().Font(), new SolidBrush(dataLabel.Frame().TextColor()), position);
                SizeF prefixSize = TextMeasurer2.MeasureString(context, prefix, dataLabel.Frame().Font());
                position.X += prefixSize.Width;
                position.Y -= rSquaredShift;
                string superscript = (string)rSquaredParts[1];
                context.DrawString(superscript, smallFont, new SolidBrush(dataLabel.Frame().TextColor()), position);
                // Always true for R-squared, since three parts are always added above.
                if (rSquaredParts.Count > 2)
                {
                    SizeF superscriptSize = TextMeasurer2.MeasureString(context, superscript, smallFont);
                    position.X += superscriptSize.Width;
                    position.Y += rSquaredShift;
                    string valueText = (string)rSquaredParts[2];
                    context.DrawString(valueText, dataLabel.Frame().Font(), new SolidBrush(dataLabel.Frame().TextColor()), position);
                }
            }
        }
    }

    /// <summary>
    /// Draws the rich text of a label inside the given bounds.
    /// </summary>
    private static void DrawRichText(Canvas context, RectangleF bounds, LabelElement label)
    {
        TextAlignment style = new TextAlignment();
        // The label's alignments are converted to string alignments before the text block is laid
        // out.
        style.Horizontal(TextMeasurer2.ToStringAlignment(label.HorizontalAlignment()));
        style.Vertical(TextMeasurer2.ToStringAlignment(label.VerticalAlignment()));
        // The rich runs are laid out inside the bounds with the frame font passed along.
        TextBlockLayout box = new TextBlockLayout(bounds, style, label.RichText(), label.Frame().Font());
        box.Draw(context);
    }

    /// <summary>
    /// Removes trailing zeros and decimal separators from a formatted number.
    /// </summary>
    private static string TrimTrailingZeros(string value)
    {
        // Null and empty input both give an empty string.
        if (value == null)
            return "";
        if (value == "")
            return "";

        // The separator comes from the current culture, as a single character.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int index = value.Length - 1;
        char current = value[index];
        // Walks back past trailing zeros and separators. For example, 0.2500 becomes 0.25 and 1.0
        // becomes 1.
        while (current == '0' || current == separator)
        {
            index--;
            // Text made only of zeros and separators, such as 0.00, runs index to -1; the break
            // stops before value[-1] is read, and the result is empty.
            if (index < 0)
                break;
            current = value[index];
        }

        // Keeps everything up to the last character that was neither a zero nor a separator.
        return value.Substring(0, index + 1);
    }

    #endregion
}
