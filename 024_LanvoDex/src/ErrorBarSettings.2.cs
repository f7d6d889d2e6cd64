/*
 * Holds the error-bar options for one chart series and lazily computes the plus and minus bound
 * series from them. Series must be given a ChartAttributeReader before PlusSeries, MinusSeries or
 * Values is read, because BuildSeries takes the source points, totals and grouping from it. The
 * first read of either bound series builds both and caches them. Values caches the source mean the
 * same way, so changing options afterwards does not refresh any of these results.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ErrorBarSettings
{
	[System.Runtime.CompilerServices.SpecialName]
	internal ErrorBarType BarType()
	{
		return barType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void BarType(ErrorBarType value)
	{
		barType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ErrorBarDirection Direction()
	{
		return direction;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Direction(ErrorBarDirection value)
	{
		direction = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ErrorValueType ValueType()
	{
		return valueType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ValueType(ErrorValueType value)
	{
		valueType = value;
	}

	/// <summary>
	/// Custom minus offsets. They are read by point index in BuildSeries only when ValueType is
	/// CustomErrorBars.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal DataSeries MinusData()
	{
		if (minusData == null)
		{
			minusData = new DataSeries();
		}
		return minusData;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DataSeries PlusData()
	{
		if (plusData == null)
		{
			plusData = new DataSeries();
		}
		return plusData;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEnabled()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsEnabled(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AxisLine Format()
	{
		if (format == null)
		{
			format = new AxisLine();
		}
		return format;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Amount()
	{
		return amount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Amount(double value)
	{
		amount = value;
	}

	/// <summary>
	/// A null field triggers BuildSeries, which fills plusSeries and minusSeries together.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal DataSeries PlusSeries()
	{
		if (plusSeries == null)
		{
			BuildSeries();
		}
		return plusSeries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DataSeries MinusSeries()
	{
		if (minusSeries == null)
		{
			BuildSeries();
		}
		return minusSeries;
	}

	/// <summary>
	/// Mean of the source series for the current direction. It is computed once, so a later
	/// Direction change keeps the old mean.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal DataPoint Values()
	{
		if (values == null)
		{
			values = ComputeAverage((Direction() == ErrorBarDirection.X) ? series.aptp() : series.aptq());
		}
		return values;
	}

	/// <summary>
	/// Both counts as including plus; otherwise only Plus does.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IncludesPlus()
	{
		if (BarType() != ErrorBarType.Both)
		{
			return BarType() == ErrorBarType.Plus;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IncludesMinus()
	{
		if (BarType() != ErrorBarType.Both)
		{
			return BarType() == ErrorBarType.Minus;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool UsesStandardDeviation()
	{
		return ValueType() == ErrorValueType.StandardDeviation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsPercentStacked()
	{
		// When grouping is percent-stacked, every offset is divided by that point's entry in the
		// totals array.
		return (Grouping)series.apub().ing().amox(DmlChartAttrs.Grouping) == Grouping.PercentStacked;
	}

	internal void Series(ChartAttributeReader value)
	{
		series = value;
	}

	private void BuildSeries()
	{
		DataSeries source = (Direction() == ErrorBarDirection.X) ? series.aptp() : series.aptq();
		// Percentage offsets for the Y direction are taken from aptr, not from the source series
		// itself.
		DataSeries percentBase = (Direction() == ErrorBarDirection.X) ? series.aptp() : series.aptr();
		// totals is indexed by point position and is read only when the grouping is
		// percent-stacked.
		float[] totals = ChartMath.aifm(series.apub());
		plusSeries = CreateSeries(source);
		minusSeries = CreateSeries(source);
		// Computed once for the whole series. For Percentage this is 0, and the value is replaced
		// for each point below.
		float delta = ComputeAmount(source);
		for (int i = 0; i < source.asmg().Position(); i++)
		{
			DataPoint point = source.asmg(i);
			// A null point adds nothing to either bound series.
			if (point == null)
			{
				continue;
			}
			// Both bounds start at the point's own value and are then shifted by the offsets.
			float plus = point.wai();
			float minus = point.wai();
			switch (ValueType())
			{
			case ErrorValueType.CustomErrorBars:
			{
				DataPoint plusPoint = PlusData().asmg(i);
				DataPoint minusPoint = MinusData().asmg(i);
				float plusValue = (plusPoint == null) ? 0f : plusPoint.wai();
				float minusValue = (minusPoint == null) ? 0f : minusPoint.wai();
				// Example: value 10 with plus 2 and minus 1 gives bounds 12 and 9. In a
				// percent-stacked chart with total 4, the bounds become 10.5 and 9.75.
				plus += IsPercentStacked() ? plusValue / totals[i] : plusValue;
				minus -= IsPercentStacked() ? minusValue / totals[i] : minusValue;
				break;
			}
			case ErrorValueType.FixedValue:
				plus += IsPercentStacked() ? delta / totals[i] : delta;
				minus -= IsPercentStacked() ? delta / totals[i] : delta;
				break;
			case ErrorValueType.Percentage:
				// Example: a base value of 50 with Amount 10 gives a delta of 5.
				delta = PercentOf(percentBase.asmg(i), (float)Amount());
				plus += IsPercentStacked() ? delta / totals[i] : delta;
				minus -= IsPercentStacked() ? delta / totals[i] : delta;
				break;
			case ErrorValueType.StandardDeviation:
				// Both bounds are centred on the series mean rather than the point. For example,
				// mean 4 and delta 2 give 6 and 2 for every point.
				plus = Values().wai() + delta;
				minus = Values().wai() - delta;
				break;
			// StandardError and any other type land here and use a symmetric point ± delta.
			default:
				plus += delta;
				minus -= delta;
				break;
			}
			// Each bound point keeps the source point's waf value and carries the shifted value.
			plusSeries.asmg().AddItem(new NumericChartValue(point.waf(), plus, null));
			minusSeries.asmg().AddItem(new NumericChartValue(point.waf(), minus, null));
		}
	}

	private float ComputeAmount(DataSeries source)
	{
		float result = 0f;
		switch (ValueType())
		{
		case ErrorValueType.FixedValue:
			result = (float)Amount();
			break;
		case ErrorValueType.Percentage:
			// Percentage leaves the result at 0 because BuildSeries computes its delta per point.
			break;
		case ErrorValueType.StandardDeviation:
			result = StandardDeviation(source, Values(), (float)Amount());
			break;
		case ErrorValueType.StandardError:
			result = StandardError(source, Values(), (float)Amount());
			break;
		}
		return result;
	}

	/// <summary>
	/// Null points add nothing to the sum but still count in the Position divisor. For example, 2
	/// and 4 with one null slot among 3 average to 2. An empty series gives 0/0, which is NaN.
	/// </summary>
	private static DataPoint ComputeAverage(DataSeries source)
	{
		DataPoint point = null;
		float sum = 0f;
		int index = 0;
		while (index < source.asmg().Position())
		{
			point = source.asmg(index);
			if (point == null)
			{
				index++;
				continue;
			}
			sum += point.wai();
			index++;
		}
		return new NumericChartValue(0, sum / source.asmg().Position(), source.asmg().Destination());
	}

	/// <summary>
	/// Population deviation whose divisor also counts null slots. For example, 2 and 4 around mean
	/// 3 give sqrt((1+1)/2) = 1, which is then scaled by factor.
	/// </summary>
	private static float StandardDeviation(DataSeries source, DataPoint mean, float factor)
	{
		int count = source.asmg().Position();
		float sumOfSquares = 0f;
		int index = 0;
		while (index < count)
		{
			DataPoint point = source.asmg(index);
			if (point == null)
			{
				index++;
				continue;
			}
			sumOfSquares += (float)Math.Pow((double)(point.wai() - mean.wai()), 2.0);
			index++;
		}
		float deviation = (float)Math.Sqrt((double)(sumOfSquares / (float)count));
		// When this check on factor holds, the multiplier falls back to 1.
		if (ByteConverter.aixv(factor))
		{
			factor = 1f;
		}
		return deviation * factor;
	}

	private static float StandardError(DataSeries source, DataPoint mean, float factor)
	{
		int count = source.asmg().Position();
		float deviation = StandardDeviation(source, mean, factor);
		// Example: a deviation of 2 over 4 points gives 2 / sqrt(4) = 1.
		return (float)((double)deviation / Math.Sqrt((double)count));
	}

	private static float PercentOf(DataPoint point, float percent)
	{
		if (point != null)
		{
			return point.wai() * percent / 100f;
		}
		return 0f;
	}

	/// <summary>
	/// Builds an empty numeric series that copies the source's Position and Destination settings.
	/// BuildSeries fills it through AddItem.
	/// </summary>
	private static DataSeries CreateSeries(DataSeries source)
	{
		DataSeries result = new DataSeries();
		result.asmg(new ChartValueSeries(DmlChartValueType.Numeric, false));
		result.asmg().Position(source.asmg().Position());
		result.asmg().Destination(source.asmg().Destination());
		return result;
	}

	private DataPoint values;

	private DataSeries minusData;

	private DataSeries minusSeries;

	private DataSeries plusData;

	private DataSeries plusSeries;

	private ChartAttributeReader series;

	private AxisLine format;

	private ErrorBarType barType;

	/// <summary>
	/// Direction defaults to Y, so Y sources apply unless it is set otherwise.
	/// </summary>
	private ErrorBarDirection direction = ErrorBarDirection.Y;

	private ErrorValueType valueType;

	private bool isEnabled;

	private double amount;
}
