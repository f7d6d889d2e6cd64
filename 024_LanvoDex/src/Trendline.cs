/*
 * Fits a trendline to one chart series and turns it into chart series and plot points. Calculate
 * runs lazily from the Series, SecondSeries and Points getters while the cached field is null. It
 * first builds a category series into series, padded with forecast categories. It then fits
 * least-squares coefficients for the chosen Kind, or for moving average reuses the source series
 * unchanged. BuildSeries evaluates the fit at each category and at each midpoint to fill
 * secondSeries and points. Source, Kind, the forecasts and Intercept must be set before the first
 * read, because later changes do not clear the cached results.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Trendline
{
	/// <summary>
	/// Created on first access through Axes and kept for the object's lifetime.
	/// </summary>
	private ShapeProperties shapeProperties;

	/// <summary>
	/// Input series set through Source, which only stores it; ToPoints takes X from the aqnp series
	/// and Y from the aqnq series.
	/// </summary>
	private DataPoint2 source;

	/// <summary>
	/// Holds the built category series; for MovingAverage it is the source's aqnp series itself,
	/// not a copy built here.
	/// </summary>
	private DataSeries series;

	/// <summary>
	/// Holds the fitted Y values, one ChartPoint per evaluated position, with index equal to its
	/// position in points.
	/// </summary>
	private DataSeries secondSeries;

	private PointSeries points;

	private double backwardForecast;

	private bool displayEquation;

	private bool displayRSquared;

	private double forwardForecast;

	private string trendlineName;

	private DataTableModel trendlineOptions;

	private TrendlineType kind;

	private int polynomialOrder = 2;

	private int movingAveragePeriod = 2;

	/// <summary>
	/// NaN means no fixed intercept; any other value makes the polynomial and exponential fits pass
	/// through (0, Intercept).
	/// </summary>
	private double intercept = double.NaN;

	internal double BackwardForecast
	{
		get
		{
			return backwardForecast;
		}
		set
		{
			backwardForecast = value;
		}
	}

	internal bool DisplayEquation
	{
		get
		{
			return displayEquation;
		}
		set
		{
			displayEquation = value;
		}
	}

	internal bool DisplayRSquared
	{
		get
		{
			return displayRSquared;
		}
		set
		{
			displayRSquared = value;
		}
	}

	internal double ForwardForecast
	{
		get
		{
			return forwardForecast;
		}
		set
		{
			forwardForecast = value;
		}
	}

	internal double Intercept
	{
		get
		{
			return intercept;
		}
		set
		{
			intercept = value;
		}
	}

	internal string TrendlineName
	{
		get
		{
			return trendlineName;
		}
		set
		{
			trendlineName = value;
		}
	}

	internal int PolynomialOrder
	{
		get
		{
			return polynomialOrder;
		}
		set
		{
			// Values outside 2..6 are silently ignored, so the previous order stays in effect.
			if (value < 2 || value > 6)
			{
				return;
			}
			polynomialOrder = value;
		}
	}

	internal int MovingAveragePeriod
	{
		get
		{
			return movingAveragePeriod;
		}
		set
		{
			// Values outside 2..255 are silently ignored and the previous period is kept.
			if (value < 2 || value > 255)
			{
				return;
			}
			movingAveragePeriod = value;
		}
	}

	internal ShapeProperties Axes
	{
		get
		{
			if (shapeProperties == null)
			{
				shapeProperties = new ShapeProperties();
			}
			return shapeProperties;
		}
	}

	internal void Source(DataPoint2 value)
	{
		source = value;
	}

	private void Calculate()
	{
		// Categories must exist before fitting, because BuildSeries sizes and positions its output
		// from series.
		BuildCategories();
		switch (Kind)
		{
		case TrendlineType.Linear:
		case TrendlineType.Polynomial:
			CalculatePolynomial();
			break;
		case TrendlineType.Logarithmic:
			CalculateLogarithmic();
			break;
		case TrendlineType.Power:
			CalculatePower();
			break;
		case TrendlineType.Exponential:
			CalculateExponential();
			break;
		case TrendlineType.MovingAverage:
			CalculateMovingAverage();
			break;
		default:
			// Reached for any TrendlineType value not listed above.
			throw new ArgumentException("value");
		}
	}

	private void BuildCategories()
	{
		series = new DataSeries();
		// The category series takes the source's category value type, read through
		// CategoryValueType.
		series.atgi(new DataSeriesValue(CategoryValueType, isNumericOrDateTime: false));
		if (CategoryValueType == DmlChartValueType.String || CategoryValueType == DmlChartValueType.MultiLvlString)
		{
			BuildTextCategories();
			return;
		}
		// When the first category's wum() holds, categories are built by position, matching the
		// 1-based X that ToPoints uses for such points.
		if (source.aqnp().atgi(0).wum())
		{
			BuildLabeledCategories();
			return;
		}
		BuildValueCategories();
	}

	private void BuildValueCategories()
	{
		// Start values are double.MaxValue and its negation, so the first non-null Spacing()
		// replaces both.
		double min = 1.7976931348623157E+308;
		double max = -1.7976931348623157E+308;
		for (int i = 0; i < source.aqns(); i++)
		{
			DataPoint point = source.aqnp().atgi(i);
			if (point == null)
			{
				continue;
			}
			min = Math.Min(min, point.Spacing());
			max = Math.Max(max, point.Spacing());
		}
		// The step divides the span by the total point count, including null entries. For example,
		// values from 1 to 5 over 4 points give a step of 1.
		double step = (max - min) / (double)source.aqns();
		double start = min - BackwardForecast;
		double end = max + ForwardForecast;
		// Logarithm-based fits cannot start below zero. With min 1 and BackwardForecast 3, start
		// is -2, so end grows by 2 and start becomes 0.
		if ((Kind == TrendlineType.Power || Kind == TrendlineType.Logarithmic) && start < 0.0)
		{
			end += Math.Abs(start);
			start = 0.0;
		}
		int index = 0;
		double value = start;
		// Adds backward-forecast categories from start up to, but not including, min, numbered
		// from 0.
		while (value < min)
		{
			series.atgh().ahpb((DataPoint)new ScaledChartSeries(index, (float)value));
			index++;
			value += step;
		}
		for (int i = 0; i < source.aqns(); i++)
		{
			ChartPoint chartPoint = (ChartPoint)source.aqnp().atgi(i);
			if (chartPoint != null)
			{
				// Copies each source category with its index renumbered after the backward
				// padding.
				series.atgh().ahpb((DataPoint)new ChartPoint(index, chartPoint.ajas(), chartPoint.ajat()));
				index++;
			}
		}
		// Forward padding begins at max itself and then adds one step at a time until end is
		// passed.
		value = max;
		while (value < end || (!AngleMath.ajsi(ForwardForecast) && AngleMath.ajsi(value, end)))
		{
			series.atgh().ahpb((DataPoint)new ScaledChartSeries(index, (float)value));
			index++;
			value += step;
		}
		series.atgh().ahpb(index);
	}

	private void BuildLabeledCategories()
	{
		ChartPoint chartPoint = (ChartPoint)source.aqnp().atgi(0);
		if (!chartPoint.wum())
		{
			throw new ArgumentException("Unsupported category values.");
		}
		// The first category's ajat() text is reused for every forecast category added below.
		string text = ((ChartPoint)source.aqnp().atgi(0)).ajat();
		double min = 1.7976931348623157E+308;
		double max = -1.7976931348623157E+308;
		for (int i = 0; i < source.aqns(); i++)
		{
			DataPoint point = source.aqnp().atgi(i).wun();
			series.atgh().ahpb(point);
			min = Math.Min(min, point.Spacing());
			max = Math.Max(max, point.Spacing());
		}
		// Passes the source count plus AngleMath.ajsm(ForwardForecast) to ahpb, and the loop below
		// fills indexes from the source count up to ahpf().
		series.atgh().ahpb(source.aqns() + AngleMath.ajsm(ForwardForecast));
		double step = (max - min) / (double)source.aqns();
		for (int index = source.aqns(); index < series.atgh().ahpf(); index++)
		{
			// Each forecast category continues one step beyond the previous maximum.
			max += step;
			series.atgh().ahpb((DataPoint)new ChartPoint(index, max, text));
		}
	}

	private void BuildTextCategories()
	{
		if (CategoryValueType != DmlChartValueType.String && CategoryValueType != DmlChartValueType.MultiLvlString)
		{
			throw new ArgumentException("Multi-level category names are not supported.");
		}
		for (int i = 0; i < source.aqns(); i++)
		{
			series.atgh().ahpb(source.aqnp().atgi(i).wun());
		}
		series.atgh().ahpb(source.aqns() + AngleMath.ajsm(ForwardForecast));
	}

	private void CalculatePolynomial()
	{
		PointSeries pointSeries = ToPoints(source);
		int order;
		// The order must stay below the number of points; otherwise it falls back to 2. For
		// example, order 4 with 3 points becomes 2.
		if (PolynomialOrder < pointSeries.aazt())
		{
			order = PolynomialOrder;
		}
		else
		{
			order = 2;
		}
		if (Kind == TrendlineType.Linear)
		{
			order = 1;
		}
		// Fits order + 1 coefficients, from the constant term up to x^order.
		double[][] coefficients = FitWithIntercept(pointSeries, order + 1, Intercept);
		BuildSeries(coefficients, order);
	}

	private void CalculatePower()
	{
		PointSeries pointSeries = ToPoints(source);
		for (int i = 0; i < pointSeries.aazt(); i++)
		{
			System.Drawing.PointF pointF = pointSeries.aazt(i);
			// Taking logs of both X and Y turns y = a·x^b into a straight line, which is then
			// fitted with two coefficients.
			pointSeries.aazq(i, new System.Drawing.PointF((float)Math.Log(pointF.X), (float)Math.Log(pointF.Y)));
		}
		double[][] coefficients = Fit(pointSeries, 2);
		BuildSeries(coefficients, 0);
	}

	private void CalculateLogarithmic()
	{
		PointSeries pointSeries = ToPoints(source);
		for (int i = 0; i < pointSeries.aazt(); i++)
		{
			System.Drawing.PointF pointF = pointSeries.aazt(i);
			// Only X is logged, fitting y = a + b·ln x as a straight line.
			pointSeries.aazq(i, new System.Drawing.PointF((float)Math.Log(pointF.X), pointF.Y));
		}
		double[][] coefficients = Fit(pointSeries, 2);
		BuildSeries(coefficients, 0);
	}

	private void CalculateExponential()
	{
		// CreateMatrix fills the coefficients with zeros, which are kept when
		// AngleMath.ajsi(Intercept) holds.
		double[][] coefficients = CreateMatrix(2, 1);
		if (!AngleMath.ajsi(Intercept))
		{
			PointSeries pointSeries = ToPoints(source);
			for (int i = 0; i < pointSeries.aazt(); i++)
			{
				System.Drawing.PointF pointF = pointSeries.aazt(i);
				// Logging Y turns y = a·e^(bx) into a straight line in x. A fixed intercept is
				// logged as well, so it applies to ln y.
				pointSeries.aazq(i, new System.Drawing.PointF(pointF.X, (float)Math.Log(pointF.Y)));
			}
			double logIntercept = double.IsNaN(Intercept) ? double.NaN : Math.Log(Intercept);
			coefficients = FitWithIntercept(pointSeries, 2, logIntercept);
		}
		BuildSeries(coefficients, 0);
	}

	private void CalculateMovingAverage()
	{
		// Moving average does no fitting here; it exposes the source's series and its points
		// directly.
		series = source.aqnp();
		secondSeries = source.aqnq();
		points = ToPoints(source);
	}

	private void BuildSeries(double[][] coefficients, int order)
	{
		// Each category gets its own point, plus a midpoint to the next one. For example, 4
		// categories give 4 + 3 = 7 points.
		int count = series.atgh().ahpf() * 2 - 1;
		secondSeries = new DataSeries();
		secondSeries.atgi(new DataSeriesValue(DmlChartValueType.Numeric, isNumericOrDateTime: false));
		secondSeries.atgh().ahpb(count);
		// When the first category's wum() holds, X is the 1-based position, matching ToPoints;
		// otherwise X is the category's Spacing().
		bool isIndexed = series.atgi(0).wum();
		points = new PointSeries(count);
		for (int i = 0; i < series.atgh().ahpf(); i++)
		{
			DataPoint point = series.atgi(i);
			if (point == null)
			{
				continue;
			}
			float x;
			if (isIndexed)
			{
				x = i + 1;
			}
			else
			{
				x = point.Spacing();
			}
			AddPoint(x, coefficients, order);
			if (i < series.atgh().ahpf() - 1)
			{
				DataPoint next = series.atgi(i + 1);
				float middle;
				if (isIndexed)
				{
					// The midpoint between positions i+1 and i+2.
					middle = i + 1.5f;
				}
				else
				{
					middle = (point.Spacing() + next.Spacing()) / 2f;
				}
				AddPoint(middle, coefficients, order);
			}
		}
	}

	private void AddPoint(float x, double[][] coefficients, int order)
	{
		float num = Evaluate(x, coefficients, order);
		// The ChartPoint index is read from points before the new PointF is added, so each index
		// equals that point's position in points.
		secondSeries.atgh().ahpb((DataPoint)new ChartPoint(points.aazt(), (double)num, (string)null));
		points.aazp(new System.Drawing.PointF(x, num));
	}

	private float Evaluate(float x, double[][] coefficients, int order)
	{
		switch (Kind)
		{
		case TrendlineType.Linear:
		case TrendlineType.Polynomial:
		{
			float num = 0f;
			for (int i = 0; i < order + 1; i++)
			{
				// Sums c_i·x^i, using coefficients ordered from the constant upward as Fit returns
				// them.
				num += (float)(coefficients[i][0] * Math.Pow(x, (double)i));
			}
			return num;
		}
		case TrendlineType.Logarithmic:
		{
			double slope = coefficients[1][0];
			double constant = coefficients[0][0];
			// When AngleMath.ajsi(x) holds, a fixed multiple of the constant is returned instead
			// of evaluating Math.Log at x.
			if (AngleMath.ajsi((double)x))
			{
				return (float)constant * 0.9f;
			}
			return (float)(slope * Math.Log(x) + constant);
		}
		case TrendlineType.Power:
		{
			// The fit was made in log-log space, so the constant term is exponentiated back into
			// the scale factor.
			double scale = Math.Exp(coefficients[0][0]);
			double exponent = coefficients[1][0];
			if (AngleMath.ajsi((double)x))
			{
				return (float)scale * 1.2f;
			}
			return (float)(scale * Math.Pow(x, exponent));
		}
		case TrendlineType.Exponential:
		{
			// When AngleMath.ajsi(Intercept) holds, both scale and rate are 0, so every fitted
			// value is 0.
			double scale = AngleMath.ajsi(Intercept) ? 0.0 : Math.Exp(coefficients[0][0]);
			double rate = AngleMath.ajsi(Intercept) ? 0.0 : coefficients[1][0];
			return (float)(scale * Math.Exp(rate * (double)x));
		}
		case TrendlineType.MovingAverage:
		default:
			throw new ArgumentException("value");
		}
	}

	private static PointSeries ToPoints(DataPoint2 data)
	{
		PointSeries pointSeries = new PointSeries();
		for (int i = 0; i < data.aqns(); i++)
		{
			DataPoint category = data.aqnp().atgi(i);
			DataPoint value = data.aqnq().atgi(i);
			// Pairs with a null category or a null value are skipped, so the point count can be
			// smaller than aqns().
			if (category == null || value == null)
			{
				continue;
			}
			if (category.wum())
			{
				pointSeries.aazp(new System.Drawing.PointF((float)i + 1f, value.Spacing()));
			}
			else
			{
				pointSeries.aazp(new System.Drawing.PointF(category.Spacing(), value.Spacing()));
			}
		}
		return pointSeries;
	}

	private static double[][] FitWithIntercept(PointSeries pointSeries, int size, double fixedIntercept)
	{
		// Returns the plain fit when fixedIntercept is NaN.
		double[][] array = Fit(pointSeries, size);
		if (double.IsNaN(fixedIntercept))
		{
			return array;
		}
		double constant = array[0][0];
		double tolerance = GetRange(pointSeries) / 1000.0;
		// Adds an anchor point at (0, fixedIntercept) as the last point, which the loop below
		// leaves untouched.
		pointSeries.aazp(new System.Drawing.PointF(0f, (float)fixedIntercept));
		// Repeatedly replaces every other point's Y with the current fitted value and refits. This
		// pulls the constant toward the anchor until it is within tolerance.
		while (!AngleMath.ajsi(constant, fixedIntercept, tolerance))
		{
			for (int i = 0; i < pointSeries.aazt() - 1; i++)
			{
				float x = pointSeries.aazt(i).X;
				float num = 0f;
				for (int j = 0; j < size; j++)
				{
					num += (float)(array[j][0] * Math.Pow(x, (double)j));
				}
				pointSeries.aazq(i, new System.Drawing.PointF(x, num));
			}
			array = Fit(pointSeries, size);
			constant = array[0][0];
		}
		// The constant is then set exactly to the requested intercept.
		array[0][0] = fixedIntercept;
		return array;
	}

	private static double GetRange(PointSeries pointSeries)
	{
		// Both extremes start at 0, so the range always includes zero. For example, Y values from
		// 5 to 9 give 9, and the tolerance becomes 0.009.
		double num = 0.0;
		double num2 = 0.0;
		for (int i = 0; i < pointSeries.aazt(); i++)
		{
			num = Math.Max(pointSeries.aazt(i).Y, num);
			num2 = Math.Min(pointSeries.aazt(i).Y, num2);
		}
		return num - num2;
	}

	private static double[][] Fit(PointSeries pointSeries, int size)
	{
		// Solves the least-squares normal equations, giving coefficients = (XᵀX)⁻¹·Xᵀy as a size×1
		// matrix.
		double[][] array = BuildDesignMatrix(pointSeries, size);
		double[][] array2 = BuildValueVector(pointSeries);
		double[][] array3 = Transpose(array);
		double[][] array4 = Multiply(array3, array);
		double[][] array5 = Invert(array4);
		double[][] array6 = Multiply(array3, array2);
		double[][] array7 = Multiply(array5, array6);
		return array7;
	}

	private static double[][] BuildDesignMatrix(PointSeries pointSeries, int size)
	{
		double[][] array = CreateMatrix(pointSeries.aazt(), size);
		for (int i = 0; i < pointSeries.aazt(); i++)
		{
			for (int j = 0; j < size; j++)
			{
				// Row i holds 1, x, x², … up to x^(size-1) for point i.
				array[i][j] = Math.Pow(pointSeries.aazt(i).X, (double)j);
			}
		}
		return array;
	}

	private static double[][] BuildValueVector(PointSeries pointSeries)
	{
		double[][] array = CreateMatrix(pointSeries.aazt(), 1);
		for (int i = 0; i < pointSeries.aazt(); i++)
		{
			array[i][0] = pointSeries.aazt(i).Y;
		}
		return array;
	}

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

	private static double[][] Transpose(double[][] matrix)
	{
		// Reads the column count from row 0, so the matrix must have at least one row.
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

	private static double[][] Multiply(double[][] left, double[][] right)
	{
		double[][] array = CreateMatrix(left.Length, right[0].Length);
		for (int row = 0; row < array.Length; row++)
		{
			for (int i = 0; i < array[0].Length; i++)
			{
				for (int j = 0; j < right.Length; j++)
				{
					array[row][i] += left[row][j] * right[j][i];
				}
			}
		}
		return array;
	}

	private static double[][] Invert(double[][] matrix)
	{
		// Gauss-Jordan elimination that turns the input into the identity while applying the same
		// row operations to an identity copy. The input matrix is overwritten.
		double[][] array = CreateIdentity(matrix.Length);
		for (int i = 0; i < matrix.Length; i++)
		{
			double num = matrix[i][i];
			// A zero pivot is repaired by adding other rows to row i until its diagonal entry
			// becomes non-zero.
			while (num == 0.0)
			{
				for (int other = 0; other < matrix.Length; other++)
				{
					if (matrix[i][i] != 0.0)
					{
						continue;
					}
					for (int column = 0; column < matrix.Length; column++)
					{
						matrix[i][column] = matrix[i][column] + matrix[other][column];
					}
				}
				num = matrix[i][i];
			}
			for (int j = 0; j < matrix.Length; j++)
			{
				matrix[i][j] = matrix[i][j] / num;
				array[i][j] = array[i][j] / num;
			}
			for (int k = 0; k < matrix.Length; k++)
			{
				if (k == i)
				{
					continue;
				}
				// After normalisation matrix[i][i] is 1, so the factor equals matrix[k][i] and
				// clears column i in row k.
				double factor = matrix[k][i] / matrix[i][i];
				for (int l = 0; l < matrix[0].Length; l++)
				{
					matrix[k][l] = matrix[k][l] - factor * matrix[i][l];
					array[k][l] = array[k][l] - factor * array[i][l];
				}
			}
		}
		return array;
	}

	internal DataSeries Series
	{
		get
		{
			if (series == null)
			{
				Calculate();
			}
			return series;
		}
	}

	internal DataSeries SecondSeries
	{
		get
		{
			// Tests series rather than secondSeries, so both are produced by the same single
			// Calculate call.
			if (series == null)
			{
				Calculate();
			}
			return secondSeries;
		}
	}

	internal PointSeries Points
	{
		get
		{
			if (points == null)
			{
				Calculate();
			}
			return points;
		}
	}

	private DmlChartValueType CategoryValueType
	{
		get
		{
			if (source.aqnp().atgh() != null)
			{
				return source.aqnp().atgh().ahpd();
			}
			// Falls back to String when atgh() returns null, which sends BuildCategories to
			// BuildTextCategories.
			return DmlChartValueType.String;
		}
	}

	internal DataTableModel TrendlineOptions
	{
		get
		{
			return trendlineOptions;
		}
		set
		{
			trendlineOptions = value;
		}
	}

	internal TrendlineType Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}
}
