/// <summary>
/// Derives the upper and lower bound series for a chart series' error bars from its data, the bar
/// settings and an error value. The Source setter must be called first, because BuildSeries,
/// MeanValue and IsPercentStacked all read it. Reading UpperSeries or LowerSeries runs BuildSeries,
/// which fills both caches in one pass. BuildSeries takes one error amount from ComputeErrorAmount,
/// then moves each non-null point up and down by an amount chosen by ValueType. In a
/// percent-stacked chart it divides that amount by the matching entry of the AxisMath.afaa array.
/// Nothing clears the cached series or mean, so settings changed after the first read do not affect
/// them.
/// </summary>
internal class ErrorBarSeries
{
    /// <summary>
    /// Mean of the values for the current direction; filled once by MeanValue and never reset.
    /// </summary>
    private ChartValueBase meanValue;
    private ChartDataSource customMinusValues;
    /// <summary>
    /// Null until BuildSeries runs, which sets it together with upperSeries.
    /// </summary>
    private ChartDataSource lowerSeries;
    private ChartDataSource customPlusValues;
    private ChartDataSource upperSeries;
    /// <summary>
    /// Chart series the bars describe; assigned only through the Source setter.
    /// </summary>
    private ChartSeries source;
    private GdiObjectPair model;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType barType;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType valueType;
    private bool isEnabled;
    /// <summary>
    /// Meaning depends on ValueType: the amount for FixedValue, the percent for Percentage, and the
    /// multiplier for StandardDeviation and StandardError.
    /// </summary>
    private double errorValue;
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType BarType
    {
        get
        {
            return barType;
        }
        set
        {
            barType = value;
        }
    }
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection Direction
    {
        get
        {
            return direction;
        }
        set
        {
            direction = value;
        }
    }
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType ValueType
    {
        get
        {
            return valueType;
        }
        set
        {
            valueType = value;
        }
    }
    /// <summary>
    /// Created empty on first read, so BuildSeries can read it without a null check; a null item at
    /// an index gives a zero minus amount.
    /// </summary>
    internal ChartDataSource CustomMinusValues
    {
        get
        {
            if (customMinusValues == null)
            {
                customMinusValues = new ChartDataSource();
            }
            return customMinusValues;
        }
    }
    internal ChartDataSource CustomPlusValues
    {
        get
        {
            if (customPlusValues == null)
            {
                customPlusValues = new ChartDataSource();
            }
            return customPlusValues;
        }
    }
    internal bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
    internal GdiObjectPair Model
    {
        get
        {
            if (model == null)
            {
                model = new GdiObjectPair();
            }
            return model;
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
    /// The first read of either bound builds both; later reads return the cached series.
    /// </summary>
    internal ChartDataSource UpperSeries
    {
        get
        {
            if (upperSeries == null)
            {
                this.BuildSeries();
            }
            return upperSeries;
        }
    }
    internal ChartDataSource LowerSeries
    {
        get
        {
            if (lowerSeries == null)
            {
                this.BuildSeries();
            }
            return lowerSeries;
        }
    }
    /// <summary>
    /// The X direction averages aljq of the source and Y averages aljr, the same values BuildSeries
    /// shifts. Example: 2, 4, 6 give 4.
    /// </summary>
    internal ChartValueBase MeanValue
    {
        get
        {
            if (meanValue == null)
            {
                meanValue = ComputeMean(this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X ? source.aljq() : source.aljr());
            }
            return meanValue;
        }
    }
    /// <summary>
    /// Both and Plus draw the plus side; any other type, including Minus, does not.
    /// </summary>
    internal bool HasPlusBar()
    {
        return this.BarType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both
            || this.BarType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Plus;
    }
    internal bool HasMinusBar()
    {
        return this.BarType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both
            || this.BarType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Minus;
    }
    internal bool IsStandardDeviation()
    {
        return this.ValueType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation;
    }
    /// <summary>
    /// Reads the Grouping attribute through source.alkc(); BuildSeries calls this again for each
    /// point.
    /// </summary>
    private bool IsPercentStacked()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping) source.alkc().iay().aisx(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping) == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
    }
    internal ChartSeries Source
    {
        set
        {
            source = value;
        }
    }
    /// <summary>
    /// For Y the percentage base is aljs while the shifted values are aljr; for X both come from
    /// aljq.
    /// </summary>
    private void BuildSeries()
    {
        ChartDataSource values;
        ChartDataSource percentageBase;
        if (this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X)
        {
            values = source.aljq();
            percentageBase = source.aljq();
        }
        else
        {
            values = source.aljr();
            percentageBase = source.aljs();
        }
        // Indexed by point index and used only as a divisor when the grouping is percent stacked.
        float[] totals = AxisMath.afaa(source.alkc());
        // Both results start as empty numeric sources built by CreateResultSeries from the value
        // series.
        upperSeries = CreateResultSeries(values);
        lowerSeries = CreateResultSeries(values);
        // Computed once for all points; the Percentage branch overwrites it for each point.
        float errorAmount = ComputeErrorAmount(values);
        for (int index = 0; index < values.Series().adpm(); index++)
        {
            ChartValueBase point = values.GetItem(index);
            // A null point adds no upper or lower entry, so the results can hold fewer points than
            // the values.
            if (point == null)
            {
                continue;
            }
            // Both bounds start at the point's own value before the chosen amount is applied.
            float upper = point.__n5feceb66ffc86f38d952786c();
            float lower = point.__n5feceb66ffc86f38d952786c();
            LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType type = ValueType;
            switch (type)
            {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation:
                // Standard deviation bars are centred on the mean, not on the point. With mean 4
                // and amount 1.63, every point gets 5.63 and 2.37.
                upper = MeanValue.__n5feceb66ffc86f38d952786c() + errorAmount;
                lower = MeanValue.__n5feceb66ffc86f38d952786c() - errorAmount;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.Percentage:
                // Example: a base value of 50 and ErrorValue 10 give 5, so a point at 50 gets 55
                // and 45.
                errorAmount = ComputePercentage(percentageBase.GetItem(index), (float) this.ErrorValue);
                upper += this.IsPercentStacked() ? errorAmount / totals[index] : errorAmount;
                lower -= this.IsPercentStacked() ? errorAmount / totals[index] : errorAmount;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.CustomErrorBars:
                // The plus and minus amounts come from separate sources, so the bars can be
                // asymmetric.
                ChartValueBase plusValue = CustomPlusValues.GetItem(index);
                ChartValueBase minusValue = CustomMinusValues.GetItem(index);
                float plus;
                if (plusValue != null)
                {
                    plus = plusValue.__n5feceb66ffc86f38d952786c();
                }
                else
                {
                    plus = 0f;
                }
                float minus;
                if (minusValue != null)
                {
                    minus = minusValue.__n5feceb66ffc86f38d952786c();
                }
                else
                {
                    minus = 0f;
                }
                // In a percent-stacked chart the amount is scaled by the point's total: plus 5
                // over a total of 50 adds 0.1.
                upper += this.IsPercentStacked() ? plus / totals[index] : plus;
                lower -= this.IsPercentStacked() ? minus / totals[index] : minus;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError:
                upper += errorAmount;
                lower -= errorAmount;
                break;
            default:
                // ComputeErrorAmount returns zero for any type not named here, so both bounds stay
                // at the point value.
                upper += errorAmount;
                lower -= errorAmount;
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue:
                upper += this.IsPercentStacked() ? errorAmount / totals[index] : errorAmount;
                lower -= this.IsPercentStacked() ? errorAmount / totals[index] : errorAmount;
                break;
            }
            // Each bound keeps the point's Position, so each bar lines up with its point.
            upperSeries.Series().adph(new DataPointValue(point.Position, upper, null));
            lowerSeries.Series().adph(new DataPointValue(point.Position, lower, null));
        }
    }
    /// <summary>
    /// Percentage and CustomErrorBars return zero here because BuildSeries works out their amounts
    /// per point.
    /// </summary>
    private float ComputeErrorAmount(ChartDataSource values)
    {
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType type = ValueType;
        float amount;
        switch (type)
        {
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation:
            amount = ComputeStandardDeviation(values, MeanValue, (float) this.ErrorValue);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.Percentage:
        {
            amount = 0f;
            break;
        }
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.CustomErrorBars:
        {
            amount = 0f;
            break;
        }
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError:
            amount = ComputeStandardError(values, MeanValue, (float) this.ErrorValue);
            break;
        default:
            amount = 0f;
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue:
            amount = (float) this.ErrorValue;
            break;
        }
        return amount;
    }
    /// <summary>
    /// Null items add nothing to the sum but still count in the divisor: 2, null, 4 give 6 / 3 = 2.
    /// </summary>
    private static ChartValueBase ComputeMean(ChartDataSource values)
    {
        float sum = 0f;
        ChartValueBase item = null;
        for (int index = 0; index < values.Series().adpm(); index++)
        {
            item = values.GetItem(index);
            if (item == null)
            {
                continue;
            }
            sum += item.__n5feceb66ffc86f38d952786c();
        }
        return new DataPointValue(0, sum / (float) values.Series().adpm(), values.Series().adpi());
    }
    /// <summary>
    /// Takes the square root of the mean squared distance from the mean, then multiplies. Example:
    /// 2, 4, 6 with mean 4 give sqrt(8/3) ≈ 1.63.
    /// </summary>
    private static float ComputeStandardDeviation(ChartDataSource values, ChartValueBase mean, float multiplier)
    {
        float deviation = 0f;
        int count = values.Series().adpm();
        float sumOfSquares = 0f;
        for (int index = 0; index < count; index++)
        {
            ChartValueBase item = values.GetItem(index);
            if (item == null)
            {
                continue;
            }
            sumOfSquares += (float) System.Math.Pow((double) (item.__n5feceb66ffc86f38d952786c() - mean.__n5feceb66ffc86f38d952786c()), 2);
        }
        deviation = (float) System.Math.Sqrt((double) (sumOfSquares / count));
        // When MathHelper.afsa(multiplier) is true the factor is 1. Otherwise the multiplier is
        // used, so ErrorValue 2 doubles the deviation.
        float factor = MathHelper.afsa(multiplier) ? 1f : multiplier;
        return deviation * factor;
    }
    /// <summary>
    /// Divides the already multiplied deviation by the square root of the count: 1.63 / sqrt(3) ≈
    /// 0.94.
    /// </summary>
    private static float ComputeStandardError(ChartDataSource values, ChartValueBase mean, float multiplier)
    {
        int count = values.Series().adpm();
        float deviation = ComputeStandardDeviation(values, mean, multiplier);
        return (float) (deviation / System.Math.Sqrt((double) count));
    }
    /// <summary>
    /// Returns a percent of the given value, so 10 percent of 50 is 5; a null value gives 0.
    /// </summary>
    private static float ComputePercentage(ChartValueBase value, float percent)
    {
        if (value != null)
        {
            return value.__n5feceb66ffc86f38d952786c() * percent / 100f;
        }
        return 0f;
    }
    /// <summary>
    /// Gives a fresh numeric source and passes two settings of the input series to it through adph,
    /// before BuildSeries adds points.
    /// </summary>
    private static ChartDataSource CreateResultSeries(ChartDataSource values)
    {
        ChartDataSource result = new ChartDataSource();
        result.Series(new NumericValueFormat(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric, false));
        result.Series().adph(values.Series().adpm());
        result.Series().adph(values.Series().adpi());
        return result;
    }

    /// <summary>
    /// Defaults to Y, so unless it is changed the bars shift aljr values and use aljs as the
    /// percentage base.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection direction =
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y;
}
