/*
 * Computes upper and lower error-bar series for a chart series given through SetChartData, using
 * the bar type, direction, value kind and offset set through the Set methods. The first read of
 * PlusSeries or MinusSeries runs InitializeValues, which builds both bindings together from the
 * values that Direction selects. ErrorAmounts caches the mean of those values for the
 * standard-deviation and standard-error cases. Results are cached, so the settings and the series
 * must be in place before the first read, and later changes do not recompute them.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ErrorBarCalculator
{
    private DataPoint2 meanPoint = null;

    private ChartSeriesBinding sourceValues = null;

    private ChartSeriesBinding minusSeries = null;

    private ChartSeriesBinding referenceSeries = null;

    private ChartSeriesBinding plusSeries = null;

    private ChartSeries series = null;

    private AxisGroup formatting = null;

    private ErrorBarType barType;

    private ErrorValueType valueKind;

    private bool showErrorBars;

    private double offset;

    /// <summary>
    /// Defaults to Y, so unless SetDirection is called the series' ᜍ binding supplies the values.
    /// </summary>
    private ErrorBarDirection direction = ErrorBarDirection.Y;

    /// <summary>
    /// Type of visual representation to be used for the error bars.
    /// </summary>
    internal ErrorBarType BarType
    {
        get
        {
            return this.barType;
        }
    }

    internal void SetBarType(ErrorBarType value)
    {
        this.barType = value;
    }

    /// <summary>
    /// Direction of the error bars in this series.
    /// </summary>
    internal ErrorBarDirection Direction
    {
        get
        {
            return this.direction;
        }
    }

    internal void SetDirection(ErrorBarDirection value)
    {
        this.direction = value;
    }

    /// <summary>
    /// Value the error bars are based on.
    /// </summary>
    internal ErrorValueType ValueKind
    {
        get
        {
            return this.valueKind;
        }
    }

    internal void SetValueKind(ErrorValueType value)
    {
        this.valueKind = value;
    }

    /// <summary>
    /// Custom values for the minus side of the error bars.
    /// </summary>
    internal ChartSeriesBinding SourceValues
    {
        get
        {
            // Created empty on first read. For custom error bars, InitializeValues reads the minus
            // amounts from here by point index.
            if (this.sourceValues == null)
                this.sourceValues = new ChartSeriesBinding();
            return this.sourceValues;
        }
    }

    /// <summary>
    /// Custom values for the plus side of the error bars.
    /// </summary>
    internal ChartSeriesBinding ReferenceSeries
    {
        get
        {
            // Created empty on first read. Custom error bars take their plus amounts from here by
            // point index.
            if (this.referenceSeries == null)
                this.referenceSeries = new ChartSeriesBinding();
            return this.referenceSeries;
        }
    }

    internal bool ShowErrorBars
    {
        get
        {
            return this.showErrorBars;
        }
    }

    internal void SetShowErrorBars(bool value)
    {
        this.showErrorBars = value;
    }

    internal AxisGroup Formatting
    {
        get
        {
            if (this.formatting == null)
                this.formatting = new AxisGroup();
            return this.formatting;
        }
    }

    /// <summary>
    /// Value of the errors
    /// </summary>
    internal double Offset
    {
        get
        {
            return this.offset;
        }
    }

    internal void SetOffset(double value)
    {
        this.offset = value;
    }

    /// <summary>
    /// Upper bounds of the error bars.
    /// </summary>
    internal ChartSeriesBinding PlusSeries
    {
        get
        {
            // One InitializeValues call fills both bindings, so reading MinusSeries first also
            // fills this one.
            if (this.plusSeries == null)
                this.InitializeValues();
            return this.plusSeries;
        }
    }

    /// <summary>
    /// Lower bounds of the error bars.
    /// </summary>
    internal ChartSeriesBinding MinusSeries
    {
        get
        {
            if (this.minusSeries == null)
                this.InitializeValues();
            return this.minusSeries;
        }
    }

    /// <summary>
    /// Mean of the values the error bars are based on.
    /// </summary>
    internal DataPoint2 ErrorAmounts
    {
        get
        {
            if (this.meanPoint == null)
            {
                // Computed once for the binding that matches the current Direction, and a later
                // SetDirection does not refresh it. SetChartData must have been called first,
                // because series is dereferenced here.
                this.meanPoint = GetMean(this.Direction == ErrorBarDirection.X ? this.series.ᜏ() : this.series.ᜍ());
            }
            return this.meanPoint;
        }
    }

    internal bool HasPlus
    {
        get
        {
            // Both counts for each side, so with Both, HasPlus and HasMinus are both true.
            return this.BarType == ErrorBarType.Both || this.BarType == ErrorBarType.Plus;
        }
    }

    internal bool HasMinus
    {
        get
        {
            return this.BarType == ErrorBarType.Both || this.BarType == ErrorBarType.Minus;
        }
    }

    internal bool IsStandardDeviation
    {
        get
        {
            return this.ValueKind == ErrorValueType.StandardDeviation;
        }
    }

    private bool IsPercentStacked
    {
        get
        {
            // Re-evaluated on every use, including once per point inside the InitializeValues
            // loop.
            return (Grouping)this.series.utz().ᜐ().ᜀ(DmlChartAttrs.Grouping) == Grouping.PercentStacked;
        }
    }

    /// <summary>
    /// Assigns DataSeries to error bars.
    /// </summary>
    /// <param name="chartSeries">
    /// Data series to be used for calculating errors.
    /// </param>
    internal void SetChartData(ChartSeries chartSeries)
    {
        this.series = chartSeries;
    }

    private void InitializeValues()
    {
        float maxX;
        float minX;
        float[] YType;
        float error;
        float plusError;
        float minusError;
        DataPoint2 dataX;
        DataPoint2 posValues;
        DataPoint2 negValues;

        // The points and bounds come from ᜏ for X and ᜍ for Y, but Percentage amounts are scaled
        // from mulsValues, which is ᜐ for Y.
        ChartSeriesBinding pulsValues = this.Direction == ErrorBarDirection.X ? this.series.ᜏ() : this.series.ᜍ();
        ChartSeriesBinding mulsValues = this.Direction == ErrorBarDirection.X ? this.series.ᜏ() : this.series.ᜐ();
        // Indexed by point number and used as the divisor when the chart is percent stacked.
        YType = ChartGeometry.ᜂ(this.series.utz());

        // Both outputs copy the point count and page name of the value binding but start with no
        // points.
        this.plusSeries = CreateSeries(pulsValues);
        this.minusSeries = CreateSeries(pulsValues);
        // Computed once before the loop. Standard deviation, standard error and fixed value give
        // one amount for every point; the other kinds give 0 here.
        error = ComputeError(pulsValues);
        // Index serves as the point count. Null points are skipped and add no entry to either
        // output.
        for (int count = 0; count < pulsValues.ᜀ().Index; count++)
        {
            dataX = pulsValues.ᜀ(count);
            if (dataX == null)
                continue;

            maxX = dataX.ᜀ();
            minX = dataX.ᜀ();
            switch (this.ValueKind)
            {
                case ErrorValueType.CustomErrorBars:
                    posValues = this.ReferenceSeries.ᜀ(count);
                    negValues = this.SourceValues.ᜀ(count);
                    plusError = posValues != null ? posValues.ᜀ() : 0f;
                    minusError = negValues != null ? negValues.ᜀ() : 0f;
                    // On a percent-stacked chart the amount is divided by YType[count]. A missing
                    // custom point adds 0 on that side.
                    maxX += this.IsPercentStacked ? plusError / YType[count] : plusError;
                    minX -= this.IsPercentStacked ? minusError / YType[count] : minusError;
                    break;

                case ErrorValueType.FixedValue:
                    maxX += this.IsPercentStacked ? error / YType[count] : error;
                    minX -= this.IsPercentStacked ? error / YType[count] : error;
                    break;

                case ErrorValueType.Percentage:
                    // Recomputed for each point from mulsValues. A value of 40 with Offset 5 gives
                    // 2, so a non-stacked point at 10 gets bounds 12 and 8.
                    error = GetPercentage(mulsValues.ᜀ(count), (float)this.Offset);
                    maxX += this.IsPercentStacked ? error / YType[count] : error;
                    minX -= this.IsPercentStacked ? error / YType[count] : error;
                    break;

                case ErrorValueType.StandardDeviation:
                    // The bounds are centred on the series mean, not on the point. With mean 5 and
                    // error 2, every point gets 7 and 3.
                    maxX = this.ErrorAmounts.ᜀ() + error;
                    minX = this.ErrorAmounts.ᜀ() - error;
                    break;

                case ErrorValueType.StandardError:
                default:
                    // Standard error and any unlisted kind add and subtract error with no
                    // percent-stacked division.
                    maxX += error;
                    minX -= error;
                    break;
            }

            // Each bound keeps the point's ᜊ value as its first argument, so the plus and minus
            // entries line up with the source point.
            this.plusSeries.ᜀ().AddItem(new ChartLabel(dataX.ᜊ(), maxX, null));
            this.minusSeries.ᜀ().AddItem(new ChartLabel(dataX.ᜊ(), minX, null));
        }
    }

    private float ComputeError(ChartSeriesBinding values)
    {
        // Custom and Percentage fall through to 0, because InitializeValues sets their amounts per
        // point.
        switch (this.ValueKind)
        {
            case ErrorValueType.StandardDeviation:
                return GetStandardDeviation(values, this.ErrorAmounts, (float)this.Offset);

            case ErrorValueType.StandardError:
                return GetStandardError(values, this.ErrorAmounts, (float)this.Offset);

            case ErrorValueType.FixedValue:
                return (float)this.Offset;

            default:
                break;
        }

        return 0f;
    }

    private static DataPoint2 GetMean(ChartSeriesBinding xet)
    {
        int i = 0;
        float offSet = 0f;
        DataPoint2 valPoint;

        // Null points add nothing but still count in the divisor. For example, values 2, null and
        // 4 with Index 3 give 6 / 3 = 2. With Index 0 the float division yields NaN.
        while (i < xet.ᜀ().Index)
        {
            valPoint = xet.ᜀ(i);
            if (valPoint != null)
                offSet += valPoint.ᜀ();
            i++;
        }

        return new ChartLabel(0, offSet / xet.ᜀ().Index, xet.ᜀ().PageName);
    }

    private static float GetStandardDeviation(ChartSeriesBinding xet, DataPoint2 point, float rahl)
    {
        int i = xet.ᜀ().Index;
        int count = 0;
        float error = 0f;
        DataPoint2 valPoint;

        // Sums the squared distances from the mean over non-null points, then divides by the full
        // count i.
        while (count < i)
        {
            valPoint = xet.ᜀ(count);
            if (valPoint != null)
                error += (float)Math.Pow(valPoint.ᜀ() - point.ᜀ(), 2);
            count++;
        }

        // The result is scaled by rahl, unless MathUtil.ᜀ(rahl) is true, in which case the factor
        // is 1. For example, values 1 and 3 with mean 2 give sqrt(2 / 2) = 1, and rahl 2 makes
        // that 2.
        return ((float)Math.Sqrt(error / i) * (MathUtil.ᜀ(rahl) ? 1f : rahl));
    }

    private static float GetStandardError(ChartSeriesBinding xet, DataPoint2 point, float rahl)
    {
        int count = xet.ᜀ().Index;
        // The deviation already carries the rahl factor, so a deviation of 2 over sqrt(4) points
        // gives 1.
        float deviation = GetStandardDeviation(xet, point, rahl);
        return (float)(deviation / Math.Sqrt(count));
    }

    private static float GetPercentage(DataPoint2 point, float percentage)
    {
        // A null point gives 0, so that point's bars collapse onto its own value.
        if (point != null)
        {
            return point.ᜀ() * percentage / 100f;
        }
        return 0f;
    }

    private static ChartSeriesBinding CreateSeries(ChartSeriesBinding billboard)
    {
        ChartSeriesBinding result = new ChartSeriesBinding();
        // Only the value type, count and page name are set here; InitializeValues adds the points.
        result.ᜀ(new sprῖ(DmlChartValueType.Numeric, false));
        result.ᜀ().SetIndex(billboard.ᜀ().Index);
        result.ᜀ().SetPageName(billboard.ᜀ().PageName);
        return result;
    }
}
