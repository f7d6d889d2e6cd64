/*
 * Holds the error-bar settings of one chart series and builds, on first read, an upper and a lower
 * bound series from that series' points. SetSeries must be called before PlusSeries, MinusSeries
 * or ValueSeries is read, because their getters dereference the series. ComputeSeries fills both
 * bound series in one pass and applies the selected value type to each point: custom per-point
 * amounts, a fixed amount, a percentage of a base value, a standard deviation around the mean, or
 * a standard error. Results are cached in fields, and nothing here clears them, so later changes
 * to ValueType, Amount or Direction do not rebuild them.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ErrorBarSettings
{
    /// <summary>
    /// Cached mean of the direction's values. ValueSeries fills it, and the standard deviation and
    /// standard error computations read it.
    /// </summary>
    private AxisSegment meanValue;
    private ChartAxisBinding plusValues;
    private ChartAxisBinding minusSeries;
    private ChartAxisBinding minusValues;
    private ChartAxisBinding plusSeries;
    private ChartSeries series;
    private LineStyle label;
    private ErrorBarType barType;
    private ErrorValueType valueType;
    private bool enabled;
    private double amount;
    /// <summary>
    /// Bars run along Y unless Direction is set to X.
    /// </summary>
    private ErrorBarDirection direction = ErrorBarDirection.Y;

    internal ErrorBarType BarType
    {
        get { return this.barType; }
        set { this.barType = value; }
    }

    internal ErrorBarDirection Direction
    {
        get { return this.direction; }
        set { this.direction = value; }
    }

    internal ErrorValueType ValueType
    {
        get { return this.valueType; }
        set { this.valueType = value; }
    }

    internal ChartAxisBinding PlusValues
    {
        get
        {
            if (this.plusValues == null)
            {
                this.plusValues = new ChartAxisBinding();
            }
            return this.plusValues;
        }
    }

    internal ChartAxisBinding MinusValues
    {
        get
        {
            if (this.minusValues == null)
            {
                this.minusValues = new ChartAxisBinding();
            }
            return this.minusValues;
        }
    }

    internal bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    internal LineStyle Label
    {
        get
        {
            if (this.label == null)
            {
                this.label = new LineStyle();
            }
            return this.label;
        }
    }

    internal double Amount
    {
        get { return this.amount; }
        set { this.amount = value; }
    }

    internal ChartAxisBinding PlusSeries
    {
        get
        {
            if (this.plusSeries == null)
            {
                this.ComputeSeries();
            }
            return this.plusSeries;
        }
    }

    internal ChartAxisBinding MinusSeries
    {
        get
        {
            if (this.minusSeries == null)
            {
                this.ComputeSeries();
            }
            return this.minusSeries;
        }
    }

    internal AxisSegment ValueSeries
    {
        get
        {
            if (this.meanValue == null)
            {
                // The mean is taken over aqmz() for X bars and over aqna() otherwise, which are
                // the same sources ComputeSeries uses for its values.
                this.meanValue = ComputeMean(this.Direction == ErrorBarDirection.X ? this.series.aqmz() : this.series.aqna());
            }
            return this.meanValue;
        }
    }

    internal bool IsPlus
    {
        get
        {
            // Both counts as plus and as minus, so IsPlus and IsMinus are both true for it.
            if (this.BarType != ErrorBarType.Both)
            {
                return this.BarType == ErrorBarType.Plus;
            }
            return true;
        }
    }

    internal bool IsMinus
    {
        get
        {
            if (this.BarType != ErrorBarType.Both)
            {
                return this.BarType == ErrorBarType.Minus;
            }
            return true;
        }
    }

    internal bool IsStandardDeviation
    {
        get { return this.ValueType == ErrorValueType.StandardDeviation; }
    }

    private bool IsPercentStacked
    {
        get
        {
            // For a percent-stacked chart, amounts are divided by each point's total so that they
            // stay on the same scale as the stacked values.
            return (Grouping)this.series.aqmv().jfy().anie(DmlChartAttrs.Grouping) == Grouping.PercentStacked;
        }
    }

    internal void SetSeries(ChartSeries series)
    {
        this.series = series;
    }

    private void ComputeSeries()
    {
        // X bars take both the values and the base values from aqmz(). Other bars take the values
        // from aqna() and the base values from aqnb().
        ChartAxisBinding values = this.Direction != ErrorBarDirection.X ? this.series.aqna() : this.series.aqmz();
        ChartAxisBinding baseValues = this.Direction == ErrorBarDirection.X ? this.series.aqmz() : this.series.aqnb();
        // Totals are indexed by point position and are read only when the chart is
        // percent-stacked.
        float[] totals = NumberFormatter.ComputeSeriesValues(this.series.aqmv());
        this.plusSeries = CreateEmptySeries(values);
        this.minusSeries = CreateEmptySeries(values);
        // This amount is computed once for the whole series. It stays 0 for CustomErrorBars and
        // Percentage, and Percentage then recomputes it for each point.
        float errorAmount = this.ComputeErrorAmount(values);
        for (int i = 0; i < values.atfs().ahoh(); i++)
        {
            AxisSegment point = values.atft(i);
            // Null points add no entry, so the output can hold fewer entries than the source. Each
            // entry keeps the source point's wti() value.
            if (point == null)
            {
                continue;
            }
            float plus = point.__n6b86b273ff34fce19d6b804e();
            float minus = point.__n6b86b273ff34fce19d6b804e();
            switch (this.ValueType)
            {
                case ErrorValueType.CustomErrorBars:
                {
                    AxisSegment minusPoint = this.MinusValues.atft(i);
                    AxisSegment plusPoint = this.PlusValues.atft(i);
                    // A missing custom point counts as an amount of 0, so the bound then equals
                    // the point's own value.
                    float minusAmount = minusPoint != null ? minusPoint.__n6b86b273ff34fce19d6b804e() : 0f;
                    float plusAmount = plusPoint != null ? plusPoint.__n6b86b273ff34fce19d6b804e() : 0f;
                    plus += this.IsPercentStacked ? minusAmount / totals[i] : minusAmount;
                    minus -= this.IsPercentStacked ? plusAmount / totals[i] : plusAmount;
                    break;
                }
                case ErrorValueType.FixedValue:
                    plus += this.IsPercentStacked ? errorAmount / totals[i] : errorAmount;
                    minus -= this.IsPercentStacked ? errorAmount / totals[i] : errorAmount;
                    break;
                case ErrorValueType.Percentage:
                    // Example: base value 50 and Amount 10 give 5, so a point of 20 gets the
                    // bounds 25 and 15. The percentage applies to the base value, not to the
                    // point.
                    errorAmount = Percentage(baseValues.atft(i), (float)this.Amount);
                    plus += this.IsPercentStacked ? errorAmount / totals[i] : errorAmount;
                    minus -= this.IsPercentStacked ? errorAmount / totals[i] : errorAmount;
                    break;
                case ErrorValueType.StandardDeviation:
                    // These bounds are centred on the series mean, not on the point. With mean 4
                    // and deviation 2, every point gets 6 and 2.
                    plus = this.ValueSeries.__n6b86b273ff34fce19d6b804e() + errorAmount;
                    minus = this.ValueSeries.__n6b86b273ff34fce19d6b804e() - errorAmount;
                    break;
                case ErrorValueType.StandardError:
                // Value types not listed above also land here. Their amount from
                // ComputeErrorAmount is 0, so both bounds equal the point.
                default:
                    plus += errorAmount;
                    minus -= errorAmount;
                    break;
            }
            this.plusSeries.atfs().ahod(new ChartDataLabel(point.wti(), plus, null));
            this.minusSeries.atfs().ahod(new ChartDataLabel(point.wti(), minus, null));
        }
    }

    /// <summary>
    /// Returns the amount shared by every point. Types not handled here give 0.
    /// </summary>
    private float ComputeErrorAmount(ChartAxisBinding values)
    {
        float result = 0f;
        switch (this.ValueType)
        {
            case ErrorValueType.FixedValue:
                result = (float)this.Amount;
                break;
            case ErrorValueType.StandardDeviation:
                result = StandardDeviation(values, this.ValueSeries, (float)this.Amount);
                break;
            case ErrorValueType.StandardError:
                result = StandardError(values, this.ValueSeries, (float)this.Amount);
                break;
        }
        return result;
    }

    /// <summary>
    /// Null points add nothing to the sum but still count in the divisor. For example, 2, null and
    /// 4 give 6 / 3 = 2. With no points the result is 0 / 0, which is NaN.
    /// </summary>
    private static AxisSegment ComputeMean(ChartAxisBinding values)
    {
        float sum = 0f;
        for (int i = 0; i < values.atfs().ahoh(); i++)
        {
            AxisSegment point = values.atft(i);
            if (point != null)
            {
                sum += point.__n6b86b273ff34fce19d6b804e();
            }
        }
        return new ChartDataLabel(0, sum / values.atfs().ahoh(), values.atfs().ahoc());
    }

    /// <summary>
    /// Population deviation, dividing by the count and not by count minus one, with null points
    /// still counted. Example: values 2 and 4 with mean 3 give sqrt(2 / 2) = 1, which is then
    /// scaled by factor unless AngleMath.ajrg(factor) holds.
    /// </summary>
    private static float StandardDeviation(ChartAxisBinding values, AxisSegment mean, float factor)
    {
        int count = values.atfs().ahoh();
        float sum = 0f;
        for (int i = 0; i < count; i++)
        {
            AxisSegment point = values.atft(i);
            if (point != null)
            {
                sum += (float)Math.Pow(point.__n6b86b273ff34fce19d6b804e() - mean.__n6b86b273ff34fce19d6b804e(), 2.0);
            }
        }
        float deviation = (float)Math.Sqrt(sum / count);
        float multiplier = AngleMath.ajrg(factor) ? 1f : factor;
        return deviation * multiplier;
    }

    /// <summary>
    /// The deviation is already scaled by factor before it is divided. Example: 4 values with a
    /// scaled deviation of 2 give 2 / sqrt(4) = 1.
    /// </summary>
    private static float StandardError(ChartAxisBinding values, AxisSegment mean, float factor)
    {
        int count = values.atfs().ahoh();
        float deviation = StandardDeviation(values, mean, factor);
        return (float)(deviation / Math.Sqrt(count));
    }

    /// <summary>
    /// Example: a value of 50 at 10 percent gives 5. A null value gives 0.
    /// </summary>
    private static float Percentage(AxisSegment value, float percent)
    {
        if (value != null)
        {
            return value.__n6b86b273ff34fce19d6b804e() * percent / 100f;
        }
        return 0f;
    }

    /// <summary>
    /// Creates an empty numeric binding and copies the source's ahoh() and ahoc() into its atfs()
    /// before ComputeSeries appends points.
    /// </summary>
    private static ChartAxisBinding CreateEmptySeries(ChartAxisBinding source)
    {
        ChartAxisBinding result = new ChartAxisBinding();
        result.atft(new ChartValue(DmlChartValueType.Numeric, false));
        result.atfs().ahod(source.atfs().ahoh());
        result.atfs().ahod(source.atfs().ahoc());
        return result;
    }
}
