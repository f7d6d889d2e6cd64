/*
 * Fits a trendline of the chosen kind to a chart series and produces sampled x values, fitted y
 * values and matching (x, y) pairs for drawing it. A caller stores the series with SetSource and
 * sets the options through the properties. The first read of Points, TrendPoints or FitPoints runs
 * CalculateTrendline. That method builds the x samples from the source's x values, then switches
 * on the trendline kind to fit coefficients by least squares and evaluate the curve at every
 * sample and midpoint. The shown members never clear the cached results, so options or a source
 * set after the first read leave them unchanged.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// A TrendlineFitter object will be used to calculate a trendline based on the input data.
/// </summary>
internal class TrendlineFitter
{
    #region private fields

    /// <summary>
    /// Created on the first read of RegressionData; that same instance is returned on every later
    /// read.
    /// </summary>
    private AxisLabelStyle m_trendlineText;
    private ChartSeries m_source;
    /// <summary>
    /// The sampled x values written by BuildPoints. While this is null, Points and TrendPoints run
    /// the calculation.
    /// </summary>
    private PointSeries m_points;
    /// <summary>
    /// Fitted y values, holding one entry per sample and one per gap between neighbouring samples.
    /// </summary>
    private PointSeries m_trendLineValues;
    /// <summary>
    /// The (x, y) pairs behind m_trendLineValues, added entry for entry in the same order.
    /// </summary>
    private PointSet m_fitPoints;
    private double m_forecastBackwards;
    private bool m_displayEquation;
    private bool m_displayRSquared;
    private double m_forecastForwards;
    private string m_name;
    private DataLabel m_label;
    private TrendlineType m_trendlineType;
    /// <summary>
    /// Defaults to 2; the PolynomialOrder setter only accepts 2 to 6.
    /// </summary>
    private int m_polynominalOrder = 2;
    private int m_movingAveragePeriod = 2;
    /// <summary>
    /// NaN means the fit is unconstrained; any other value is passed to GetRegressionWithIntercept
    /// as the value the curve must take at x = 0.
    /// </summary>
    private double m_intercept = double.NaN;
    #endregion

    #region internal Properties

    /// <summary>
    /// Use this property to get or set how far the trendline is extended before the first value.
    /// </summary>
    internal double BackwardForecast
    {
        set
        {
            m_forecastBackwards = value;
        }
        get
        {
            return m_forecastBackwards;
        }
    }
    internal bool DisplayEquation
    {
        set
        {
            m_displayEquation = value;
        }
        get
        {
            return m_displayEquation;
        }
    }
    internal bool DisplayRSquared
    {
        set
        {
            m_displayRSquared = value;
        }
        get
        {
            return m_displayRSquared;
        }
    }
    /// <summary>
    /// Use this property to get or set how far the trendline is extended after the last value.
    /// </summary>
    internal double ForwardForecast
    {
        set
        {
            m_forecastForwards = value;
        }
        get
        {
            return m_forecastForwards;
        }
    }
    /// <summary>
    /// Use this property to force the trendline through the given intercept; NaN means no forced intercept.
    /// </summary>
    internal double ForcedIntercept
    {
        set
        {
            m_intercept = value;
        }
        get
        {
            return m_intercept;
        }
    }
    /// <summary>
    /// Use this property to get or set the name of the function.
    /// </summary>
    internal string Name
    {
        set
        {
            m_name = value;
        }
        get
        {
            return m_name;
        }
    }

    /// <summary>
    /// Use this property to get or set the order of the polynomial (2 to 6).
    /// </summary>
    internal int PolynomialOrder
    {
        set
        {
            // Out-of-range values are dropped without an error, so setting 7 keeps the previous
            // order.
            if (value < 2 || value > 6)
            {
                return;
            }
            m_polynominalOrder = value;
        }
        get
        {
            return m_polynominalOrder;
        }
    }
    /// <summary>
    /// Use this property to set or get the number of points for calculating the moving average (2 to 255).
    /// </summary>
    internal int MovingAveragePeriod
    {
        set
        {
            // As with PolynomialOrder, a value such as 300 is ignored and the previous period
            // stays.
            if (value < 2 || value > 255)
            {
                return;
            }
            m_movingAveragePeriod = value;
        }
        get
        {
            return m_movingAveragePeriod;
        }
    }

    internal AxisLabelStyle RegressionData
    {
        get
        {
            if (this.m_trendlineText == null)
            {
                this.m_trendlineText = new AxisLabelStyle();
            }
            return this.m_trendlineText;
        }
    }

    /// <summary>
    /// Use this property to get the sampled x values of the trendline.
    /// </summary>
    internal PointSeries Points
    {
        get
        {
            if (this.m_points == null)
            {
                this.CalculateTrendline();
            }
            return this.m_points;
        }
    }

    /// <summary>
    /// Use this property to get the values of the trendline.
    /// </summary>
    internal PointSeries TrendPoints
    {
        get
        {
            // Tests m_points rather than m_trendLineValues, because one CalculateTrendline call
            // fills both.
            if (this.m_points == null)
            {
                this.CalculateTrendline();
            }
            return this.m_trendLineValues;
        }
    }

    internal PointSet FitPoints
    {
        get
        {
            if (this.m_fitPoints == null)
            {
                this.CalculateTrendline();
            }
            return this.m_fitPoints;
        }
    }

    internal DataLabel Label
    {
        get
        {
            return this.m_label;
        }
        set
        {
            this.m_label = value;
        }
    }

    /// <summary>
    /// Use this property to set or get the TrendlineType.
    /// </summary>
    internal TrendlineType TrendlineKind
    {
        set
        {
            m_trendlineType = value;
        }
        get
        {
            return m_trendlineType;
        }
    }

    /// <summary>
    /// Gets the value type of the source in the chart, or String if the source has none.
    /// </summary>
    private DmlChartValueType SourceValueType
    {
        get
        {
            // SetSource must have been called first, since this dereferences m_source. A source
            // without x data reports String, which sends BuildPoints down the category path.
            if (this.m_source.XValues.Data != null)
            {
                return this.m_source.XValues.Data.ValueType;
            }
            return DmlChartValueType.String;
        }
    }
    #endregion

    #region internal methods

    internal void SetSource(ChartSeries source)
    {
        // Only the reference is stored; any results already calculated are kept.
        this.m_source = source;
    }
    #endregion

    #region private methods

    private void CalculateTrendline()
    {
        // BuildPoints must run before the fit, because GetTrendLineValues sizes its output from
        // m_points.
        this.BuildPoints();
        TrendlineType type = this.TrendlineKind;
        switch (type)
        {
            case TrendlineType.Exponential:
                this.GetExponentialTrendLine();
                return;
            case TrendlineType.Linear:
            // Linear shares the polynomial path; GetPolynomialTrendLine lowers its order to 1.
            case TrendlineType.Polynomial:
                this.GetPolynomialTrendLine();
                return;
            case TrendlineType.Logarithmic:
                this.GetLogarithmicTrendLine();
                return;
            case TrendlineType.MovingAverage:
                this.GetMovingAverageTrendLine();
                return;
            case TrendlineType.Power:
                this.GetPowerTrendLine();
                return;
        }
        // Reached only for a TrendlineType value outside the cases above.
        throw new ArgumentException("Trendline type is invalid.");
    }

    private void BuildPoints()
    {
        this.m_points = new PointSeries();
        // A new, empty DataValue of the source's value type, so the x samples keep the source's
        // kind.
        this.m_points.Data = new DataValue(this.SourceValueType, false);
        // Text categories are copied as they are; numeric sampling would make no sense for them.
        if (this.SourceValueType == DmlChartValueType.String || this.SourceValueType == DmlChartValueType.MultiLvlString)
        {
            this.BuildCategoryPoints();
            return;
        }
        // A first x point that is empty sends the work to BuildDatePoints; otherwise the numeric x
        // range is sampled.
        if (this.m_source.XValues.GetPoint(0).IsEmpty)
        {
            this.BuildDatePoints();
            return;
        }
        this.IndexBasedTrendline();
    }

    /// <summary>
    /// Samples the numeric x values, including the forecast ranges before and after the data.
    /// </summary>
    private void IndexBasedTrendline()
    {
        // Starting at the opposite extremes lets the first non-null x value replace both bounds.
        double min = double.MaxValue;
        double max = double.MinValue;
        for (int i = 0; i < this.m_source.PointCount; i++)
        {
            ChartPoint point = this.m_source.XValues.GetPoint(i);
            if (point != null)
            {
                min = Math.Min(min, (double)point.Value);
                max = Math.Max(max, (double)point.Value);
            }
        }

        // The x range is divided by the point count, not by count minus one. For example, x from 0
        // to 10 with 5 points gives step 2.
        double step = (max - min) / this.m_source.PointCount;
        double start = min - this.BackwardForecast;
        double end = max + this.ForwardForecast;
        // Power and logarithmic fits take the log of x, so a window starting below zero is shifted
        // right and keeps its width. For example, -2..12 becomes 0..14.
        if ((this.TrendlineKind == TrendlineType.Power || this.TrendlineKind == TrendlineType.Logarithmic) && start < 0d)
        {
            end += Math.Abs(start);
            start = 0d;
        }

        int index = 0;
        double x = start;
        // Backward samples run from start up to, but not including, the first data x, spaced by
        // step.
        while (x < min)
        {
            this.m_points.Data.Add(new SpacedItem(index, (float)x));
            index++;
            x += step;
        }

        // Each data x point that is a DateRangePoint is copied with the next index. Other points
        // are skipped and take no index.
        for (int i = 0; i < this.m_source.PointCount; i++)
        {
            DateRangePoint point = this.m_source.XValues.GetPoint(i) as DateRangePoint;
            if (point != null)
            {
                this.m_points.Data.Add(new DateRangePoint(index, point.Number, point.Format));
                index++;
            }
        }

        x = max;
        // Forward samples start at max itself. The end value is included when a forward forecast
        // is set and x lands on it. With max 10, step 2 and forecast 4, samples 10, 12 and 14 are
        // added. With no forecast, nothing is added here.
        while (x < end || (!MathUtil.IsZero(this.ForwardForecast) && MathUtil.AreEqual(x, end)))
        {
            this.m_points.Data.Add(new SpacedItem(index, (float)x));
            index++;
            x += step;
        }
        // The count equals the number of entries added across the three loops.
        this.m_points.Data.PointCount = index;
    }

    private void BuildDatePoints()
    {
        DateRangePoint first = this.m_source.XValues.GetPoint(0) as DateRangePoint;
        // BuildPoints calls this only after finding the first point empty, so the check passes on
        // that path.
        if (!first.IsEmpty)
        {
            throw new ArgumentException("Invalid source values.");
        }
        string format = first.Format;
        double min = double.MaxValue;
        double max = double.MinValue;
        for (int i = 0; i < this.m_source.PointCount; i++)
        {
            // Clones, so later changes to the samples do not touch the source series.
            ChartPoint point = this.m_source.XValues.GetPoint(i).Clone();
            this.m_points.Data.Add(point);
            min = Math.Min(min, (double)point.Value);
            max = Math.Max(max, (double)point.Value);
        }
        // The forecast is converted by MathUtil.ToInt and extends the count past the source
        // points. BackwardForecast has no effect on this path.
        this.m_points.Data.PointCount = this.m_source.PointCount + MathUtil.ToInt(this.ForwardForecast);
        double step = (max - min) / this.m_source.PointCount;
        // Appended points continue past max at the data step. With min 0, max 10, 5 points and
        // forecast 2, points at 12 and 14 are added, both in the first point's format.
        for (int index = this.m_source.PointCount; index < this.m_points.Data.PointCount; index++)
        {
            max += step;
            this.m_points.Data.Add(new DateRangePoint(index, max, format));
        }
    }

    private void BuildCategoryPoints()
    {
        if (this.SourceValueType != DmlChartValueType.String && this.SourceValueType != DmlChartValueType.MultiLvlString)
        {
            throw new ArgumentException("Invalid source values.");
        }
        for (int i = 0; i < this.m_source.PointCount; i++)
        {
            this.m_points.Data.Add(this.m_source.XValues.GetPoint(i).Clone());
        }
        // PointCount includes ForwardForecast slots beyond the copied categories, although only
        // the source points are added.
        this.m_points.Data.PointCount = this.m_source.PointCount + MathUtil.ToInt(this.ForwardForecast);
    }

    /// <summary>
    /// Calculates the polynomial (or linear) trendline.
    /// </summary>
    private void GetPolynomialTrendLine()
    {
        PointSet points = GetPointSet(this.m_source);
        // An order that is not below the number of points falls back to 2. For example, order 4
        // with 3 points gives 2.
        int order = this.PolynomialOrder < points.Count ? this.PolynomialOrder : 2;
        if (this.TrendlineKind == TrendlineType.Linear)
        {
            order = 1;
        }
        // A polynomial of order n has n + 1 terms, the constant first.
        double[][] coefficients = GetRegressionWithIntercept(points, order + 1, this.ForcedIntercept);
        this.GetTrendLineValues(coefficients, order);
    }

    private void GetPowerTrendLine()
    {
        PointSet points = GetPointSet(this.m_source);
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = points[i];
            // Fits ln y = a + b·ln x, which is the power curve y = e^a·x^b. Math.Log gives NaN for
            // negative input and negative infinity for zero.
            points[i] = new PointF((float)Math.Log((double)point.X), (float)Math.Log((double)point.Y));
        }
        double[][] coefficients = GetDmlPolynomialLinearRegression(points, 2);
        // The order argument is 0 because GetExpectedValue ignores it for this kind.
        // ForcedIntercept is not applied to power fits.
        this.GetTrendLineValues(coefficients, 0);
    }

    private void GetLogarithmicTrendLine()
    {
        PointSet points = GetPointSet(this.m_source);
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = points[i];
            // Only x is transformed, which fits y = a + b·ln x.
            points[i] = new PointF((float)Math.Log((double)point.X), point.Y);
        }
        double[][] coefficients = GetDmlPolynomialLinearRegression(points, 2);
        this.GetTrendLineValues(coefficients, 0);
    }

    private void GetExponentialTrendLine()
    {
        // The coefficients start as a zero 2×1 matrix. When ForcedIntercept is zero they stay
        // zero, and GetExpectedValue then returns 0 at every x.
        double[][] coefficients = CreateMatrix(2, 1);
        if (!MathUtil.IsZero(this.ForcedIntercept))
        {
            PointSet points = GetPointSet(this.m_source);
            for (int i = 0; i < points.Count; i++)
            {
                PointF point = points[i];
                // Taking ln y turns y = A·e^(b·x) into a straight-line fit of ln y against x.
                points[i] = new PointF(point.X, (float)Math.Log((double)point.Y));
            }
            // The forced value is moved into log space to match the transformed points. NaN stays
            // NaN, which gives a plain fit.
            double intercept = double.IsNaN(this.ForcedIntercept) ? double.NaN : Math.Log(this.ForcedIntercept);
            coefficients = GetRegressionWithIntercept(points, 2, intercept);
        }
        this.GetTrendLineValues(coefficients, 0);
    }

    /// <summary>
    /// Uses the source values as they are for the moving average.
    /// </summary>
    private void GetMovingAverageTrendLine()
    {
        // The source's own x and y series objects are assigned here, so the trendline shares them
        // with the source.
        this.m_points = this.m_source.XValues;
        this.m_trendLineValues = this.m_source.YValues;
        this.m_fitPoints = GetPointSet(this.m_source);
    }

    /// <summary>
    /// Gets the trendline values at each sampled point and halfway between neighbouring points.
    /// </summary>
    private void GetTrendLineValues(double[][] coefficients, int order)
    {
        // n samples plus n - 1 midpoints; for example, 4 samples give 7 values.
        int count = this.m_points.Data.PointCount * 2 - 1;
        this.m_trendLineValues = new PointSeries();
        this.m_trendLineValues.Data = new DataValue(DmlChartValueType.Numeric, false);
        this.m_trendLineValues.Data.PointCount = count;
        // With an empty first sample, x is the 1-based index, matching the fallback in GetPointSet
        // that the fit used.
        bool useIndex = this.m_points.GetPoint(0).IsEmpty;
        this.m_fitPoints = new PointSet(count);
        for (int i = 0; i < this.m_points.Data.PointCount; i++)
        {
            ChartPoint point = this.m_points.GetPoint(i);
            if (point == null)
            {
                // A null sample is skipped, so fewer than count values are added.
                continue;
            }
            float x = useIndex ? i + 1 : point.Value;
            this.AddTrendLineValue(x, coefficients, order);
            // The last sample has no neighbour, so no midpoint follows it.
            if (i >= this.m_points.Data.PointCount - 1)
            {
                continue;
            }
            ChartPoint next = this.m_points.GetPoint(i + 1);
            // In index mode, i + 1.5 lies halfway between the indexes i + 1 and i + 2 used for
            // this sample and the next.
            float middle = useIndex ? i + 1.5f : (point.Value + next.Value) / 2f;
            this.AddTrendLineValue(middle, coefficients, order);
        }
    }

    private void AddTrendLineValue(float x, double[][] coefficients, int order)
    {
        float y = this.GetExpectedValue(x, coefficients, order);
        // The fit point count before the add is the new entry's index, which keeps both
        // collections aligned.
        this.m_trendLineValues.Data.Add(new DateRangePoint(this.m_fitPoints.Count, (double)y, null));
        this.m_fitPoints.Add(new PointF(x, y));
    }

    private float GetExpectedValue(float x, double[][] coefficients, int order)
    {
        switch (this.TrendlineKind)
        {
            case TrendlineType.Exponential:
                {
                    // Coefficient 0 holds ln A and coefficient 1 holds b, from the fit of ln y.
                    double factor = MathUtil.IsZero(this.ForcedIntercept) ? 0d : Math.Exp(coefficients[0][0]);
                    double exponent = MathUtil.IsZero(this.ForcedIntercept) ? 0d : coefficients[1][0];
                    return (float)(factor * Math.Exp(exponent * x));
                }
            case TrendlineType.Linear:
            case TrendlineType.Polynomial:
                {
                    float value = 0f;
                    // Sums c_i·x^i with the constant first. For coefficients 1, 2, 3 and x = 2,
                    // the result is 1 + 4 + 12 = 17.
                    for (int i = 0; i < order + 1; i++)
                    {
                        value += (float)(coefficients[i][0] * Math.Pow((double)x, (double)i));
                    }
                    return value;
                }
            case TrendlineType.Logarithmic:
                {
                    double slope = coefficients[1][0];
                    double offset = coefficients[0][0];
                    // ln 0 is undefined, so x = 0 returns 0.9 times the offset instead.
                    if (MathUtil.IsZero((double)x))
                    {
                        return (float)offset * 0.9f;
                    }
                    return (float)(slope * Math.Log((double)x) + offset);
                }
            case TrendlineType.Power:
                {
                    double factor = Math.Exp(coefficients[0][0]);
                    double exponent = coefficients[1][0];
                    if (MathUtil.IsZero((double)x))
                    {
                        // x = 0 returns 1.2 times the factor instead of evaluating x^b.
                        return (float)factor * 1.2f;
                    }
                    return (float)(factor * Math.Pow((double)x, exponent));
                }
        }
        throw new ArgumentException("Trendline type is invalid.");
    }

    private static PointSet GetPointSet(ChartSeries series)
    {
        // Returns a new set, so callers can transform it in place without changing the series.
        PointSet points = new PointSet();
        for (int i = 0; i < series.PointCount; i++)
        {
            ChartPoint xPoint = series.XValues.GetPoint(i);
            ChartPoint yPoint = series.YValues.GetPoint(i);
            if (xPoint == null || yPoint == null)
            {
                continue;
            }
            // An empty x point falls back to its 1-based index.
            float x = xPoint.IsEmpty ? i + 1 : xPoint.Value;
            points.Add(new PointF(x, yPoint.Value));
        }
        return points;
    }

    /// <summary>
    /// Calculates the regression and, if an intercept is given, refits until the curve passes through it.
    /// </summary>
    private static double[][] GetRegressionWithIntercept(PointSet points, int termCount, double intercept)
    {
        double[][] coefficients = GetDmlPolynomialLinearRegression(points, termCount);
        if (double.IsNaN(intercept))
        {
            return coefficients;
        }
        // The constant term is the curve's value at x = 0, so it is the value compared with the
        // forced intercept.
        double current = coefficients[0][0];
        // One thousandth of the y range, which always includes zero (see GetValueRange), is the
        // allowed gap.
        double tolerance = GetValueRange(points) / 1000d;
        // The anchor (0, intercept) goes last. The loop below skips it, so only the anchor pulls
        // each refit towards the intercept.
        points.Add(new PointF(0f, (float)intercept));
        while (!MathUtil.AreClose(current, intercept, tolerance))
        {
            // Every other point's y is replaced by the current curve's value, so each refit keeps
            // the curve's shape and moves its constant towards the anchor. This changes the
            // caller's set.
            for (int i = 0; i < points.Count - 1; i++)
            {
                float x = points[i].X;
                float y = 0f;
                for (int j = 0; j < termCount; j++)
                {
                    y += (float)(coefficients[j][0] * Math.Pow((double)x, (double)j));
                }
                points[i] = new PointF(x, y);
            }
            coefficients = GetDmlPolynomialLinearRegression(points, termCount);
            current = coefficients[0][0];
        }
        // After convergence, the constant is set exactly to the requested intercept.
        coefficients[0][0] = intercept;
        return coefficients;
    }

    private static double GetValueRange(PointSet points)
    {
        // Both bounds start at 0, so the range includes zero. For y values 5 to 9 the result is 9,
        // not 4.
        double max = 0d;
        double min = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = points[i];
            max = Math.Max((double)point.Y, max);
            min = Math.Min((double)point.Y, min);
        }
        return max - min;
    }

    /// <summary>
    /// Calculates the least squares coefficients (X^T X)^-1 X^T y.
    /// </summary>
    private static double[][] GetDmlPolynomialLinearRegression(PointSet points, int termCount)
    {
        // X has one row per point and one column per term; the result is a termCount×1 column with
        // the constant first.
        double[][] X = FillDmlPolynomialLinearRegressionMatrix(points, termCount);
        double[][] y = FillValueMatrix(points);
        double[][] T = GetMatrixTranspose(X);
        double[][] product = GetMatrixProduct(T, X);
        // X^T X is singular unless there are at least termCount distinct x values.
        double[][] inverse = GetInverseMatrix(product);
        double[][] projection = GetMatrixProduct(T, y);
        double[][] result = GetMatrixProduct(inverse, projection);
        return result;
    }

    private static double[][] FillDmlPolynomialLinearRegressionMatrix(PointSet points, int termCount)
    {
        double[][] matrix = CreateMatrix(points.Count, termCount);
        for (int i = 0; i < points.Count; i++)
        {
            for (int j = 0; j < termCount; j++)
            {
                // Column j holds x^j, so column 0 is all ones and gives the constant term.
                matrix[i][j] = Math.Pow((double)points[i].X, (double)j);
            }
        }
        return matrix;
    }

    private static double[][] FillValueMatrix(PointSet points)
    {
        double[][] matrix = CreateMatrix(points.Count, 1);
        for (int i = 0; i < points.Count; i++)
        {
            matrix[i][0] = points[i].Y;
        }
        return matrix;
    }

    private static double[][] CreateMatrix(int rows, int columns)
    {
        // A jagged array whose entries start at zero, which GetMatrixProduct relies on when it
        // accumulates.
        double[][] matrix = new double[rows][];
        for (int i = 0; i < rows; i++)
        {
            matrix[i] = new double[columns];
        }
        return matrix;
    }

    private static double[][] CreateIdentityMatrix(int size)
    {
        double[][] matrix = CreateMatrix(size, size);
        for (int i = 0; i < size; i++)
        {
            matrix[i][i] = 1d;
        }
        return matrix;
    }

    private static double[][] GetMatrixTranspose(double[][] matrix)
    {
        // Reads its column count from row 0, so the matrix needs at least one row.
        double[][] result = CreateMatrix(matrix[0].Length, matrix.Length);
        for (int i = 0; i < matrix.Length; i++)
        {
            for (int j = 0; j < matrix[0].Length; j++)
            {
                result[j][i] = matrix[i][j];
            }
        }
        return result;
    }

    private static double[][] GetMatrixProduct(double[][] A, double[][] X)
    {
        // The inner dimension comes from X.Length, so A must have that many columns.
        double[][] result = CreateMatrix(A.Length, X[0].Length);
        for (int i = 0; i < result.Length; i++)
        {
            for (int j = 0; j < result[0].Length; j++)
            {
                for (int k = 0; k < X.Length; k++)
                {
                    result[i][j] += A[i][k] * X[k][j];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Inverts the matrix by Gauss-Jordan elimination; the given matrix is changed.
    /// </summary>
    private static double[][] GetInverseMatrix(double[][] matrix)
    {
        // The identity receives the same row operations as the input, which turns it into the
        // inverse.
        double[][] inverse = CreateIdentityMatrix(matrix.Length);
        for (int row = 0; row < matrix.Length; row++)
        {
            double pivot = 0d;
            // A zero diagonal entry is replaced by adding other rows into this row until it is no
            // longer zero.
            while (pivot == 0d)
            {
                pivot = matrix[row][row];
                if (pivot == 0d)
                {
                    for (int other = 0; other < matrix.Length; other++)
                    {
                        if (matrix[row][row] == 0d)
                        {
                            for (int col = 0; col < matrix.Length; col++)
                            {
                                matrix[row][col] = matrix[row][col] + matrix[other][col];
                            }
                        }
                    }
                }
            }

            // After this scaling the diagonal entry is 1, so the factor below equals
            // matrix[other][row].
            for (int col = 0; col < matrix.Length; col++)
            {
                matrix[row][col] = matrix[row][col] / pivot;
                inverse[row][col] = inverse[row][col] / pivot;
            }

            // Clears column row from every other row, leaving the identity in the input once all
            // rows are done.
            for (int other = 0; other < matrix.Length; other++)
            {
                if (other == row)
                {
                    continue;
                }
                double factor = matrix[other][row] / matrix[row][row];
                for (int col = 0; col < matrix[0].Length; col++)
                {
                    matrix[other][col] = matrix[other][col] - factor * matrix[row][col];
                    inverse[other][col] = inverse[other][col] - factor * inverse[row][col];
                }
            }
        }
        return inverse;
    }
    #endregion
}
