/*
 * Produces chart trendline data from a series source: it builds an extended list of category
 * points, fits a curve, and samples that curve at each category and at the midpoint between
 * neighbours. Calculate runs PrepareCategoryPoints first and then one fit routine chosen by
 * Type(). The fit routines go through LeastSquares, which solves the normal equations with the
 * Transpose, Multiply and Invert helpers. Results are cached in trendlinePoints, xValues and
 * regressionPoints, and the public getters compute them lazily on first access. SetSeriesSource
 * must therefore be called before any getter, because every calculation path reads seriesSource.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class TrendlineCalculator
{
    internal double Backward()
    {
        return this.backward;
    }

    internal void Backward(double value)
    {
        this.backward = value;
    }

    internal bool DisplayEquation()
    {
        return this.displayEquation;
    }

    internal void DisplayEquation(bool value)
    {
        this.displayEquation = value;
    }

    internal bool DisplayRSquared()
    {
        return this.displayRSquared;
    }

    internal void DisplayRSquared(bool value)
    {
        this.displayRSquared = value;
    }

    internal double Forward()
    {
        return this.forward;
    }

    internal void Forward(double value)
    {
        this.forward = value;
    }

    internal double Intercept()
    {
        return this.intercept;
    }

    internal void Intercept(double value)
    {
        this.intercept = value;
    }

    internal string Name()
    {
        return this.name;
    }

    internal void Name(string value)
    {
        this.name = value;
    }

    internal int Order()
    {
        return this.order;
    }

    /// <summary>
    /// Values outside 2..6 are ignored silently, so the field keeps its previous value, which
    /// starts at 2.
    /// </summary>
    internal void Order(int value)
    {
        if (value < 2 || value > 6)
        {
            return;
        }
        this.order = value;
    }

    internal int Period()
    {
        return this.period;
    }

    /// <summary>
    /// Values outside 2..255 are dropped without error, and the default of 2 stays in place.
    /// </summary>
    internal void Period(int value)
    {
        if (value < 2 || value > 255)
        {
            return;
        }
        this.period = value;
    }

    /// <summary>
    /// The AxisLine is created on the first call and the same instance is returned after that.
    /// </summary>
    internal AxisLine GetChartData()
    {
        if (this.axisLine == null)
        {
            this.axisLine = new AxisLine();
        }
        return this.axisLine;
    }

    internal void SetSeriesSource(ActionBuilder value)
    {
        this.seriesSource = value;
    }

    /// <summary>
    /// Linear and Polynomial share CalculatePolynomial, which forces degree 1 for Linear. Any type
    /// without a case falls through to the exception.
    /// </summary>
    private void Calculate()
    {
        this.PrepareCategoryPoints();
        switch (this.Type())
        {
            case TrendlineType.Linear:
                {
                    this.CalculatePolynomial();
                    return;
                }
            case TrendlineType.Logarithmic:
                {
                    this.CalculateLogarithmic();
                    return;
                }
            case TrendlineType.Power:
                {
                    this.CalculatePower();
                    return;
                }
            case TrendlineType.Exponential:
                {
                    this.CalculateExponential();
                    return;
                }
            case TrendlineType.Polynomial:
                {
                    this.CalculatePolynomial();
                    return;
                }
            case TrendlineType.MovingAverage:
                {
                    this.CalculateMovingAverage();
                    return;
                }
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    /// <summary>
    /// The category list takes the value type of the source categories. String and multi-level
    /// string categories are copied by position. Otherwise the flag on the first category picks the
    /// formatted path (true) or the numeric path (false).
    /// </summary>
    private void PrepareCategoryPoints()
    {
        this.trendlinePoints = new DataPointList();
        this.trendlinePoints.asni(new ValueInfo(this.GetValueType(), false));
        if (this.GetValueType() == DmlChartValueType.String || this.GetValueType() == DmlChartValueType.MultiLvlString)
        {
            this.BuildIndexCategories();
            return;
        }
        if (!this.seriesSource.apur().asni(0).__nd4735e3a265e16eee03f5971())
        {
            this.BuildNumericCategories();
            return;
        }
        this.BuildFormattedCategories();
    }

    private void BuildNumericCategories()
    {
        double min = double.MaxValue;
        double max = double.MinValue;
        for (int i = 0; i < this.seriesSource.apuu(); i++)
        {
            DataPoint point = this.seriesSource.apur().asni(i);
            if (point != null)
            {
                min = Math.Min(min, (double)point.wbs());
                max = Math.Max(max, (double)point.wbs());
            }
        }
        // The step is the data span divided by the point count, not by the gaps. For values 1..5
        // with 5 points, step = 4/5 = 0.8.
        double step = (max - min) / (double)this.seriesSource.apuu();
        double start = min - this.Backward();
        double end = max + this.Forward();
        // Log and power fits can't take x < 0. A window that would start below zero is slid right
        // so that it starts at 0 and keeps its width. For example, start -1 and end 6 become start
        // 0 and end 7.
        if ((this.Type() == TrendlineType.Power || this.Type() == TrendlineType.Logarithmic) && start < 0.0)
        {
            end += Math.Abs(start);
            start = 0.0;
        }
        int index = 0;
        // Backward padding runs from start up to, but not including, min. With min 1, Backward 2
        // and step 0.8, the points are -1, -0.2 and 0.6.
        for (double x = start; x < min; x += step)
        {
            this.trendlinePoints.asni().agvt(new NumericSeriesItem(index, (float)x));
            index++;
        }
        for (int i = 0; i < this.seriesSource.apuu(); i++)
        {
            ChartNumericValue item = (ChartNumericValue)this.seriesSource.apur().asni(i);
            if (item != null)
            {
                this.trendlinePoints.asni().agvt(new ChartNumericValue(index, item.GetValue(), item.GetFormat()));
                index++;
            }
        }
        // Forward padding starts at max itself, so its first point repeats the largest value. With
        // max 5, Forward 1 and step 0.8, it adds 5 and 5.8.
        double current = max;
        // Unless MathHelper2.aiza(Forward()) holds, the loop also continues while aiza(current,
        // end) holds, not only while current < end.
        while (current < end || (!MathHelper2.aiza(this.Forward()) && MathHelper2.aiza(current, end)))
        {
            this.trendlinePoints.asni().agvt(new NumericSeriesItem(index, (float)current));
            index++;
            current += step;
        }
        this.trendlinePoints.asni().agvt(index);
    }

    /// <summary>
    /// Throws if the first value's format is invalid. All forward slots reuse that first value's
    /// format string.
    /// </summary>
    private void BuildFormattedCategories()
    {
        ChartNumericValue first = (ChartNumericValue)this.seriesSource.apur().asni(0);
        if (!first.IsValidFormat())
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        string format = ((ChartNumericValue)this.seriesSource.apur().asni(0)).GetFormat();
        double min = double.MaxValue;
        double max = double.MinValue;
        for (int i = 0; i < this.seriesSource.apuu(); i++)
        {
            DataPoint point = this.seriesSource.apur().asni(i).wbt();
            this.trendlinePoints.asni().agvt(point);
            min = Math.Min(min, (double)point.wbs());
            max = Math.Max(max, (double)point.wbs());
        }
        this.trendlinePoints.asni().agvt((double)this.seriesSource.apuu() + MathHelper2.aize(this.Forward()));
        double step = (max - min) / (double)this.seriesSource.apuu();
        // Fills each slot from the series count up to agvy(), adding one step past the previous
        // maximum each time. For values 10, 20 and 30, the step is 20/3 ≈ 6.67, so the first slot
        // is about 36.67.
        for (int index = this.seriesSource.apuu(); index < this.trendlinePoints.asni().agvy(); index++)
        {
            max += step;
            this.trendlinePoints.asni().agvt(new ChartNumericValue(index, max, format));
        }
    }

    /// <summary>
    /// PrepareCategoryPoints calls this only for string types, so the throw branch is reached only
    /// through another caller. Each category is copied with wbt(), and the list is then extended by
    /// aize(Forward()) slots.
    /// </summary>
    private void BuildIndexCategories()
    {
        if (this.GetValueType() == DmlChartValueType.String || this.GetValueType() == DmlChartValueType.MultiLvlString)
        {
            int num = 0;
            while (num < this.seriesSource.apuu())
            {
                this.trendlinePoints.asni().agvt(this.seriesSource.apur().asni(num).wbt());
                num++;
            }
            this.trendlinePoints.asni().agvt((double)this.seriesSource.apuu() + MathHelper2.aize(this.Forward()));
            return;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    private void CalculatePolynomial()
    {
        PointCollection points = GetSeriesPoints(this.seriesSource);
        int degree;
        // The requested order is used only when it is less than the number of points. Otherwise
        // the degree falls back to 2. For example, Order 3 with 3 points gives degree 2, and with
        // 5 points gives degree 3.
        if (this.Order() < points.Count())
        {
            degree = this.Order();
        }
        else
        {
            degree = 2;
        }
        if (this.Type() == TrendlineType.Linear)
        {
            degree = 1;
        }
        // A degree-d polynomial needs d+1 coefficients, ordered from the constant term up.
        double[][] coefficients = FitWithIntercept(points, degree + 1, this.Intercept());
        this.BuildTrendline(coefficients, degree);
    }

    /// <summary>
    /// Fits ln y = a + b·ln x, and Evaluate later turns this into e^a·x^b. Math.Log gives -Infinity
    /// for 0 and NaN for negative values, and such values pass straight into the fit.
    /// </summary>
    private void CalculatePower()
    {
        PointCollection points = GetSeriesPoints(this.seriesSource);
        for (int i = 0; i < points.Count(); i++)
        {
            System.Drawing.PointF item = points.aags(i);
            points.aagr(i, new System.Drawing.PointF((float)Math.Log((double)item.X), (float)Math.Log((double)item.Y)));
        }
        double[][] coefficients = LeastSquares(points, 2);
        this.BuildTrendline(coefficients, 0);
    }

    /// <summary>
    /// Only x is log-transformed here, giving the model y = a + b·ln x.
    /// </summary>
    private void CalculateLogarithmic()
    {
        PointCollection points = GetSeriesPoints(this.seriesSource);
        for (int i = 0; i < points.Count(); i++)
        {
            System.Drawing.PointF item = points.aags(i);
            points.aagr(i, new System.Drawing.PointF((float)Math.Log((double)item.X), item.Y));
        }
        double[][] coefficients = LeastSquares(points, 2);
        this.BuildTrendline(coefficients, 0);
    }

    /// <summary>
    /// The coefficients start as a zero 2×1 column. When MathHelper2.aiza(Intercept()) holds, no
    /// fit is run, and Evaluate then returns 0 for every x.
    /// </summary>
    private void CalculateExponential()
    {
        double[][] coefficients = CreateMatrix(2, 1);
        if (!MathHelper2.aiza(this.Intercept()))
        {
            PointCollection points = GetSeriesPoints(this.seriesSource);
            for (int i = 0; i < points.Count(); i++)
            {
                System.Drawing.PointF item = points.aags(i);
                points.aagr(i, new System.Drawing.PointF(item.X, (float)Math.Log((double)item.Y)));
            }
            double logIntercept;
            // A NaN intercept is passed through unchanged, so FitWithIntercept returns the plain
            // fit. Any other intercept is fitted in log space as ln(Intercept()).
            if (double.IsNaN(this.Intercept()))
            {
                logIntercept = double.NaN;
            }
            else
            {
                logIntercept = Math.Log(this.Intercept());
            }
            coefficients = FitWithIntercept(points, 2, logIntercept);
        }
        this.BuildTrendline(coefficients, 0);
    }

    /// <summary>
    /// Moving average computes no curve here. It hands back the source's own lists and raw points,
    /// which Evaluate does not handle.
    /// </summary>
    private void CalculateMovingAverage()
    {
        this.trendlinePoints = this.seriesSource.apur();
        this.xValues = this.seriesSource.apus();
        this.regressionPoints = GetSeriesPoints(this.seriesSource);
    }

    /// <summary>
    /// Samples the fitted curve at each category and at each midpoint. xValues gets the evaluated y
    /// values, and regressionPoints gets the (x, y) pairs.
    /// </summary>
    private void BuildTrendline(double[][] coefficients, int degree)
    {
        // n categories give n samples plus n-1 midpoints, so 4 categories need room for 7 entries.
        int capacity = this.trendlinePoints.asni().agvy() * 2 - 1;
        this.xValues = new DataPointList();
        this.xValues.asni(new ValueInfo(DmlChartValueType.Numeric, false));
        this.xValues.asni().agvt(capacity);
        // The flag on the first category decides the x mode for the whole list: 1-based positions
        // when true, wbs() values when false.
        bool useIndex = this.trendlinePoints.asni(0).__nd4735e3a265e16eee03f5971();
        this.regressionPoints = new PointCollection(capacity);
        for (int i = 0; i < this.trendlinePoints.asni().agvy(); i++)
        {
            DataPoint point = this.trendlinePoints.asni(i);
            if (point == null)
            {
                continue;
            }
            float x;
            if (useIndex)
            {
                x = i + 1;
            }
            else
            {
                x = point.wbs();
            }
            this.AddTrendlinePoint(x, coefficients, degree);
            // The last category gets no midpoint after it. In position mode, the midpoint between
            // positions i+1 and i+2 is i+1.5.
            if (i < this.trendlinePoints.asni().agvy() - 1)
            {
                float middle;
                if (!useIndex)
                {
                    DataPoint next = this.trendlinePoints.asni(i + 1);
                    middle = (point.wbs() + next.wbs()) / 2f;
                }
                else
                {
                    middle = i + 1.5f;
                }
                this.AddTrendlinePoint(middle, coefficients, degree);
            }
        }
    }

    private void AddTrendlinePoint(float x, double[][] coefficients, int degree)
    {
        float num = this.Evaluate(x, coefficients, degree);
        // The index is read from regressionPoints.Count() before the Add below. This keeps each
        // xValues entry numbered to match its position in regressionPoints (0, 1, 2, …).
        this.xValues.asni().agvt(new ChartNumericValue(this.regressionPoints.Count(), (double)num, (string)null));
        this.regressionPoints.Add(new System.Drawing.PointF(x, num));
    }

    /// <summary>
    /// Evaluates the model that the current Type() was fitted with. The coefficient layout matches
    /// the fit routines: [0] is the constant term and [1] the slope or exponent.
    /// </summary>
    private float Evaluate(float x, double[][] coefficients, int degree)
    {
        TrendlineType trendlineType = this.Type();
        switch (trendlineType)
        {
            case TrendlineType.Linear:
            case TrendlineType.Polynomial:
                {
                    float num = 0f;
                    for (int i = 0; i < degree + 1; i++)
                    {
                        // Horner is not used. Each term is coefficient i times x^i, summed in
                        // float.
                        num += (float)(coefficients[i][0] * Math.Pow((double)x, (double)i));
                    }
                    return num;
                }
            case TrendlineType.Logarithmic:
                {
                    double slope = coefficients[1][0];
                    double offset = coefficients[0][0];
                    if (!MathHelper2.aiza((double)x))
                    {
                        return (float)(slope * Math.Log((double)x) + offset);
                    }
                    // When MathHelper2.aiza(x) holds, ln x is not taken, and a fixed multiple of
                    // the constant term is returned in its place. The power case below does the
                    // same with its factor.
                    return (float)offset * 0.9f;
                }
            case TrendlineType.Power:
                {
                    double factor = Math.Exp(coefficients[0][0]);
                    double exponent = coefficients[1][0];
                    if (!MathHelper2.aiza((double)x))
                    {
                        return (float)(factor * Math.Pow((double)x, exponent));
                    }
                    return (float)factor * 1.2f;
                }
            // Gives e^c0·e^(c1·x). When MathHelper2.aiza(Intercept()) holds, both terms are 0, so
            // the result is 0.
            case TrendlineType.Exponential:
                {
                    double factor;
                    if (MathHelper2.aiza(this.Intercept()))
                    {
                        factor = 0.0;
                    }
                    else
                    {
                        factor = Math.Exp(coefficients[0][0]);
                    }
                    double rate;
                    if (MathHelper2.aiza(this.Intercept()))
                    {
                        rate = 0.0;
                    }
                    else
                    {
                        rate = coefficients[1][0];
                    }
                    return (float)(factor * Math.Exp(rate * x));
                }
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    /// <summary>
    /// Pairs the item at index i from apur() with the item at index i from apus(). Any pair with a
    /// null on either side is skipped. The category's flag picks x = i+1, which keeps the original
    /// position across gaps, or its wbs() value.
    /// </summary>
    private static PointCollection GetSeriesPoints(ActionBuilder source)
    {
        PointCollection points = new PointCollection();
        for (int i = 0; i < source.apuu(); i++)
        {
            DataPoint category = source.apur().asni(i);
            DataPoint value = source.apus().asni(i);
            if (category != null && value != null)
            {
                float x;
                if (category.__nd4735e3a265e16eee03f5971())
                {
                    x = i + 1;
                }
                else
                {
                    x = category.wbs();
                }
                points.Add(new System.Drawing.PointF(x, value.wbs()));
            }
        }
        return points;
    }

    /// <summary>
    /// Refits until the constant term matches the requested intercept. It changes the caller's
    /// points collection: it appends (0, intercept) and overwrites the y values of the other
    /// points.
    /// </summary>
    private static double[][] FitWithIntercept(PointCollection points, int count, double intercept)
    {
        double[][] array = LeastSquares(points, count);
        if (double.IsNaN(intercept))
        {
            return array;
        }
        double currentIntercept = array[0][0];
        // The tolerance is one thousandth of the y range from GetValueRange, taken before the
        // intercept point is added.
        double tolerance = GetValueRange(points) / 1000.0;
        points.Add(new System.Drawing.PointF(0f, (float)intercept));
        // Each pass moves every original point onto the previous curve. The appended intercept
        // point is then the only one off the curve, and the refit pulls the constant term toward
        // it.
        while (!MathHelper2.aiza(currentIntercept, intercept, tolerance))
        {
            for (int i = 0; i < points.Count() - 1; i++)
            {
                System.Drawing.PointF pointF = points.aags(i);
                float x = pointF.X;
                float y = 0f;
                for (int j = 0; j < count; j++)
                {
                    y += (float)(array[j][0] * Math.Pow((double)x, (double)j));
                }
                points.aagr(i, new System.Drawing.PointF(x, y));
            }
            array = LeastSquares(points, count);
            currentIntercept = array[0][0];
        }
        // After convergence, the constant term is set exactly to the intercept rather than left at
        // the near value.
        array[0][0] = intercept;
        return array;
    }

    /// <summary>
    /// Both extremes start at 0, so the range always includes zero. Values 10..50 give 50 - 0 = 50,
    /// not 40.
    /// </summary>
    private static double GetValueRange(PointCollection points)
    {
        double num = 0.0;
        double num2 = 0.0;
        for (int i = 0; i < points.Count(); i++)
        {
            System.Drawing.PointF pointF = points.aags(i);
            num = Math.Max((double)pointF.Y, num);
            num2 = Math.Min((double)pointF.Y, num2);
        }
        double result = num - num2;
        return result;
    }

    /// <summary>
    /// Solves the normal equations β = (XᵀX)⁻¹Xᵀy. The result is a count×1 column in which entry k
    /// multiplies x^k.
    /// </summary>
    private static double[][] LeastSquares(PointCollection points, int count)
    {
        double[][] design = CreateDesignMatrix(points, count);
        double[][] values = CreateValueVector(points);
        double[][] transposed = Transpose(design);
        double[][] product = Multiply(transposed, design);
        double[][] inverse = Invert(product);
        double[][] projected = Multiply(transposed, values);
        return Multiply(inverse, projected);
    }

    /// <summary>
    /// Each row is 1, x, x², … up to x^(count-1) for one point.
    /// </summary>
    private static double[][] CreateDesignMatrix(PointCollection points, int count)
    {
        double[][] array = CreateMatrix(points.Count(), count);
        for (int i = 0; i < points.Count(); i++)
        {
            for (int j = 0; j < count; j++)
            {
                array[i][j] = Math.Pow((double)points.aags(i).X, (double)j);
            }
        }
        return array;
    }

    private static double[][] CreateValueVector(PointCollection points)
    {
        double[][] array = CreateMatrix(points.Count(), 1);
        for (int i = 0; i < points.Count(); i++)
        {
            array[i][0] = (double)points.aags(i).Y;
        }
        return array;
    }

    /// <summary>
    /// Builds a jagged matrix whose rows are all zero-filled.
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
    /// Reads the column count from matrix[0], so the input needs at least one row.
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
    /// The column count of left must equal the row count of right, which is the length the inner
    /// sum runs over.
    /// </summary>
    private static double[][] Multiply(double[][] left, double[][] right)
    {
        double[][] array = CreateMatrix(left.Length, right[0].Length);
        for (int i = 0; i < array.Length; i++)
        {
            for (int j = 0; j < array[0].Length; j++)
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
    /// Gauss-Jordan elimination that turns matrix into the identity in place while the same
    /// operations build the inverse in array. The argument is destroyed, which LeastSquares allows
    /// by passing a fresh product.
    /// </summary>
    private static double[][] Invert(double[][] matrix)
    {
        double[][] array = CreateIdentity(matrix.Length);
        for (int i = 0; i < matrix.Length; i++)
        {
            double num = matrix[i][i];
            // For a zero pivot, rows are added into row i in order, as long as its diagonal is
            // still zero, and this repeats until the pivot is nonzero.
            while (num == 0.0)
            {
                for (int d = 0; d < matrix.Length; d++)
                {
                    if (matrix[i][i] == 0.0)
                    {
                        for (int e = 0; e < matrix.Length; e++)
                        {
                            matrix[i][e] = matrix[i][e] + matrix[d][e];
                        }
                    }
                }
                num = matrix[i][i];
            }
            // Scaling row i by its pivot makes matrix[i][i] equal 1. The factor below is therefore
            // just matrix[k][i].
            for (int j = 0; j < matrix.Length; j++)
            {
                matrix[i][j] = matrix[i][j] / num;
                array[i][j] = array[i][j] / num;
            }
            for (int k = 0; k < matrix.Length; k++)
            {
                if (k != i)
                {
                    double factor = matrix[k][i] / matrix[i][i];
                    for (int l = 0; l < matrix[0].Length; l++)
                    {
                        matrix[k][l] = matrix[k][l] - factor * matrix[i][l];
                        array[k][l] = array[k][l] - factor * array[i][l];
                    }
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Results are cached after the first computation. Setters such as Type, Order or Forward do
    /// not clear the cache, so a later change does not alter the data that is returned.
    /// </summary>
    internal DataPointList TrendlinePoints()
    {
        if (this.trendlinePoints != null)
        {
            return this.trendlinePoints;
        }
        this.Calculate();
        return this.trendlinePoints;
    }

    internal DataPointList XValues()
    {
        // The cache check tests trendlinePoints, which Calculate assigns first, not xValues.
        if (this.trendlinePoints != null)
        {
            return this.xValues;
        }
        this.Calculate();
        return this.xValues;
    }

    internal PointCollection RegressionPoints()
    {
        if (this.regressionPoints != null)
        {
            return this.regressionPoints;
        }
        this.Calculate();
        return this.regressionPoints;
    }

    /// <summary>
    /// Reads the value type from the parameterless asni() of the source categories. When that is
    /// null, it defaults to String.
    /// </summary>
    private DmlChartValueType GetValueType()
    {
        if (this.seriesSource.apur().asni() != null)
        {
            return this.seriesSource.apur().asni().agvw();
        }
        return DmlChartValueType.String;
    }

    internal DataLabelOptions DataLabel()
    {
        return this.dataLabel;
    }

    internal void DataLabel(DataLabelOptions value)
    {
        this.dataLabel = value;
    }

    internal TrendlineType Type()
    {
        return this.type;
    }

    internal void Type(TrendlineType value)
    {
        this.type = value;
    }
    private AxisLine axisLine;
    private ActionBuilder seriesSource;
    private DataPointList trendlinePoints;
    private DataPointList xValues;
    private PointCollection regressionPoints;
    private double backward;
    private bool displayEquation;
    private bool displayRSquared;
    private double forward;
    private string name;
    private DataLabelOptions dataLabel;
    private TrendlineType type;
    private int order = 2;
    private int period = 2;
    /// <summary>
    /// NaN means no forced intercept. FitWithIntercept and CalculateExponential both check for it.
    /// </summary>
    private double intercept = double.NaN;
}
