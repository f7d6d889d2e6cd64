/*
 * Computes an axis's final range and step from the data bounds, then writes them back to the axis.
 * Some axes are delegated wholesale to ArrangeSegment. Otherwise degenerate ranges are patched,
 * LayoutAxisRange derives the range and step, and CollectAxisTicks fills values. While a flag is
 * set and the measured label size exceeds the available length, the step is enlarged and values
 * rebuilt. The first and last entries of values become the axis maximum and minimum.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutSolver
{
	internal static void SolveLayout(Canvas context, AxisScale3 axis, double maxValue, double minValue, bool checkSeriesKind, ArrayList values, TokenKind5 chartType, Rectangle bounds, bool isHorizontal, DataSeries2 series)
	{
		if (axis.__n3fdba35f04dc8c462986c992())
		{
			ArrangeSegment(context, axis, maxValue, minValue, values, chartType, bounds, isHorizontal, series);
			return;
		}

		// The unadjusted bounds are kept here for LayoutAxisRange and CollectAxisTicks, even after
		// the zero case below replaces maxValue.
		double initialMax = maxValue;
		double initialMin = minValue;
		axis.Renderer();
		bool isPercent = IsControlKey(chartType);

		// An all-zero range gets a default maximum. For example, it is 1.2 when checkSeriesKind is
		// true and IsEditKey is false, 1 otherwise, and 100 for the percent kind. The minimum is
		// 0.
		if (maxValue == minValue && maxValue == 0d)
		{
			double defaultMax = 1.2;
			if (!checkSeriesKind || IsEditKey(series.__n8527a891e224136950ff32ca()))
			{
				defaultMax = 1d;
			}
			if (isPercent)
			{
				defaultMax = 100d;
			}
			axis.__n6b86b273ff34fce19d6b804e(defaultMax);
			maxValue = defaultMax;
			initialMax = defaultMax;
			axis.__nef2d127de37b942baad06145(0d);
		}
		else if (maxValue <= minValue)
		{
			// For an empty or inverted range, a one-unit gap is opened on whichever side the two
			// axis flags select. When both flags are equal, nothing changes.
			if (!axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
			{
				axis.__nef2d127de37b942baad06145(maxValue - 1d);
				minValue = axis.Minimum();
			}
			else if (axis.__n59e19706d51d39f66711c265() && !axis.__n670671cd97404156226e5079())
			{
				axis.__n6b86b273ff34fce19d6b804e(minValue + 1d);
				maxValue = axis.Maximum();
			}
		}

		bool autoMax = axis.__n59e19706d51d39f66711c265();
		bool autoMin = axis.__n670671cd97404156226e5079();
		double unit = 0d;
		int scaleFactor = 1;

		if (isPercent)
		{
			if (maxValue == 100d && axis.__n59e19706d51d39f66711c265())
			{
				axis.__n6b86b273ff34fce19d6b804e(100d);
			}
			if (minValue == -100d && axis.__n670671cd97404156226e5079())
			{
				axis.__nef2d127de37b942baad06145(-100d);
			}
			axis.__n7902699be42c8a8e46fbbb45(autoMax);
			axis.__ne7f6c011776e8db7cd330b54(autoMin);
		}

		double rangeLow = 0d;
		double rangeHigh = 0d;
		LayoutAxisRange(ref rangeLow, ref rangeHigh, ref minValue, ref maxValue, ref unit, ref scaleFactor, axis, isHorizontal, initialMax, initialMin, autoMax, autoMin);

		// When the step falls below the axis threshold, the step is either rejected with an
		// exception or raised to that threshold.
		if (!axis.__n624b60c58c9d8bfb6ff1886c())
		{
			if (!axis.__n35135aaa6cc23891b40cb3f3() && axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (unit < axis.__n4ec9599fc203d176a301536c())
			{
				unit = axis.__n4ec9599fc203d176a301536c();
			}
		}

		CollectAxisTicks(axis, scaleFactor, unit, rangeHigh, rangeLow, values, initialMax, initialMin, autoMax, autoMin, isPercent);
		int required = MeasureLabelWidth(context, axis, isHorizontal, series, bounds);
		int available;
		// The available length comes from the renderer's own dimensions when aimn is true,
		// otherwise from the bounds. Width is used for horizontal axes and height for vertical
		// ones.
		if (axis.Renderer().aimn())
		{
			available = isHorizontal ? (int)axis.Renderer().aimj().aees() : (int)axis.Renderer().aimj().aeeu();
		}
		else
		{
			available = isHorizontal ? bounds.Width : bounds.Height;
		}

		// An available length of zero stops the loop, so an unmeasured area cannot cause repeated
		// enlargement.
		while (axis.__n35135aaa6cc23891b40cb3f3() && values.Count > 3 && required > available && available != 0)
		{
			TokenKind5 kind = axis.Renderer().__n39fa9ec190eee7b6f4dff110();
			bool limitedKind = kind == TokenKind5.Kind63 || kind == TokenKind5.Kind60 || kind == TokenKind5.Kind61
				|| kind == TokenKind5.Kind62 || kind == TokenKind5.Kind64 || kind == TokenKind5.Kind12;
			// The listed renderer kinds accept up to 12 values even when the labels overflow.
			if (limitedKind && values.Count <= 12)
			{
				break;
			}
			double exponent;
			// The step is replaced by the value ToScientificParts returns and multiplied by ten
			// before values is rebuilt and measured again.
			ToScientificParts(unit, out unit, out exponent);
			unit *= 10d;
			CollectAxisTicks(axis, scaleFactor, unit, rangeHigh, rangeLow, values, initialMax, initialMin, autoMax, autoMin, isPercent);
			required = MeasureLabelWidth(context, axis, isHorizontal, series, bounds);
		}

		// With fewer than two values, the axis range is left as it was.
		if (values.Count < 2)
		{
			return;
		}
		axis.__n6b86b273ff34fce19d6b804e((double)values[0]);
		axis.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
		if (axis.__n35135aaa6cc23891b40cb3f3())
		{
			axis.SetMajorUnit(unit);
		}
		if (axis.__n624b60c58c9d8bfb6ff1886c())
		{
			axis.aoxp(axis.MajorUnit() / 5d);
		}
	}
}
