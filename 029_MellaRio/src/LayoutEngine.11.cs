/*
 * Works out the span, major unit and side code of one chart axis from its data extremes, and tests
 * whether a sheet preview is interactive or in a punctuation view mode. ComputeAxisRange writes
 * its results through ref parameters (display bounds, data bounds, major unit, side code) and also
 * stores the chosen minimum or maximum back onto the AxisRange. When the axis has a fixed major
 * unit it returns early. Otherwise it derives the unit from SplitMantissaExponent and may pass the
 * result on to ApplyTrailingBounds.
 */
using System;

internal partial struct LayoutEngine
{
	private static void ComputeAxisRange(ref double dMaxValue, ref double dMinValue, ref double minValue, ref double maxValue, ref double majorValue, ref int axisSideType, AxisRange baseAxis, bool baseBothAxisCross,
		double axisCrossing, double oppositeAxisCrossing, bool isXAxis, bool isRadarAxis)
	{
		// Both extremes are rounded to their own significant digits so that values differing only
		// by float noise count as equal and skip the range-fitting branches below.
		double roundedMax = DrawingUtils.RoundToSignificantDigits(maxValue, DrawingUtils.CountSignificantDigits(maxValue));
		double roundedMin = DrawingUtils.RoundToSignificantDigits(minValue, DrawingUtils.CountSignificantDigits(minValue));

		// With a fixed major unit, only the lower or upper bound is adjusted. This branch returns
		// before ApplyTrailingBounds is reached.
		if (!baseAxis.IsAutoMajorUnit())
		{
			majorValue = baseAxis.MajorUnit();
			dMinValue = minValue;
			dMaxValue = maxValue;

			if (roundedMax != roundedMin && maxValue > 0 && minValue > 0)
			{
				double dRange = maxValue - minValue;
				double dUnit;
				double dStep;
				SplitMantissaExponent(dRange, out dUnit, out dStep);

				// The bounds are moved off zero only when the data sit at least five ranges away
				// from it, for example min 100 and max 110 (ratio 10). Otherwise the axis is
				// anchored at 0.
				if (minValue / dRange >= 5)
				{
					dMinValue = minValue - dStep / 2;
					dMaxValue = minValue + dStep;
					double dNice = Math.Abs(dUnit);
					int digits = DrawingUtils.CountSignificantDigits(dNice);
					double dLimit = 0;
					// This walks up from 0 in steps of the nice unit until it reaches dMinValue.
					// Rounding on each pass keeps repeated additions from drifting.
					while (dLimit < dMinValue)
					{
						dLimit = DrawingUtils.RoundToSignificantDigits(dLimit, digits);
						dLimit += dNice;
					}

					if (baseAxis.IsAutoMin() && baseAxis.IsAutoMax())
					{
						digits = DrawingUtils.CountSignificantDigits(majorValue);
						double dMin = 0;
						// The loop stops at the first multiple above dLimit, so the value minus
						// one unit is the largest multiple at or below it. With dLimit 95 and unit
						// 10, dMin ends at 100 and the minimum becomes 90.
						while (dMin <= dLimit)
						{
							dMin = DrawingUtils.RoundToSignificantDigits(dMin, digits);
							dMin += majorValue;
						}

						baseAxis.SetMinValue(dMin - majorValue);
						minValue = baseAxis.MinValue();
						dMinValue = baseAxis.MinValue();
					}
				}
				else
				{
					if (baseAxis.IsAutoMin() && baseAxis.IsAutoMax())
					{
						baseAxis.SetMinValue(0);
						minValue = baseAxis.MinValue();
					}

					dMinValue = 0;
				}
			}
			else if (roundedMax != roundedMin && maxValue < 0 && minValue < 0)
			{
				// This mirrors the positive branch for all-negative data. minValue and dRange are
				// both negative here, so their ratio is positive.
				double dRange = minValue - maxValue;
				double dUnit;
				double dStep;
				SplitMantissaExponent(dRange, out dUnit, out dStep);

				if (minValue / dRange >= 5)
				{
					dMaxValue = maxValue - dStep / 2;
					dMinValue = maxValue + dStep;
					double dNice = Math.Abs(dUnit);
					int digits = DrawingUtils.CountSignificantDigits(dNice);
					double dLimit = 0;
					while (dLimit > dMaxValue)
					{
						dLimit = DrawingUtils.RoundToSignificantDigits(dLimit, digits);
						dLimit -= dNice;
					}

					if (baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
					{
						digits = DrawingUtils.CountSignificantDigits(majorValue);
						double dMax = 0;
						while (dMax >= dLimit)
						{
							dMax = DrawingUtils.RoundToSignificantDigits(dMax, digits);
							dMax -= majorValue;
						}

						baseAxis.SetMaxValue(dMax + majorValue);
						maxValue = baseAxis.MaxValue();
						dMaxValue = baseAxis.MaxValue();
					}
				}
				else
				{
					if (baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
					{
						baseAxis.SetMaxValue(0);
						maxValue = baseAxis.MaxValue();
					}

					dMaxValue = 0;
				}
			}

			if (baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
			{
				axisSideType = 3;

				// The maxValue test runs second, so when both extremes are 0 the side code ends as
				// 1.
				if (minValue == 0)
				{
					baseAxis.SetMinValue(0);
					axisSideType = 2;
					dMinValue = 0;
				}

				if (maxValue == 0)
				{
					baseAxis.SetMaxValue(0);
					axisSideType = 1;
					dMaxValue = 0;
				}
			}
			else if (!baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
			{
				axisSideType = 1;
				dMaxValue = baseAxis.MaxValue();
				maxValue = baseAxis.MaxValue();
			}
			else if (baseAxis.IsAutoMax() && !baseAxis.IsAutoMin())
			{
				axisSideType = 2;
				dMinValue = baseAxis.MinValue();
				minValue = baseAxis.MinValue();
			}
			else
			{
				axisSideType = 2;
				dMinValue = baseAxis.MinValue();
				dMaxValue = baseAxis.MaxValue();
				minValue = baseAxis.MinValue();
				maxValue = baseAxis.MaxValue();
			}

			return;
		}

		double dUnitMin;
		double dBoundMin;
		double dUnitMax;
		double dBoundMax;
		// Each extreme is split separately. The display bounds take whichever of the data value or
		// its split bound lies further out.
		SplitMantissaExponent(minValue, out dUnitMin, out dBoundMin);
		SplitMantissaExponent(maxValue, out dUnitMax, out dBoundMax);

		dMinValue = minValue < dBoundMin ? minValue : dBoundMin;
		dMaxValue = maxValue > dBoundMax ? maxValue : dBoundMax;

		// The larger of the two absolute units becomes the default major unit, which the
		// sign-specific branches may override.
		if (Math.Abs(dUnitMax) > Math.Abs(dUnitMin))
		{
			majorValue = Math.Abs(dUnitMax);
		}
		else
		{
			majorValue = Math.Abs(dUnitMin);
		}

		if (roundedMax != roundedMin && maxValue > 0 && minValue > 0)
		{
			double dRange = DrawingUtils.SubtractWithPrecision(maxValue, minValue);
			double dUnit;
			double dStep;
			SplitMantissaExponent(dRange, out dUnit, out dStep);

			if (minValue / dRange >= 5)
			{
				dMinValue = DrawingUtils.SubtractWithPrecision(minValue, dStep / 2);
				dMaxValue = minValue + dStep;
				majorValue = Math.Abs(dUnit);

				// If the span would need eight or more units, NormalizeDownward is applied to
				// majorValue.
				if (DrawingUtils.SubtractWithPrecision(maxValue, minValue) / majorValue >= 8)
					NormalizeDownward(ref majorValue);

				int digits = DrawingUtils.CountSignificantDigits(majorValue);
				// This gives the floor of (min - range/2) as a multiple of the unit. With min 100,
				// max 110 and unit 2: (300-110)/4 = 47.5, floored to 47, times 2 = 94.
				double dMin = DrawingUtils.RoundToSignificantDigits(Math.Floor((3 * minValue - maxValue) / (2 * majorValue)) * majorValue, digits);

				if (baseAxis.IsAutoMin() && baseAxis.IsAutoMax())
				{
					if (baseAxis.GetArrangeMode() == ArrangeMode.Auto || baseAxis.GetArrangeMode() == ArrangeMode.Custom)
					{
						// In Auto or Custom arrange mode, the minimum climbs by whole units until
						// it is within one unit of the opposite axis crossing. The loop stops if
						// it lands exactly on 0.
						while (DrawingUtils.SubtractWithPrecision(oppositeAxisCrossing, dMin) > majorValue && dMin != 0)
						{
							dMin += majorValue;
						}
					}

					baseAxis.SetMinValue(dMin);
					dMinValue = dMin;
				}
			}
			else
			{
				if (baseAxis.IsAutoMin() && baseAxis.IsAutoMax())
					baseAxis.SetMinValue(0);

				dMinValue = 0;
			}
		}
		else if (roundedMax != roundedMin && maxValue < 0 && minValue < 0)
		{
			double dRange = minValue - maxValue;
			double dUnit;
			double dStep;
			SplitMantissaExponent(dRange, out dUnit, out dStep);

			if (minValue / dRange >= 5)
			{
				dMaxValue = maxValue - dStep / 2;
				dMinValue = maxValue + dStep;
				majorValue = Math.Abs(dUnit);

				if ((maxValue - minValue) / majorValue >= 8)
					NormalizeDownward(ref majorValue);

				int digits = DrawingUtils.CountSignificantDigits(majorValue);
				double dMax = 0;
				// The loop stops at the first multiple of the unit no more than three units above
				// maxValue. With max -100 and unit 10, it ends at -70.
				while (dMax - 3 * majorValue > maxValue)
				{
					dMax = DrawingUtils.RoundToSignificantDigits(dMax, digits);
					dMax -= majorValue;
				}

				if (baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
				{
					if (baseAxis.GetArrangeMode() == ArrangeMode.Auto || baseAxis.GetArrangeMode() == ArrangeMode.Custom)
					{
						// This lowers the maximum by whole units until it is within one unit of
						// axisCrossing, again stopping at 0.
						while (DrawingUtils.SubtractWithPrecision(dMax, axisCrossing) > majorValue && dMax != 0)
						{
							dMax -= majorValue;
						}
					}

					baseAxis.SetMaxValue(dMax);
					dMaxValue = dMax;
				}
			}
			else
			{
				if (baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
					baseAxis.SetMaxValue(0);

				dMaxValue = 0;
			}
		}
		else if (roundedMax != roundedMin && maxValue > 0 && minValue < 0)
		{
			double dRange = maxValue - minValue;
			double dUnit;
			double dStep;
			SplitMantissaExponent(dRange, out dUnit, out dStep);
			majorValue = Math.Abs(dUnit);

			// Mixed-sign data keep both bounds from the split and only adjust the unit. The
			// threshold here is 8.5, not the 8 used in the single-sign branches.
			if ((maxValue - minValue) / majorValue > 8.5)
				NormalizeDownward(ref majorValue);
		}

		if (baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
		{
			axisSideType = 3;

			// Equal positive extremes force a zero minimum, and equal negative ones force a zero
			// maximum, so the axis never has zero width.
			if (minValue == 0 || (maxValue == minValue && maxValue > 0))
			{
				baseAxis.SetMinValue(0);
				axisSideType = 2;
				dMinValue = 0;
			}

			if (maxValue == 0 || (maxValue == minValue && maxValue < 0))
			{
				baseAxis.SetMaxValue(0);
				axisSideType = 1;
				dMaxValue = 0;
			}
		}
		else if (!baseAxis.IsAutoMax() && baseAxis.IsAutoMin())
		{
			axisSideType = 1;
			dMaxValue = baseAxis.MaxValue();
			maxValue = baseAxis.MaxValue();
		}
		else if (baseAxis.IsAutoMax() && !baseAxis.IsAutoMin())
		{
			axisSideType = 2;
			dMinValue = baseAxis.MinValue();
			minValue = baseAxis.MinValue();
		}
		else
		{
			axisSideType = 2;
			dMinValue = baseAxis.MinValue();
			dMaxValue = baseAxis.MaxValue();
			minValue = baseAxis.MinValue();
			maxValue = baseAxis.MaxValue();
			double dUnitRange;
			double dStepRange;
			SplitMantissaExponent(DrawingUtils.SubtractWithPrecision(maxValue, minValue), out dUnitRange, out dStepRange);
			// With both bounds fixed, the unit comes from the fixed span as returned by the split,
			// without Math.Abs.
			majorValue = dUnitRange;
		}

		// Trailing bounds apply when the axes do not both cross, or in a line-break view mode,
		// even if they do cross.
		if (!baseBothAxisCross || IsLineBreakKind(baseAxis.GetPreview().ViewMode()))
			ApplyTrailingBounds(baseAxis, dMinValue, dMaxValue, ref majorValue, axisSideType, axisCrossing, oppositeAxisCrossing, isXAxis, isRadarAxis);
	}

	/// <summary>
	/// Interactive mode returns true before the view mode is checked. Otherwise the result is true
	/// only for the Comma, Semicolon and Colon kinds.
	/// </summary>
	private static bool IsDelimiterToken(SheetPreview preview)
	{
		if (preview.IsInteractiveMode())
			return true;

		return preview.ViewMode() == TokenKind.Comma
			|| preview.ViewMode() == TokenKind.Semicolon
			|| preview.ViewMode() == TokenKind.Colon;
	}
}
