/*
 * Rebuilds an axis's shared tick list (axis.aowv), which CollectTickValues fills from largest to
 * smallest, and then writes its two ends and the chosen unit back to the axis. LayoutTicks handles
 * an all-zero range and stacked-100 chart types, then picks one of three starting schemes.
 * RefineTicks compares the space each tick gets with the label style's width to decide whether to
 * adjust the unit and rebuild. CollectTickValues clears and refills the list, clamping and
 * trimming its ends. MeasureLabelWidth formats each tick value and returns the narrowest measured
 * label.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO.Compression;
using System.Windows.Forms;


internal partial struct LayoutSolver
{
	/// <summary>
	/// Does nothing for Series orientation or lists of two keys or fewer. Past the zero-range fix
	/// it continues only when both bLogarithmScale and minorChange are true.
	/// </summary>
	internal static void LayoutTicks(AxisScale3 axis, double minval, double maxval, TokenKind5 majorTickMark, float axisLength, bool bLogarithmScale, DataSeries2 cs, bool minIsAuto, bool maxIsAuto, bool minorChange)
	{
		PageRenderer2 hash = axis.Renderer();
		ArrayList keys = axis.aowv;
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.Series)
		{
			return;
		}
		if (keys.Count <= 2)
		{
			return;
		}

		double originalMin = minval;
		double originalMax = maxval;
		// A range of exactly 0 to 0 is turned into fixed bounds, with both auto flags cleared, so
		// later steps never treat it as automatic.
		if (minval == maxval && minval == 0.0)
		{
			axis.__n6b86b273ff34fce19d6b804e(1.0);
			minval = 1.0;
			originalMin = 1.0;
			axis.__nef2d127de37b942baad06145(0.0);
			minIsAuto = false;
			maxIsAuto = false;
		}

		if (!bLogarithmScale || !minorChange)
		{
			return;
		}

		bool isPercentScale = false;
		// Both majorTickMark and the renderer's element kind are checked, so a stacked-100 type
		// from either source enables the percent handling.
		if (majorTickMark == TokenKind5.ColumnStacked100 || majorTickMark == TokenKind5.BarStacked100 || hash.ElementKindValue() == TokenKind5.LineStacked100 || hash.ElementKindValue() == TokenKind5.AreaStacked100)
		{
			isPercentScale = true;
		}

		if (isPercentScale)
		{
			if (minval == 100.0 && minIsAuto)
			{
				axis.__n6b86b273ff34fce19d6b804e(100.0);
			}
			if (maxval == -100.0 && maxIsAuto)
			{
				axis.__nef2d127de37b942baad06145(-100.0);
			}
		}

		// Scheme 1 builds downward from fixedMax, 2 upward from fixedMin, and 3 outward from zero.
		// With both bounds auto, a zero end overrides 3, and fixedMax == 0 wins over fixedMin ==
		// 0. With a single bound fixed, only a fixed minimum and an auto maximum give 1.
		int axisCrossesType = 1;
		// The list is ordered largest first, so its last entry is the low end and entry 0 the high
		// end.
		double fixedMin = (double) axis.aowv[axis.aowv.Count - 1];
		double fixedMax = (double) axis.aowv[0];
		if (minIsAuto && maxIsAuto)
		{
			axisCrossesType = 3;
			if (fixedMin == 0.0)
			{
				axisCrossesType = 2;
			}
			if (fixedMax == 0.0)
			{
				axisCrossesType = 1;
			}
		}
		else if (minIsAuto || !maxIsAuto)
		{
			axisCrossesType = 2;
		}

		double tickUnit = axis.MajorUnit();
		RefineTicks(ref tickUnit, axis, cs, axisLength, axisCrossesType, fixedMin, fixedMax, originalMin, originalMax, minIsAuto, maxIsAuto, isPercentScale);
		// CollectTickValues may have refilled the list with a different count, so the ends are
		// reread before they are stored.
		if (keys.Count >= 2)
		{
			axis.__n6b86b273ff34fce19d6b804e((double) keys[0]);
			axis.__nef2d127de37b942baad06145((double) keys[keys.Count - 1]);
			axis.SetMajorUnit(tickUnit);
			// When this flag is set, the second unit is derived as one fifth of the major unit,
			// e.g. 10 gives 2.
			if (axis.__n624b60c58c9d8bfb6ff1886c())
			{
				axis.aoxp(axis.MajorUnit() / 5.0);
			}
		}
	}

	/// <summary>
	/// Takes the unit by ref so that its adjustments reach LayoutTicks, which stores the final
	/// value as the major unit.
	/// </summary>
	private static void RefineTicks(ref double autoMinorUnit, AxisScale3 axis, DataSeries2 cs, float axisLength, int axisCrossesType, double fixedMin, double fixedMax, double minval, double maxval, bool minIsAuto, bool maxIsAuto, bool isPercentScale)
	{
		PageRenderer2 hash = axis.Renderer();
		ArrayList keys = axis.aowv;
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.Series)
		{
			return;
		}
		if (keys.Count <= 2)
		{
			return;
		}

		float labelWidth = axis.__ne7f6c011776e8db7cd330b54().yzl();
		// For example, an axis length of 300 with 11 keys gives 30 per gap. With a label width of
		// 5 the ratio is 6, so neither branch runs and the unit is left unchanged.
		float spacing = axisLength / (axis.aowv.Count - 1);
		if (spacing / labelWidth > 9f && (IsNumericToken(hash) || !minIsAuto || !maxIsAuto))
		{
			ReduceToNiceFraction(ref autoMinorUnit);
			// If the current span exceeds 11 of the reduced units, NormalizeToUnit is applied and
			// the old keys are kept without a rebuild.
			if ((double) keys[0] - (double) keys[keys.Count - 1] > 11.0 * autoMinorUnit)
			{
				NormalizeToUnit(ref autoMinorUnit);
				return;
			}
			double tickUnit = autoMinorUnit;
			CollectTickValues(axis, axisCrossesType, tickUnit, fixedMin, fixedMax, keys, minval, maxval, minIsAuto, maxIsAuto, isPercentScale);
			return;
		}

		// A ratio below 3 triggers a rebuild followed by a recursive call. The recursion ends when
		// the new ratio is 3 or more, when the ratio is above 9, or when two keys or fewer remain.
		if (spacing / labelWidth < 3f)
		{
			NormalizeToUnit(ref autoMinorUnit);
			double tickUnit = autoMinorUnit;
			CollectTickValues(axis, axisCrossesType, tickUnit, fixedMin, fixedMax, keys, minval, maxval, minIsAuto, maxIsAuto, isPercentScale);
			RefineTicks(ref autoMinorUnit, axis, cs, axisLength, axisCrossesType, fixedMin, fixedMax, minval, maxval, minIsAuto, maxIsAuto, isPercentScale);
		}
	}

	private static float MeasureLabelWidth(AxisScale3 axis, DataSeries2 cs, float axisLength)
	{
		TokenKind5 chartType = cs.aeht();
		PageRenderer2 hash = axis.Renderer();
		LabelStyle labelStyle = axis.__ne7f6c011776e8db7cd330b54();
		DataPoint axisInfo = cs.aehh().fxb(0);
		string dateFormatString = axisInfo.__n4523540f1504cd17100c4835();
		bool is1904DateSystem = axisInfo.__n4ec9599fc203d176a301536c();
		bool useNumberFormat = false;
		if (labelStyle.__n4e07408562bedb8b60ce05c1() && axisInfo != null)
		{
			useNumberFormat = true;
		}

		// Starts at int.MaxValue, so an empty key list returns that value.
		float minWidth = (float) 2147483647;
		for (int i = 0; i < axis.aowv.Count; i++)
		{
			double value = (double) axis.aowv[i];
			// Stacked-100 values are divided by 100 and their format string is replaced before
			// formatting.
			if (chartType == TokenKind5.ColumnStacked100 || chartType == TokenKind5.BarStacked100)
			{
				value /= 100.0;
				dateFormatString = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}

			string stringDateFormat;
			// Each value is scaled by ten to the integer part of that axis setting before it is
			// formatted.
			value *= Math.Pow(10.0, (double)(int) axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			if (useNumberFormat)
			{
				stringDateFormat = CellTextRenderer.FormatValue(hash.PrintOptions(), (object) value, dateFormatString, is1904DateSystem);
			}
			else
			{
				stringDateFormat = AxisGridPainter.FormatCellValue(axis, (object) value);
			}

			Size size = new Size(axis.Renderer().__n5feceb66ffc86f38d952786c(), axis.Renderer().ContentHeight());
			Size textSize = TextMeasurer2.aedx(axis.Renderer().__nd59eced1ded07f84c145592f(), stringDateFormat, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n19581e27de7ced00ff1ce50b(), size, Alignment4.Center, Alignment4.Center);
			if (textSize.Width < minWidth)
			{
				minWidth = textSize.Width;
			}
		}
		return minWidth;
	}

	/// <summary>
	/// Fills keys in place, reusing the list passed in. axis.Minimum() and axis.Maximum() are used
	/// only to clamp values when a bound is fixed.
	/// </summary>
	private static void CollectTickValues(AxisScale3 axis, int axisCrossesType, double tickUnit, double fixedMin, double fixedMax, ArrayList keys, double minval, double maxval, bool minIsAuto, bool maxIsAuto, bool isPercentScale)
	{
		PageRenderer2 hash = axis.Renderer();
		IsNumericToken(axis.Renderer());
		Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		keys.Clear();
		if (axisCrossesType == 1)
		{
			double value = fixedMax;
			int decimalNum = GeometryHelper2.acfq(tickUnit);
			// The loop runs while the value is above fixedMin - tickUnit. For example, with
			// fixedMax 10, fixedMin 1 and unit 2 it yields 10, 8, 6, 4, 2 and 0, so the last tick
			// lies at or below fixedMin.
			while (value >= fixedMin || fixedMin - value < tickUnit)
			{
				value = GeometryHelper2.acfm(value, decimalNum);
				// With the maximum fixed, any value below axis.Minimum() is replaced by that
				// minimum.
				if (!maxIsAuto && value < axis.Minimum())
				{
					keys.Add(axis.Minimum());
				}
				else
				{
					keys.Add(value);
				}
				value -= tickUnit;
			}

			// Moves the end of the list using the ratio of the data span to the tick span. If the
			// ratio is at or below the threshold, the last key is dropped; if it is above, one
			// more key is appended. A last key of exactly 0 is left unchanged.
			if (maxIsAuto)
			{
				double last = 2147483647.0;
				if (keys.Count > 0)
				{
					last = (double) keys[keys.Count - 1];
				}
				if (maxval - last > tickUnit && last != 0.0)
				{
					last += tickUnit;
					if ((maxval - fixedMax) / (last - fixedMax) <= 0.9523809523809523)
					{
						keys.RemoveAt(keys.Count - 1);
					}
				}
				else if ((maxval - fixedMax) / (last - fixedMax) > 0.9523809523809523 && last != 0.0)
				{
					keys.Add(GeometryHelper2.acfm(last - tickUnit, decimalNum));
				}
			}
		}
		else if (axisCrossesType == 2)
		{
			double value = fixedMin;
			int decimalNum = GeometryHelper2.acfq(tickUnit);
			// This mirrors the scheme 1 loop: values rise from fixedMin until they pass fixedMax
			// by less than one unit.
			while (value <= fixedMax || value < fixedMax + tickUnit)
			{
				value = GeometryHelper2.acfm(value, decimalNum);
				if (!minIsAuto && value > axis.Maximum())
				{
					keys.Add(axis.Maximum());
				}
				else
				{
					keys.Add(value);
				}
				value += tickUnit;
			}

			if (minIsAuto)
			{
				double last = -2147483648.0;
				if (keys.Count > 0)
				{
					last = (double) keys[keys.Count - 1];
				}
				if (last - minval > tickUnit && last != 0.0)
				{
					last -= tickUnit;
					if ((minval - fixedMin) / (last - fixedMin) <= 0.9523809523809523)
					{
						keys.RemoveAt(keys.Count - 1);
					}
				}
				else if ((minval - fixedMin) / (last - fixedMin) > 0.9523809523809523 && last != 0.0)
				{
					keys.Add(GeometryHelper2.acfm(last + tickUnit, decimalNum));
				}
			}
			// Reversing the ascending list restores the largest-first order that LayoutTicks
			// expects.
			keys.Reverse();
		}
		else
		{
			// Zero is always included. Positive ticks are built upward, reversed, and then
			// negative ticks from -tickUnit downward are appended after the 0.
			double value = 0.0;
			int decimalNum = GeometryHelper2.acfq(tickUnit);
			while (value <= fixedMax || value - fixedMax < tickUnit)
			{
				value = GeometryHelper2.acfm(value, decimalNum);
				keys.Add(value);
				value += tickUnit;
			}

			if (minIsAuto)
			{
				double last = -2147483648.0;
				if (keys.Count > 0)
				{
					last = (double) keys[keys.Count - 1];
				}
				if (last - minval > tickUnit)
				{
					last -= tickUnit;
					if ((minval - maxval) / (last - maxval) <= 0.9523809523809523)
					{
						keys.RemoveAt(keys.Count - 1);
					}
				}
				else if ((minval - maxval) / (last - maxval) > 0.9523809523809523)
				{
					keys.Add(GeometryHelper2.acfm(last + tickUnit, decimalNum));
				}
			}

			keys.Reverse();
			value = 0.0 - tickUnit;
			while (value >= fixedMin || fixedMin - value < tickUnit)
			{
				value = GeometryHelper2.acfm(value, decimalNum);
				keys.Add(value);
				value -= tickUnit;
			}

			if (maxIsAuto)
			{
				double last = 2147483647.0;
				if (keys.Count > 0)
				{
					last = (double) keys[keys.Count - 1];
				}
				if (maxval - last > tickUnit)
				{
					last += tickUnit;
					if ((maxval - minval) / (last - minval) <= 0.9523809523809523)
					{
						keys.RemoveAt(keys.Count - 1);
					}
				}
				else if ((maxval - minval) / (last - minval) > 0.9523809523809523)
				{
					keys.Add(GeometryHelper2.acfm(last - tickUnit, decimalNum));
				}
			}
		}

		if (keys.Count < 2)
		{
			return;
		}
		// Drops an end key only when more than three remain, that key is not zero and its bound is
		// auto, and only for percent or numeric renderers.
		if ((isPercentScale || IsNumericToken(hash)) && (double) keys[0] >= minval + tickUnit && (double) keys[0] != 0.0 && minIsAuto && keys.Count > 3)
		{
			keys.RemoveAt(0);
		}
		if ((isPercentScale || IsNumericToken(hash)) && (double) keys[keys.Count - 1] <= maxval - tickUnit && (double) keys[keys.Count - 1] != 0.0 && maxIsAuto && keys.Count > 3)
		{
			keys.RemoveAt(keys.Count - 1);
		}
	}
}
