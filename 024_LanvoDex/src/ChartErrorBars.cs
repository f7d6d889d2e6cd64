/*
 * Computes error-bar data for a chart series: for each data point it builds an upper and a lower
 * value from the chosen error value type (standard deviation, standard error, fixed amount,
 * percentage or custom ranges). SeriesData must be called first, because the calculation reads the
 * series' value references and grouping. Reading PlusValues or MinusValues runs CalculateValues
 * once, and that one call fills both references. ErrorValues likewise caches the mean of the
 * series values. Changing the type, direction or error value after the first read does not refresh
 * these cached results.
 */
using System;

internal class ChartErrorBars
	{
		/// <summary>
		/// Cache behind ErrorValues; it stays null until the first read and is reused afterwards.
		/// </summary>
		private DataPoint meanPoint;
		private ChartDataReference customPlusValues;
		private ChartDataReference minusValues;
		private ChartDataReference customMinusValues;
		private ChartDataReference plusValues;
		private ChartSeries series;
		private ChartLines format;
		private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType errorBarType;
		/// <summary>
		/// Defaults to Y, so unless a direction is set the values come from series.aqmm() rather
		/// than series.aqml().
		/// </summary>
		private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection errorBarDirection = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y;
		private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType errorValueType;
		private bool enabled;
		private double errorValue;
		internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType ErrorBarType
		{
			get
			{
				return errorBarType;
			}
			set
			{
				errorBarType = value;
			}
		}
		internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection ErrorBarDirection
		{
			get
			{
				return errorBarDirection;
			}
			set
			{
				errorBarDirection = value;
			}
		}
		internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType ErrorValueType
		{
			get
			{
				return errorValueType;
			}
			set
			{
				errorValueType = value;
			}
		}
		/// <summary>
		/// Created empty on first access so callers can fill it; CalculateValues reads it only for
		/// CustomErrorBars, and an index with no point here counts as a delta of 0.
		/// </summary>
		internal ChartDataReference CustomPlusValues
		{
			get
			{
				if (customPlusValues == null)
				{
					customPlusValues = new ChartDataReference();
				}
				return customPlusValues;
			}
		}
		internal ChartDataReference CustomMinusValues
		{
			get
			{
				if (customMinusValues == null)
				{
					customMinusValues = new ChartDataReference();
				}
				return customMinusValues;
			}
		}
		internal bool IsEnabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
		internal ChartLines ErrorBarFormat
		{
			get
			{
				if (format == null)
				{
					format = new ChartLines();
				}
				return format;
			}
		}
		internal double ErrorValue
		{
			get
			{
				return errorValue;
			}
			set
			{
				errorValue = value;
			}
		}
		/// <summary>
		/// The null check runs CalculateValues, which assigns both plusValues and minusValues, so a
		/// later read of MinusValues does not recompute.
		/// </summary>
		internal ChartDataReference PlusValues
		{
			get
			{
				if (plusValues == null)
				{
					CalculateValues();
				}
				return plusValues;
			}
		}
		internal ChartDataReference MinusValues
		{
			get
			{
				if (minusValues == null)
				{
					CalculateValues();
				}
				return minusValues;
			}
		}
		/// <summary>
		/// For X the mean comes from series.aqml(), otherwise from series.aqmm(). It is computed
		/// once by ComputeMean and cached, so changing ErrorBarDirection later does not refresh it.
		/// </summary>
		internal DataPoint ErrorValues
		{
			get
			{
				if (meanPoint == null)
				{
					meanPoint = ComputeMean(ErrorBarDirection == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X ? series.aqml() : series.aqmm());
				}
				return meanPoint;
			}
		}
		/// <summary>
		/// Both shows bars on both sides; any other type shows only the matching side, e.g. Minus
		/// gives ShowPlus false and ShowMinus true.
		/// </summary>
		internal bool ShowPlus
		{
			get
			{
				if (ErrorBarType != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both)
				{
					return ErrorBarType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Plus;
				}
				return true;
			}
		}
		internal bool ShowMinus
		{
			get
			{
				if (ErrorBarType != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both)
				{
					return ErrorBarType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Minus;
				}
				return true;
			}
		}
		internal bool IsStandardDeviation
		{
			get
			{
				return ErrorValueType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation;
			}
		}
		/// <summary>
		/// Compares the Grouping attribute read through series.aqmh().jfs() to PercentStacked; when
		/// true, fixed, percentage and custom deltas are divided by the matching entry of
		/// ChartFormatHelper.GetSeriesValues.
		/// </summary>
		private bool IsPercentStacked
		{
			get
			{
				return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)series.aqmh().jfs().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping) == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
			}
		}
		/// <summary>
		/// Must be called before PlusValues, MinusValues or ErrorValues is read, since all of them
		/// dereference series.
		/// </summary>
		internal void SeriesData(ChartSeries value)
		{
			series = value;
		}
		private void CalculateValues()
		{
			ChartDataReference values = ErrorBarDirection == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X ? series.aqml() : series.aqmm();
			// percentValues is the base for Percentage amounts; for Y it comes from aqmn instead
			// of aqmm, while for X both references are aqml.
			ChartDataReference percentValues = ErrorBarDirection == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X ? series.aqml() : series.aqmn();
			float[] array = ChartFormatHelper.GetSeriesValues(series.aqmh());
			float num = default(float);
			float num2 = default(float);
			// Both outputs start from the header of values and receive one entry per non-null
			// point in the loop below.
			plusValues = CreateValues(values);
			minusValues = CreateValues(values);
			// Computed once for the whole series; for Percentage it is 0 here and replaced per
			// point, and for CustomErrorBars it is not used.
			float num3 = GetErrorAmount(values);
			for (int i = 0; i < values.atfe().ahnt(); i++)
			{
				DataPoint yValue = values.atff(i);
				// Null points are skipped, so the outputs get no entry for them; each entry
				// carries yValue.wti(), so entries still line up with their source points.
				if (yValue != null)
				{
					float plusDelta;
					float minusDelta;
					switch (ErrorValueType)
					{
						// These bars are centred on the series mean rather than on each point:
						// with mean 5 and an amount of 2, every point gets 7 and 3.
						case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation:
							num = this.ErrorValues.__n6b86b273ff34fce19d6b804e() + num3;
							num2 = this.ErrorValues.__n6b86b273ff34fce19d6b804e() - num3;
							break;
						case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue:
							// Example: point 10 with ErrorValue 1.5 gives 11.5 and 8.5; when
							// percent stacked and array[i] is 20, the delta becomes 0.075 instead.
							num = yValue.__n6b86b273ff34fce19d6b804e() + (this.IsPercentStacked ? num3 / array[i] : num3);
							num2 = yValue.__n6b86b273ff34fce19d6b804e() - (this.IsPercentStacked ? num3 / array[i] : num3);
							break;
						case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.Percentage:
							// num3 is overwritten per point: a base point of 40 at ErrorValue 10
							// gives 4, so a value of 40 yields 44 and 36. A missing base point
							// gives a delta of 0.
							num3 = GetPercentage(percentValues.atff(i), (float)ErrorValue);
							num = yValue.__n6b86b273ff34fce19d6b804e() + (this.IsPercentStacked ? num3 / array[i] : num3);
							num2 = yValue.__n6b86b273ff34fce19d6b804e() - (this.IsPercentStacked ? num3 / array[i] : num3);
							break;
						// Types not listed here also land in this branch. GetErrorAmount returns 0
						// for them, so both outputs equal the point.
						case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError:
						default:
							num = yValue.__n6b86b273ff34fce19d6b804e() + num3;
							num2 = yValue.__n6b86b273ff34fce19d6b804e() - num3;
							break;
						case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.CustomErrorBars:
							{
								// A missing custom point at index i gives a delta of 0, so the bar
								// collapses onto the point on that side.
								DataPoint yValue2 = CustomMinusValues.atff(i);
								DataPoint yValue3 = CustomPlusValues.atff(i);
								plusDelta = ((yValue2 != null) ? yValue2.__n6b86b273ff34fce19d6b804e() : 0f);
								minusDelta = ((yValue3 != null) ? yValue3.__n6b86b273ff34fce19d6b804e() : 0f);
								num = yValue.__n6b86b273ff34fce19d6b804e() + (this.IsPercentStacked ? plusDelta / array[i] : plusDelta);
								num2 = yValue.__n6b86b273ff34fce19d6b804e() - (this.IsPercentStacked ? minusDelta / array[i] : minusDelta);
								break;
							}
					}
					// The plus and minus lists grow in step, one entry each per non-null point.
					plusValues.atfe().ahnp(new DataValue(yValue.wti(), num, null));
					minusValues.atfe().ahnp(new DataValue(yValue.wti(), num2, null));
				}
			}
		}
		/// <summary>
		/// Gives the series-wide amount; Percentage, CustomErrorBars and any unlisted type fall
		/// through and get 0.
		/// </summary>
		private float GetErrorAmount(ChartDataReference values)
		{
			float result = 0f;
			switch (ErrorValueType)
			{
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation:
					// Passing ErrorValues reuses the cached mean, so the mean is computed at most
					// once.
					result = GetStandardDeviation(values, ErrorValues, (float)ErrorValue);
					break;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue:
					result = (float)ErrorValue;
					break;
				case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError:
					result = GetStandardError(values, ErrorValues, (float)ErrorValue);
					break;
			}
			return result;
		}
		/// <summary>
		/// Sums only non-null points but divides by the full count: values 2, null and 4 give 6 / 3
		/// = 2. An empty reference gives 0 / 0, which is NaN in float.
		/// </summary>
		private static DataPoint ComputeMean(ChartDataReference values)
		{
			float num = 0f;
			int index = 0;
			while (index < values.atfe().ahnt())
			{
				DataPoint errorBarValue = values.atff(index);
				if (errorBarValue != null)
				{
					num += errorBarValue.__n6b86b273ff34fce19d6b804e();
				}
				index++;
			}
			// The result is a new DataValue built with 0 and the source's atfe().ahno().
			return new DataValue(0, num / (float)values.atfe().ahnt(), values.atfe().ahno());
		}
		/// <summary>
		/// Population deviation over the full count, then scaled by factor: values 1 and 3 with
		/// mean 2 give squares summing to 2, then 2 / 2 = 1, sqrt 1, and factor 2 gives 2.
		/// </summary>
		private static float GetStandardDeviation(ChartDataReference values, DataPoint mean, float factor)
		{
			int count = values.atfe().ahnt();
			float num3 = 0f;
			int index = 0;
			while (index < count)
			{
				DataPoint errorBarValue = values.atff(index);
				if (errorBarValue != null)
				{
					num3 += (float)Math.Pow(errorBarValue.__n6b86b273ff34fce19d6b804e() - mean.__n6b86b273ff34fce19d6b804e(), 2.0);
				}
				index++;
			}
			float deviation = (float)Math.Sqrt((double)(num3 / (float)count));
			float num;
			// When MathUtil2.ajqv reports true for factor, a multiplier of 1 is used instead of
			// factor.
			if (MathUtil2.ajqv(factor))
			{
				num = 1f;
			}
			else
			{
				num = factor;
			}
			return deviation * num;
		}
		/// <summary>
		/// Divides the scaled deviation by the square root of the full count: a deviation of 2 over
		/// 4 entries gives 1.
		/// </summary>
		private static float GetStandardError(ChartDataReference values, DataPoint mean, float factor)
		{
			int num = values.atfe().ahnt();
			float num2 = GetStandardDeviation(values, mean, factor);
			return (float)((double)num2 / Math.Sqrt((double)num));
		}
		/// <summary>
		/// Example: a point of 50 at percent 10 gives 5; a null point gives 0.
		/// </summary>
		private static float GetPercentage(DataPoint point, float percent)
		{
			if (point != null)
			{
				return point.__n6b86b273ff34fce19d6b804e() * percent / 100f;
			}
			return 0f;
		}
		/// <summary>
		/// Builds a new numeric reference that takes the source's atfe().ahnt() and atfe().ahno()
		/// through ahnp. No points are copied; CalculateValues appends them.
		/// </summary>
		private static ChartDataReference CreateValues(ChartDataReference source)
		{
			ChartDataReference values = new ChartDataReference();
			values.atff(new ChartValueReference(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric, false));
			values.atfe().ahnp(source.atfe().ahnt());
			values.atfe().ahnp(source.atfe().ahno());
			return values;
		}
	}
