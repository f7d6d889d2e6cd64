/*
 * Computes the data for a chart trendline from a series: x positions to draw over (actualPoints),
 * fitted values (trendPoints) and matching (x, y) pairs (curve). Nothing is computed until
 * ActualPoints, TrendPoints or Curve is first called; Calculate then builds x positions from the
 * series categories, extended by Backward and Forward, fits the chosen trend type by least squares
 * and evaluates the fit at each position and at each midpoint between neighbours. Power,
 * logarithmic and exponential fits are made linear by taking logarithms of X, Y or both before a
 * straight-line regression. Regression solves the normal equations with a local Gauss–Jordan
 * inverse on jagged double arrays. SetSeries must be called before any of those accessors, because
 * every calculation reads the series.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class TrendlineSeries
{
    /// <summary>
    /// Both start at 2, and their setters ignore values out of range, so they stay within 2–6 and
    /// 2–255.
    /// </summary>
    int polynomialOrder = 2, movingAveragePeriod = 2;
    /// <summary>
    /// NaN means no fixed intercept, and RegressWithIntercept then returns the plain fit.
    /// </summary>
    private double intercept = double.NaN;

    /// <summary>
    /// Created on the first call to Options and reused after that.
    /// </summary>
    private AxisGroup options;

    private ChartSeries series;

    /// <summary>
    /// actualPoints holds the x positions the line is drawn over; trendPoints holds one fitted
    /// value per entry of curve, in the same order.
    /// </summary>
    private ChartSeriesBinding actualPoints, trendPoints;

    /// <summary>
    /// Stays null until Calculate runs, and Curve uses that null as its trigger.
    /// </summary>
    private PointSeries curve;

    /// <summary>
    /// Distance the line extends before the smallest category; forward is the matching distance
    /// after the largest. For date and text categories, only Forward is used, as a count of extra
    /// points.
    /// </summary>
    private double backward;

    private bool showEquation, showRSquared;

    private double forward;

    private string name;

    private TrendlineFormat format;

    private TrendlineType trendType;

    internal double Backward() { return this.backward; }
    internal void Backward(double value) { this.backward = value; }

    internal bool ShowEquation() { return this.showEquation; }
    internal void ShowEquation(bool value) { this.showEquation = value; }

    internal bool ShowRSquared() { return this.showRSquared; }
    internal void ShowRSquared(bool value) { this.showRSquared = value; }

    internal double Forward() { return this.forward; }
    internal void Forward(double value) { this.forward = value; }

    internal double Intercept() { return this.intercept; }
    internal void Intercept(double value) { this.intercept = value; }

    internal string Name() { return this.name; }
    internal void Name(string value) { this.name = value; }

    internal int PolynomialOrder() { return this.polynomialOrder; }
    /// <summary>
    /// A value outside 2 to 6 is dropped without error, and the previous order stays.
    /// </summary>
    internal void PolynomialOrder(int value)
    {
        if (value < 2 || value > 6)
        {
            return;
        }
        this.polynomialOrder = value;
    }

    internal int MovingAveragePeriod() { return this.movingAveragePeriod; }
    /// <summary>
    /// Same rule with the range 2 to 255.
    /// </summary>
    internal void MovingAveragePeriod(int value)
    {
        if (value < 2 || value > 255)
        {
            return;
        }
        this.movingAveragePeriod = value;
    }

    internal AxisGroup Options()
    {
        if (this.options == null)
            this.options = new AxisGroup();

        return this.options;
    }

    internal void SetSeries(ChartSeries value) { this.series = value; }

    /// <summary>
    /// actualPoints must be built first, because BuildTrendPoints iterates over it. Linear and
    /// Polynomial share one solver and differ only in the order that CalculatePolynomial picks.
    /// </summary>
    private void Calculate()
    {
        this.BuildActualPoints();
        switch (this.TrendType())
        {
            case TrendlineType.Exponential:
                {
                    this.CalculateExponential();
                    break;
                }
            case TrendlineType.Linear:
                {
                    this.CalculatePolynomial();
                    break;
                }
            case TrendlineType.Logarithmic:
                {
                    this.CalculateLogarithmic();
                    break;
                }
            case TrendlineType.MovingAverage:
                {
                    this.CalculateMovingAverage();
                    break;
                }
            case TrendlineType.Polynomial:
                {
                    this.CalculatePolynomial();
                    break;
                }
            case TrendlineType.Power:
                {
                    this.CalculatePower();
                    break;
                }
            // Any enum value without a case raises ArgumentException.
            default:
                {
                    throw new ArgumentException(PdfNamedAction.DecodeString("\x402", 16));
                }
        }
    }

    /// <summary>
    /// Only the first category is checked for a date, so a series whose first category is a number
    /// always takes the numeric path.
    /// </summary>
    private void BuildActualPoints()
    {
        this.actualPoints = new ChartSeriesBinding();
        this.actualPoints.SetCache(new ChartDataCache(this.GetValueType(), false));
        if (this.GetValueType() == DmlChartValueType.String || this.GetValueType() == DmlChartValueType.MultiLvlString)
        {
            this.BuildTextPoints();
        }
        else if (!this.series.Categories().GetPoint(0).IsDateTime())
        {
            this.BuildNumericPoints();
        }
        else
        {
            this.BuildDatePoints();
        }
    }

    /// <summary>
    /// Example: categories 1, 2, 3, 4 give min 1, max 4 and step 0.75; with Backward 1 the leading
    /// padding is 0 and 0.75, then the four categories follow, and with Forward 1 the trailing
    /// padding is 4 and 4.75. The trailing padding starts at max itself.
    /// </summary>
    private void BuildNumericPoints()
    {
        double min = double.MaxValue;
        double max = double.MinValue;
        for (int i = 0; i < this.series.PointCount(); ++i)
        {
            DataPoint2 point = this.series.Categories().GetPoint(i);
            if (point == null)
            {
                continue;
            }
            min = Math.Min(min, (double)point.Value());
            max = Math.Max(max, (double)point.Value());
        }
        // The span is divided by the point count, not by the count minus one, so four points from
        // 1 to 4 are spaced 0.75 apart rather than 1.
        double step = (max - min) / (double)this.series.PointCount();
        double start = min - this.Backward();
        double end = max + this.Forward();
        // Power and Logarithmic fits later take Math.Log of x. A negative start is therefore moved
        // to 0, and end is pushed right by the same amount so the extended length stays the same.
        if (TrendlineType.Power == this.TrendType() || TrendlineType.Logarithmic == this.TrendType())
        {
            if (start < 0.0)
            {
                end += Math.Abs(start);
                start = 0.0;
            }
        }
        // index numbers the points in one run across the leading padding, the category copies and
        // the trailing padding.
        int index = 0;
        double x = start;
        while (x < min)
        {
            this.actualPoints.Cache().AddItem((DataPoint2)new NumericDataPoint(index, (float)x));
            index++;
            x += step;
        }
        for (int j = 0; j < this.series.PointCount(); ++j)
        {
            // The category is cast to ChartLabel so the copy keeps its number format code.
            ChartLabel item = (ChartLabel)this.series.Categories().GetPoint(j);
            if (item == null)
            {
                continue;
            }
            this.actualPoints.Cache().AddItem((DataPoint2)new ChartLabel(index, item.NumericValue(), item.FormatCode()));
            index++;
        }
        x = max;
        // The equality test lets a step that lands exactly on end still be drawn when Forward is
        // nonzero. With Forward zero, end equals max and nothing is added.
        while (x < end || (!MathUtil.IsZero(this.Forward()) && MathUtil.AreEqual(x, end)))
        {
            this.actualPoints.Cache().AddItem((DataPoint2)new NumericDataPoint(index, (float)x));
            index++;
            x += step;
        }
        // Index records how many points were added, and BuildTrendPoints uses it as the point
        // count.
        this.actualPoints.Cache().SetIndex(index);
    }

    /// <summary>
    /// Copies every date category, then appends extra dates spaced by (max − min) / count, each
    /// with the first category's format code. Example: dates 10, 20, 30 with Forward 2 give a step
    /// of about 6.67 and add 36.67 and 43.33 at indices 3 and 4.
    /// </summary>
    private void BuildDatePoints()
    {
        ChartLabel first = (ChartLabel)this.series.Categories().GetPoint(0);
        if (!first.IsDateTime())
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 19));
        }

        string pType = first.FormatCode();

        double min = double.MaxValue;

        double max = double.MinValue;

        for (int i = 0; i < this.series.PointCount(); i++)
        {
            DataPoint2 point = this.series.Categories().GetPoint(i).Clone();

            this.actualPoints.Cache().AddItem(point);

            min = Math.Min(min, (double)point.Value());

            max = Math.Max(max, (double)point.Value());
        }

        // Index is set before the extra dates are added, and it also serves as the end of the loop
        // below.
        this.actualPoints.Cache().SetIndex(this.series.PointCount() + MathUtil.ToInteger(this.Forward()));

        double step = (max - min) / (double)this.series.PointCount();

        for (int j = this.series.PointCount(); j < this.actualPoints.Cache().Index(); j++)
        {
            max += step;

            this.actualPoints.Cache().AddItem((DataPoint2)new ChartLabel(j, max, pType));
        }
    }

    /// <summary>
    /// Text categories are copied unchanged. Index still counts Forward extra slots, but no items
    /// are added for them here.
    /// </summary>
    private void BuildTextPoints()
    {
        if (this.GetValueType() != DmlChartValueType.String && this.GetValueType() != DmlChartValueType.MultiLvlString)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
        }

        for (int i = 0; i < this.series.PointCount(); i++)
        {
            this.actualPoints.Cache().AddItem(this.series.Categories().GetPoint(i).Clone());
        }

        this.actualPoints.Cache().SetIndex(this.series.PointCount() + MathUtil.ToInteger(this.Forward()));
    }

    /// <summary>
    /// The requested order is used only when it is below the point count; otherwise the order is 2.
    /// Linear forces order 1. Example: order 3 with 3 points falls back to 2. order + 1
    /// coefficients c0..c_order are fitted for y = Σ c_i·x^i.
    /// </summary>
    private void CalculatePolynomial()
    {
        PointSeries points = GetPoints(this.series);

        int order = (this.PolynomialOrder() < points.Count()) ? this.PolynomialOrder() : 2;

        if (TrendlineType.Linear == this.TrendType())
        {
            order = 1;
        }

        double[][] coefficients = RegressWithIntercept(points, order + 1, this.Intercept());

        this.BuildTrendPoints(coefficients, order);
    }

    /// <summary>
    /// Fits ln y = a + b·ln x, so y = e^a·x^b, and Evaluate undoes the logarithms. A zero or
    /// negative X or Y makes Math.Log return negative infinity or NaN, and that value goes into the
    /// fit.
    /// </summary>
    private void CalculatePower()
    {
        int num;

        double[][] coefficients;

        PointSeries points = GetPoints(this.series);

        for (num = 0; num < points.Count(); num++)
        {
            PointF point = points.GetPoint(num);
            points.SetPoint(num, new PointF((float)Math.Log(point.X), (float)Math.Log(point.Y)));
        }
        coefficients = Regress(points, 2);
        // The order argument is 0 because Evaluate reads coefficients[0] and [1] directly for this
        // type.
        this.BuildTrendPoints(coefficients, 0);
    }

    /// <summary>
    /// Fits y = a + b·ln x, with only X taken as a logarithm.
    /// </summary>
    private void CalculateLogarithmic()
    {
        PointSeries points = GetPoints(this.series);

        int num;

        for (num = 0; num < points.Count(); num++)
        {
            PointF point = points.GetPoint(num);
            points.SetPoint(num, new PointF((float)Math.Log(point.X), point.Y));
        }

        double[][] coefficients = Regress(points, 2);
        this.BuildTrendPoints(coefficients, 0);
    }

    /// <summary>
    /// Fits ln y = a + b·x, so y = e^a·e^(b·x). When Intercept is zero, no regression runs and the
    /// coefficients stay zero, because ln 0 cannot be taken. A fixed intercept is turned into a
    /// logarithm so that it pins a = ln(intercept) in log space.
    /// </summary>
    private void CalculateExponential()
    {
        double[][] coefficients = CreateMatrix(2, 1);

        if (!MathUtil.IsZero(this.Intercept()))
        {
            PointSeries points = GetPoints(this.series);

            int num;
            for (num = 0; num < points.Count(); num++)
            {
                PointF point = points.GetPoint(num);
                points.SetPoint(num, new PointF(point.X, (float)Math.Log(point.Y)));
            }
            double logIntercept = double.NaN;

            if (!double.IsNaN(this.Intercept()))
            {
                logIntercept = Math.Log(this.Intercept());
            }
            coefficients = RegressWithIntercept(points, 2, logIntercept);
        }
        this.BuildTrendPoints(coefficients, 0);
    }

    /// <summary>
    /// Reuses the series' own category and value bindings as the actual and trend points, and takes
    /// curve from GetPoints. MovingAveragePeriod is not read here.
    /// </summary>
    private void CalculateMovingAverage()
    {
        this.actualPoints = this.series.Categories();
        this.trendPoints = this.series.Values();
        this.curve = GetPoints(this.series);
    }

    /// <summary>
    /// Each actual point gives one value at its x and, except for the last point, one more at the
    /// midpoint to the next point, so n points give 2n − 1 entries. Example: xs 1, 2, 4 are
    /// evaluated at 1, 1.5, 2, 3 and 4. For dates, x is the 1-based position and the midpoint is i
    /// + 1.5, matching the x that GetPoints uses for dates.
    /// </summary>
    private void BuildTrendPoints(double[][] coefficients, int order)
    {
        int num = this.actualPoints.Cache().Index() * 2 - 1;
        this.trendPoints = new ChartSeriesBinding();
        this.trendPoints.SetCache(new ChartDataCache(DmlChartValueType.Numeric, false));
        this.trendPoints.Cache().SetIndex(num);

        bool flag = this.actualPoints.GetPoint(0).IsDateTime();
        this.curve = new PointSeries(num);

        for (int i = 0; i < this.actualPoints.Cache().Index(); i++)
        {
            DataPoint2 point = this.actualPoints.GetPoint(i);
            if (point == null)
            {
                continue;
            }

            float x = flag ? (float)(i + 1) : point.Value();
            this.AddTrendPoint(x, coefficients, order);

            if (i >= this.actualPoints.Cache().Index() - 1)
            {
                continue;
            }

            DataPoint2 next = this.actualPoints.GetPoint(i + 1);
            float middle = flag ? i + 1.5f : (point.Value() + next.Value()) / 2f;
            this.AddTrendPoint(middle, coefficients, order);
        }
    }

    /// <summary>
    /// The new entry's index is the curve count before the add, which keeps trendPoints and curve
    /// aligned by index.
    /// </summary>
    private void AddTrendPoint(float x, double[][] coefficients, int order)
    {
        float num = this.Evaluate(x, coefficients, order);
        this.trendPoints.Cache().AddItem((DataPoint2)new ChartLabel(this.curve.Count(), (double)num, (string)null));
        this.curve.Add(new PointF(x, num));
    }

    /// <summary>
    /// Coefficients form a column vector, so the coefficient for term k is coefficients[k][0].
    /// </summary>
    private float Evaluate(float x, double[][] coefficients, int order)
    {
        float num = 0f;

        switch (this.TrendType())
        {
            case TrendlineType.Exponential:
                {
                    double num4;
                    double num2;
                    if (MathUtil.IsZero(this.Intercept()))
                    {
                        num4 = 0.0;
                        num2 = 0.0;
                    }
                    else
                    {
                        num4 = Math.Exp(coefficients[0][0]);
                        num2 = coefficients[1][0];
                    }
                    return (float)(num4 * Math.Exp(num2 * (double)x));
                }
            case TrendlineType.Linear:
                {
                    for (int i = 0; i < order + 1; i++)
                    {
                        num += (float)(coefficients[i][0] * Math.Pow((double)x, (double)i));
                    }
                    return num;
                }
            case TrendlineType.Logarithmic:
                {
                    double num5 = coefficients[1][0];
                    double num6 = coefficients[0][0];

                    // At x = 0 the logarithm is undefined, so the constant coefficient is returned
                    // scaled by 0.9.
                    if (MathUtil.IsZero((double)x))
                    {
                        return (float)num6 * 0.9f;
                    }
                    return (float)(num5 * Math.Log((double)x) + num6);
                }
            case TrendlineType.Polynomial:
                {
                    for (int j = 0; j < order + 1; j++)
                    {
                        num += (float)(coefficients[j][0] * Math.Pow((double)x, (double)j));
                    }
                    return num;
                }
            case TrendlineType.Power:
                {
                    // At x = 0 this returns e^a scaled by 1.2 instead of computing a power of
                    // zero.
                    double num7 = (!MathUtil.IsZero((double)x)) ? (Math.Exp(coefficients[0][0]) * Math.Pow((double)x, coefficients[1][0])) : ((float)Math.Exp(coefficients[0][0]) * 1.2f);
                    return (float)num7;
                }
        }

        throw new ArgumentException(PdfNamedAction.DecodeString("", 3));
    }

    /// <summary>
    /// Pairs category i with value i and skips a pair where either is null. A date category is
    /// replaced by its 1-based position. The returned series is new each call, so callers can
    /// overwrite its points in place.
    /// </summary>
    private static PointSeries GetPoints(ChartSeries series)
    {
        PointSeries points = new PointSeries();
        for (int i = 0; i < series.PointCount(); i++)
        {
            DataPoint2 category = series.Categories().GetPoint(i);
            DataPoint2 value = series.Values().GetPoint(i);
            if (category == null || value == null)
            {
                continue;
            }
            float x = category.IsDateTime() ? ((float)(i + 1)) : category.Value();
            points.Add(new PointF(x, value.Value()));
        }
        return points;
    }

    /// <summary>
    /// With a fixed intercept, this first makes a free fit and then appends (0, intercept). It then
    /// keeps replacing each original y with the current fitted value and refitting, until the
    /// constant term is within range / 1000 of the target. Finally it sets the constant exactly.
    /// The loop bound Count − 1 keeps the appended point unchanged. The caller's points are
    /// modified.
    /// </summary>
    private static double[][] RegressWithIntercept(PointSeries points, int size, double fixedIntercept)
    {
        double[][] array = Regress(points, size);
        if (double.IsNaN(fixedIntercept))
        {
            return array;
        }
        double num = array[0][0];
        // Example: ys from −5 to 15 give a range of 20 and a tolerance of 0.02.
        double num2 = GetRange(points) / 1000.0;
        points.Add(new PointF(0f, (float)fixedIntercept));
        while (!MathUtil.AreEqual(num, fixedIntercept, num2))
        {
            for (int i = 0; i < points.Count() - 1; i++)
            {
                PointF pointF = points.GetPoint(i);
                float num3 = pointF.X;
                float num4 = 0f;
                for (int j = 0; j < size; j++)
                {
                    num4 += (float)(array[j][0] * Math.Pow((double)num3, (double)j));
                }
                points.SetPoint(i, new PointF(num3, num4));
            }
            array = Regress(points, size);
            num = array[0][0];
        }
        array[0][0] = fixedIntercept;
        return array;
    }

    /// <summary>
    /// min and max both start at 0, so the range always includes 0. Example: ys from 3 to 7 give 7,
    /// not 4.
    /// </summary>
    private static double GetRange(PointSeries points)
    {
        double num = 0.0;
        double num2 = 0.0;
        for (int i = 0; i < points.Count(); i++)
        {
            PointF pointF = points.GetPoint(i);
            num = Math.Max((double)pointF.Y, num);
            num2 = Math.Min((double)pointF.Y, num2);
        }
        double result = num - num2;
        return result;
    }

    /// <summary>
    /// Ordinary least squares, (XᵀX)⁻¹·Xᵀy. The result is a size×1 column whose row k is the
    /// coefficient of x^k.
    /// </summary>
    private static double[][] Regress(PointSeries points, int size)
    {
        double[][] pi, pi2, pi3, pi4, pi5, pi6, pi7;

        pi = BuildDesignMatrix(points, size);
        pi2 = BuildResponseVector(points);
        pi3 = Transpose(pi);
        pi4 = Multiply(pi3, pi);
        pi5 = Invert(pi4);
        pi6 = Multiply(pi3, pi2);
        pi7 = Multiply(pi5, pi6);

        return pi7;
    }

    /// <summary>
    /// Row i is [1, x, x², …], with column j holding x^j.
    /// </summary>
    private static double[][] BuildDesignMatrix(PointSeries points, int size)
    {
        double[][] array = CreateMatrix(points.Count(), size);
        for (int i = 0; i < points.Count(); i++)
        {
            for (int j = 0; j < size; j++)
            {
                PointF pointF = points.GetPoint(i);
                array[i][j] = Math.Pow((double)pointF.X, (double)j);
            }
        }
        return array;
    }

    private static double[][] BuildResponseVector(PointSeries points)
    {
        double[][] array = CreateMatrix(points.Count(), 1);

        for (int i = 0; i < points.Count(); i++)
        {
            PointF pointF = points.GetPoint(i);
            array[i][0] = pointF.Y;
        }
        return array;
    }

    /// <summary>
    /// Returns a zero-filled jagged array; every other matrix here is built from it.
    /// </summary>
    private static double[][] CreateMatrix(int rows, int columns)
    {
        double[][] array = new double[rows][];
        for (int i = 0; i < rows; i++)
        {
            array[i] = new double[columns];
        }
        return array;
    }

    private static double[][] CreateIdentity(int size)
    {
        double[][] array = CreateMatrix(size, size);
        for (int i = 0; i < size; i++)
        {
            array[i][i] = 1.0;
        }
        return array;
    }

    /// <summary>
    /// Reads matrix[0], so at least one row is required.
    /// </summary>
    private static double[][] Transpose(double[][] matrix)
    {
        double[][] array = CreateMatrix(matrix[0].Length, matrix.Length);
        for (int i = 0; i < matrix.Length; i++)
        {
            for (int j = 0; j < matrix[0].Length; j++)
            {
                array[j][i] = matrix[i][j];
            }
        }
        return array;
    }

    /// <summary>
    /// The column count of left must equal the row count of right, which the innermost loop uses as
    /// its bound.
    /// </summary>
    private static double[][] Multiply(double[][] left, double[][] right)
    {
        double[][] array = CreateMatrix(left.Length, right[0].Length);
        for (int i = 0; i < left.Length; i++)
        {
            for (int j = 0; j < right[0].Length; j++)
            {
                for (int k = 0; k < right.Length; k++)
                {
                    array[i][j] += left[i][k] * right[k][j];
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Gauss–Jordan elimination: every row operation on the input is repeated on an identity
    /// matrix, which becomes the inverse. The input is changed in place. When a pivot is zero, rows
    /// are added into row i until the pivot becomes nonzero.
    /// </summary>
    private static double[][] Invert(double[][] matrix)
    {
        double[][] array = CreateIdentity(matrix.Length);
        for (int i = 0; i < matrix.Length; i++)
        {
            double num = matrix[i][i];
            while (num == 0.0)
            {
                for (int k = 0; k < matrix.Length; k++)
                {
                    if (matrix[i][i] != 0.0)
                    {
                        continue;
                    }
                    for (int l = 0; l < matrix.Length; l++)
                    {
                        matrix[i][l] += matrix[k][l];
                    }
                }
                num = matrix[i][i];
            }
            for (int j = 0; j < matrix.Length; j++)
            {
                // Dividing the row by its pivot makes the pivot 1, so the divisor on the next
                // step's line equals 1.
                matrix[i][j] /= num;
                array[i][j] /= num;
            }
            for (int m = 0; m < matrix.Length; m++)
            {
                if (m == i)
                {
                    continue;
                }
                double num2 = matrix[m][i] / matrix[i][i];
                for (int n = 0; n < matrix[0].Length; n++)
                {
                    matrix[m][n] -= num2 * matrix[i][n];
                    array[m][n] -= num2 * array[i][n];
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Results are computed once and kept. The setters do not clear them, so changing TrendType,
    /// options or the series after the first access leaves the earlier results in place.
    /// </summary>
    internal ChartSeriesBinding ActualPoints()
    {
        if (this.actualPoints == null)
        {
            this.Calculate();
        }
        return this.actualPoints;
    }

    /// <summary>
    /// Tests actualPoints rather than trendPoints, because Calculate sets both.
    /// </summary>
    internal ChartSeriesBinding TrendPoints()
    {
        if (this.actualPoints == null)
        {
            this.Calculate();
        }
        return this.trendPoints;
    }

    internal PointSeries Curve()
    {
        if (this.curve == null)
        {
            this.Calculate();
        }
        return this.curve;
    }

    /// <summary>
    /// A category binding with no cache is treated as text, which sends BuildActualPoints down the
    /// text path.
    /// </summary>
    private DmlChartValueType GetValueType()
    {
        if (this.series.Categories().Cache() != null)
        {
            return this.series.Categories().Cache().ValueType();
        }
        return DmlChartValueType.String;
    }

    internal TrendlineFormat Format()
    {
        return this.format;
    }
    internal void Format(TrendlineFormat value)
    {
        this.format = value;
    }

    internal TrendlineType TrendType()
    {
        return this.trendType;
    }
    internal void TrendType(TrendlineType value)
    {
        this.trendType = value;
    }
}
