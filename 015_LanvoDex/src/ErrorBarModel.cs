/*
 * Computes the upper and lower end points of chart error bars for one series point set. Settings
 * such as bar type, direction, value type and amount are stored through paired getter/setter
 * methods, and Series2 must be given before any bound or mean is requested. PlusSeries and
 * MinusSeries2 build both bound series together on first use through BuildBounds, which takes each
 * source value, works out an error amount for the chosen value type and writes value plus and
 * value minus into two new numeric series. The mean and both bound series are cached, and no
 * setter clears them.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ErrorBarModel
{
	private DataPoint2 mean = null;
	private ErrorBarDirection direction = ErrorBarDirection.Y;
	private SeriesData customMinus = null;
	private SeriesData minusSeries = null;
	private SeriesData customPlus = null;
	private SeriesData plusSeries = null;
	private DataPoint series = null;
	private ElementConfig format = null;
	private ErrorBarType type;
	private ErrorValueType valueType;
	private bool noEndCap = false;
	private double amount;

	internal ErrorBarType Type2()
	{
		return type;
	}

	internal void Type2(ErrorBarType value)
	{
		type = value;
	}

	internal ErrorBarDirection Direction2()
	{
		return direction;
	}

	internal void Direction2(ErrorBarDirection value)
	{
		direction = value;
	}

	internal ErrorValueType ValueType2()
	{
		return valueType;
	}

	internal void ValueType2(ErrorValueType value)
	{
		valueType = value;
	}

	/// <summary>
	/// Created on first access, so BuildBounds can read entries from it even when no custom values
	/// were supplied.
	/// </summary>
	internal SeriesData CustomMinusSource2()
	{
		if (customMinus == null)
			customMinus = new SeriesData();

		return customMinus;
	}

	internal SeriesData CustomPlusSource2()
	{
		if (customPlus == null)
			customPlus = new SeriesData();

		return customPlus;
	}

	internal bool NoEndCap2()
	{
		return noEndCap;
	}

	internal void NoEndCap2(bool value)
	{
		noEndCap = value;
	}

	internal ElementConfig Format2()
	{
		if (format == null)
			format = new ElementConfig();

		return format;
	}

	internal double Value2()
	{
		return amount;
	}

	internal void Value2(double value)
	{
		amount = value;
	}

	/// <summary>
	/// Either accessor builds both bound series at once. Later changes to type, value or direction
	/// leave the cached result unchanged.
	/// </summary>
	internal SeriesData PlusSeries()
	{
		if (plusSeries == null)
		{
			this.BuildBounds();
		}

		return plusSeries;
	}

	internal SeriesData MinusSeries2()
	{
		if (minusSeries == null)
		{
			this.BuildBounds();
		}

		return minusSeries;
	}

	/// <summary>
	/// Averages the same source BuildBounds uses (labels for X, bubble sizes otherwise). The result
	/// is cached after the first call.
	/// </summary>
	internal DataPoint2 Point2()
	{
		if (mean == null)
		{
			mean = ComputeMean(this.Direction2() == ErrorBarDirection.X ? series.GetLabels() : series.GetBubbleSizes());
		}

		return mean;
	}

	/// <summary>
	/// Both counts as a plus bar as well as a minus bar.
	/// </summary>
	internal bool HasPlus()
	{
		if (this.Type2() == ErrorBarType.Both)
		{
			return true;
		}

		return this.Type2() == ErrorBarType.Plus;
	}

	internal bool HasMinus()
	{
		if (this.Type2() == ErrorBarType.Both)
		{
			return true;
		}

		return this.Type2() == ErrorBarType.Minus;
	}

	internal bool IsStandardDeviation()
	{
		return this.ValueType2() == ErrorValueType.StandardDeviation;
	}

	/// <summary>
	/// Reads the grouping attribute of the owning series. When it is percent stacked, BuildBounds
	/// divides each offset by that point's normalized value.
	/// </summary>
	private bool IsPercentStacked()
	{
		return (Grouping)series.GetSeries().GetAttributes().GetValue(DmlChartAttrs.Grouping) == Grouping.PercentStacked;
	}

	internal void Series2(DataPoint value)
	{
		series = value;
	}

	private void BuildBounds()
	{
		SeriesData refs;
		SeriesData vals;
		float[] xValues;
		float errBar;
		int i;
		DataPoint2 valPt;
		float eUpper, eLower;
		float plusErr, minusErr;
		ErrorValueType errValType;

		if (this.Direction2() == ErrorBarDirection.X)
		{
			refs = series.GetLabels();
		}
		else
		{
			refs = series.GetBubbleSizes();
		}

		// The Percentage case takes its base value from this series (categories for Y), not from
		// refs.
		vals = this.Direction2() == ErrorBarDirection.X ? series.GetLabels() : series.GetCategories();
		xValues = TextLayoutHelper.GetNormalizedValues(series.GetSeries());
		plusSeries = CreateBoundSeries(refs);
		minusSeries = CreateBoundSeries(refs);
		// Computed once for all points. The Percentage case overwrites it per point, and the
		// custom case ignores it.
		errBar = this.GetErrorAmount(refs);

		for (i=0; i<refs.ActiveSeries.Index; i++)
		{
			// Empty slots produce no bound entries, so the bound series can hold fewer entries
			// than their Index count.
			if ((valPt=refs.GetEntry(i)) == null)
				continue;

			eUpper = valPt.Value;
			eLower = valPt.Value;
			errValType = this.ValueType2();

			switch(errValType)
			{
				case ErrorValueType.CustomErrorBars:
					// A missing custom entry counts as a zero offset on that side.
					plusErr = CustomPlusSource2().GetEntry(i)!=null ? CustomPlusSource2().GetEntry(i).Value : 0.0f;
					minusErr = CustomMinusSource2().GetEntry(i)!=null ? CustomMinusSource2().GetEntry(i).Value : 0.0f;
					
					eUpper += this.IsPercentStacked() ? plusErr/xValues[i] : plusErr;
					eLower -= this.IsPercentStacked() ? minusErr/xValues[i] : minusErr;
					break;
				case ErrorValueType.FixedValue:
					eUpper += this.IsPercentStacked() ? errBar/xValues[i] : errBar;
					eLower -= this.IsPercentStacked() ? errBar/xValues[i] : errBar;
					break;
				case ErrorValueType.Percentage:
					// For example, a base value of 40 with Value2 set to 10 gives an offset of 4.
					errBar = GetPercentage(vals.GetEntry(i), (float)this.Value2());
					eUpper += this.IsPercentStacked() ? errBar/xValues[i] : errBar;
					eLower -= this.IsPercentStacked() ? errBar/xValues[i] : errBar;
					break;
				case ErrorValueType.StandardDeviation:
					// Centred on the series mean rather than on the point's own value, so every
					// point gets the same two bounds.
					eUpper = this.Point2().Value + errBar;
					eLower = this.Point2().Value - errBar;
					break;
				case ErrorValueType.StandardError:
				default:
					eUpper += errBar;
					eLower -= errBar;
					break;
			}
			
			// The point's Rank is kept so each bound lines up with its source point.
			plusSeries.ActiveSeries.Add(new FormattedNumericValue(valPt.Rank, eUpper, null));
			minusSeries.ActiveSeries.Add(new FormattedNumericValue(valPt.Rank, eLower, null));
		}
	}

	private float GetErrorAmount(SeriesData reStrings)
	{
		float err;
		ErrorValueType errType;

		err = 0.0f;
		errType = this.ValueType2();

		// Percentage and custom offsets are per point, so they return 0 here and BuildBounds
		// computes them in its loop.
		switch(errType)
		{
			case ErrorValueType.StandardError:
				err = ComputeStandardError(reStrings, this.Point2(), (float)this.Value2());
				break;
			case ErrorValueType.StandardDeviation:
				err = ComputeStandardDeviation(reStrings, Point2(), (float)Value2());
				break;
			case ErrorValueType.Percentage:
			case ErrorValueType.CustomErrorBars:
				break;
			case ErrorValueType.FixedValue:
				err = (float)Value2();
				break;
			default:
				break;
		}
		
		return err;
	}

	/// <summary>
	/// Null slots add nothing but still count in the divisor. For example, values 2 and 4 in three
	/// slots give 6 / 3 = 2.
	/// </summary>
	private static DataPoint2 ComputeMean(SeriesData vals)
	{
		int i;
		float sum;
		DataPoint2 valPt;

		sum = 0.0f;

		for (i=0; i<vals.ActiveSeries.Index; i++)
		{
			if ((valPt=vals.GetEntry(i)) == null)
				continue;

			sum += valPt.Value;
		}

		return new FormattedNumericValue(0, sum/vals.ActiveSeries.Index, vals.ActiveSeries.Label);
	}

	/// <summary>
	/// Population deviation over the full Index count, scaled by fixedErr. A near-zero fixedErr
	/// scales by 1. For example, values 2 and 4 with mean 3 give 1, and fixedErr 2 makes it 2.
	/// </summary>
	private static float ComputeStandardDeviation(SeriesData reStrings, DataPoint2 meanVal, float fixedErr)
	{
		float dev;
		int i;
		DataPoint2 valPt;

		int count = reStrings.ActiveSeries.Index;
		dev = 0.0f;

		for (i=0; i<count; i++)
		{
			if ((valPt=reStrings.GetEntry(i)) == null)
				continue;

			dev += (float)System.Math.Pow(valPt.Value-meanVal.Value,2);
		}

		dev = (float)System.Math.Sqrt(dev/count);

		return dev * (MathUtil.IsNearZero((double)fixedErr) ? 1.0f : fixedErr);
	}

	/// <summary>
	/// Divides the already scaled deviation by the square root of the slot count. For example, 2
	/// over 4 slots gives 1.
	/// </summary>
	private static float ComputeStandardError(SeriesData reStrings, DataPoint2 meanVal, float fixedErr)
	{
		int count = reStrings.ActiveSeries.Index;
		float dev = ComputeStandardDeviation(reStrings, meanVal, fixedErr);

		return (float)(dev/System.Math.Sqrt(count));
	}

	private static float GetPercentage(DataPoint2 valPt, float fixedErr)
	{
		return valPt==null ? 0.0f : valPt.Value*fixedErr/100;
	}

	/// <summary>
	/// Creates an empty numeric series that copies the source's Index count and label. BuildBounds
	/// appends the entries.
	/// </summary>
	private static SeriesData CreateBoundSeries(SeriesData vals)
	{
		SeriesData res = new SeriesData();

		res.ActiveSeries = new ChartValueSeries(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric, false);
		res.ActiveSeries.Index = vals.ActiveSeries.Index;
		res.ActiveSeries.SetLabel(vals.ActiveSeries.Label);

		return res;
	}
}
