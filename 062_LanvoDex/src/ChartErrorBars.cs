/*
 * Computes the end points of error bars for one series of a chart group. Settings such as
 * direction, bar type, value type, standard value and caps are kept through paired getter and
 * setter methods. ChartGroup must be given a model before Point, MinusValues or CustomMinusValues
 * is first called. The first of those two value calls runs CalculateValues, which reads the series
 * chosen by direction, works out an upper and a lower end for each entry, and caches both result
 * sources. Point caches the series mean the same way, so later changes to settings or custom
 * values are not picked up by results already built.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartErrorBars
{
    ChartValue point;
    /// <summary>
    /// Defaults to Y, so unless X is set the secondary series supplies the values and the tertiary
    /// series supplies the percentage base.
    /// </summary>
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection direction = ErrorBarDirection.Y;
    ChartDataSource plusValues;
    ChartDataSource minusValues;
    ChartDataSource customPlusValues;
    ChartDataSource customMinusValues;
    ChartModel chartGroup;
    SeriesStyle valueSeries;
    ErrorBarType barType;
    ErrorValueType valueType;
    bool showCaps;
    /// <summary>
    /// Serves as the fixed amount, as the percentage for Percentage bars, and as the multiplier for
    /// standard deviation and standard error, where zero counts as 1.
    /// </summary>
    double standardValue;

    internal ErrorBarType BarType()
    {
        return barType;
    }

    internal void BarType(ErrorBarType value)
    {
        barType = value;
    }

    internal ErrorBarDirection Direction()
    {
        return direction;
    }

    internal void Direction(ErrorBarDirection value)
    {
        direction = value;
    }

    internal ErrorValueType ValueType()
    {
        return valueType;
    }

    internal void ValueType(ErrorValueType value)
    {
        valueType = value;
    }

    /// <summary>
    /// Created empty on first use; for custom error bars CalculateValues subtracts its entry at
    /// each index, with a missing entry counting as 0.
    /// </summary>
    internal ChartDataSource PlusValues()
    {
        if (plusValues == null)
        {
            plusValues = new ChartDataSource();
        }
        return plusValues;
    }

    /// <summary>
    /// Created empty on first use; for custom error bars its entry at each index is added to the
    /// value, with a missing entry counting as 0.
    /// </summary>
    internal ChartDataSource CustomPlusValues()
    {
        if (customPlusValues == null)
        {
            customPlusValues = new ChartDataSource();
        }
        return customPlusValues;
    }

    internal bool ShowCaps()
    {
        return showCaps;
    }

    internal void ShowCaps(bool value)
    {
        showCaps = value;
    }

    internal SeriesStyle ValueSeries()
    {
        if (valueSeries == null)
        {
            valueSeries = new SeriesStyle();
        }
        return valueSeries;
    }

    internal double StandardValue()
    {
        return standardValue;
    }

    internal void StandardValue(double value)
    {
        standardValue = value;
    }

    /// <summary>
    /// Holds the upper ends, each value plus its offset, built together with MinusValues on the
    /// first call to either, so custom and standard values must be set before then.
    /// </summary>
    internal ChartDataSource CustomMinusValues()
    {
        if (customMinusValues == null)
        {
            CalculateValues();
        }
        return customMinusValues;
    }

    /// <summary>
    /// Holds the lower ends, each value minus its offset; it shares one CalculateValues run with
    /// CustomMinusValues.
    /// </summary>
    internal ChartDataSource MinusValues()
    {
        if (minusValues == null)
        {
            CalculateValues();
        }
        return minusValues;
    }

    /// <summary>
    /// Mean of the same series CalculateValues reads: primary for X direction, secondary otherwise;
    /// kept after the first call.
    /// </summary>
    internal ChartValue Point()
    {
        if (point == null)
        {
            point = ComputeMean((Direction() == ErrorBarDirection.X) ? chartGroup.PrimarySeries() : chartGroup.SecondarySeries());
        }
        return point;
    }

    /// <summary>
    /// True for Both or Plus; any other bar type hides the plus side.
    /// </summary>
    internal bool ShowPlus()
    {
        if (BarType() != ErrorBarType.Both)
        {
            return BarType() == ErrorBarType.Plus;
        }
        return true;
    }

    /// <summary>
    /// True for Both or Minus; any other bar type hides the minus side.
    /// </summary>
    internal bool ShowMinus()
    {
        if (BarType() != ErrorBarType.Both)
        {
            return BarType() == ErrorBarType.Minus;
        }
        return true;
    }

    internal bool UsesStandardDeviation()
    {
        return ValueType() == ErrorValueType.StandardDeviation;
    }

    /// <summary>
    /// Reads the chart group's Grouping attribute; when it is PercentStacked, the fixed, percentage
    /// and custom offsets are divided by the per-point weights.
    /// </summary>
    bool IsPercentStacked()
    {
        return (Grouping)chartGroup.Attributes().Properties().GetValue(DmlChartAttrs.Grouping) == Grouping.PercentStacked;
    }

    internal void ChartGroup(ChartModel value)
    {
        chartGroup = value;
    }

    /// <summary>
    /// Fills both cached result sources in one pass over the value series; the series and the
    /// percentage base are picked by direction.
    /// </summary>
    void CalculateValues()
    {
        ChartDataSource values;
        if (Direction() != ErrorBarDirection.X)
        {
            values = chartGroup.SecondarySeries();
        }
        else
        {
            values = chartGroup.PrimarySeries();
        }
        ChartDataSource percentBase;
        if (Direction() != ErrorBarDirection.X)
        {
            percentBase = chartGroup.TertiarySeries();
        }
        else
        {
            percentBase = chartGroup.PrimarySeries();
        }
        // Holds one weight per index, read only for percent stacked grouping, at each index that
        // has a non-null entry.
        float[] weights = ChartRenderHelper.ComputeWeights(chartGroup.Attributes());
        // Both results start with no entries but the source's count and formula; only non-null
        // entries add a value, keyed by that entry's own Index.
        customMinusValues = CreateEmptyLike(values);
        minusValues = CreateEmptyLike(values);
        // Zero for Percentage and CustomErrorBars, which work out their offsets per entry instead.
        float amount = GetErrorAmount(values);
        int index = 0;
        while (index < values.get_Source().Index())
        {
            ChartValue value = values.GetEntry(index);
            if (value != null)
            {
                float upper = value.Value;
                float lower = value.Value;
                switch (ValueType())
                {
                    case ErrorValueType.CustomErrorBars:
                        {
                            ChartValue plus = CustomPlusValues().GetEntry(index);
                            ChartValue minus = PlusValues().GetEntry(index);
                            float plusAmount = (plus != null) ? plus.Value : 0f;
                            float minusAmount = (minus != null) ? minus.Value : 0f;
                            // With percent stacking, a plus amount of 6 and a weight of 3 raise
                            // the upper end by 2.
                            upper += IsPercentStacked() ? (plusAmount / weights[index]) : plusAmount;
                            lower -= IsPercentStacked() ? (minusAmount / weights[index]) : minusAmount;
                            break;
                        }
                    case ErrorValueType.FixedValue:
                        upper += IsPercentStacked() ? (amount / weights[index]) : amount;
                        lower -= IsPercentStacked() ? (amount / weights[index]) : amount;
                        break;
                    case ErrorValueType.Percentage:
                        // A base entry of 40 with standard value 10 gives 4; a missing base entry
                        // gives 0.
                        amount = Percent(percentBase.GetEntry(index), (float)StandardValue());
                        upper += IsPercentStacked() ? (amount / weights[index]) : amount;
                        lower -= IsPercentStacked() ? (amount / weights[index]) : amount;
                        break;
                    case ErrorValueType.StandardDeviation:
                        // These bars are centred on the series mean, not on each entry, so every
                        // point gets the same two ends.
                        upper = Point().Value + amount;
                        lower = Point().Value - amount;
                        break;
                    default:
                        // Reached by StandardError and any other value type; the same amount
                        // applies to each entry.
                        upper += amount;
                        lower -= amount;
                        break;
                }
                customMinusValues.get_Source().Add(new NumericChartValue(value.Index, upper, null));
                minusValues.get_Source().Add(new NumericChartValue(value.Index, lower, null));
            }
            index++;
        }
    }

    float GetErrorAmount(ChartDataSource values)
    {
        float result = 0f;
        switch (valueType)
        {
            case ErrorValueType.StandardError:
                result = StandardError(values, Point(), (float)StandardValue());
                break;
            case ErrorValueType.StandardDeviation:
                result = StandardDeviation(values, Point(), (float)StandardValue());
                break;
            case ErrorValueType.FixedValue:
                result = (float)StandardValue();
                break;
        }
        return result;
    }

    /// <summary>
    /// Adds only non-null entries but divides by the full count, so entries 2, null and 4 give 6 /
    /// 3 = 2. An empty source gives 0 / 0, which is NaN in float arithmetic.
    /// </summary>
    static ChartValue ComputeMean(ChartDataSource values)
    {
        float sum = 0f;
        int index = 0;
        while (index < values.get_Source().Index())
        {
            ChartValue value = values.GetEntry(index);
            if (value != null)
            {
                sum += value.Value;
            }
            index++;
        }
        return new NumericChartValue(0, sum / values.get_Source().Index(), values.get_Source().Formula());
    }

    /// <summary>
    /// Population deviation over the full count, where null entries add nothing to the sum, then
    /// scaled by factor, or by 1 when factor is zero. Values 1 and 3 with mean 2 give sqrt((1 + 1)
    /// / 2) = 1, and a factor of 2 makes that 2.
    /// </summary>
    static float StandardDeviation(ChartDataSource values, ChartValue mean, float factor)
    {
        int count = values.get_Source().Index();
        float sum = 0f;
        int index = 0;
        while (index < count)
        {
            ChartValue value = values.GetEntry(index);
            if (value != null)
            {
                sum += (float)Math.Pow(value.Value - mean.Value, 2.0);
            }
            index++;
        }
        float deviation = (float)Math.Sqrt(sum / count);
        float multiplier;
        if (!MathUtil.IsZero(factor))
        {
            multiplier = factor;
        }
        else
        {
            multiplier = 1f;
        }
        return deviation * multiplier;
    }

    /// <summary>
    /// Divides the already scaled deviation by the square root of the count: a deviation of 2 over
    /// 4 entries gives 1.
    /// </summary>
    static float StandardError(ChartDataSource values, ChartValue mean, float factor)
    {
        int count = values.get_Source().Index();
        float deviation = StandardDeviation(values, mean, factor);
        return (float)(deviation / Math.Sqrt(count));
    }

    static float Percent(ChartValue value, float percent)
    {
        if (value != null)
        {
            return value.Value * percent / 100f;
        }
        return 0f;
    }

    /// <summary>
    /// New numeric series with the same count and formula as values but no entries, so later Add
    /// calls fill only the indexes that had data.
    /// </summary>
    static ChartDataSource CreateEmptyLike(ChartDataSource values)
    {
        ChartDataSource result = new ChartDataSource();
        result.set_Source(new ChartSeriesValues(DmlChartValueType.Numeric, false));
        result.get_Source().Index(values.get_Source().Index());
        result.get_Source().Assign(values.get_Source().Formula());
        return result;
    }
}
