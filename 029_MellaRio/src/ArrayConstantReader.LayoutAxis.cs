/*
 * Lays out the scale of an axis that is not auto-scaled; auto-scaled axes go to LayoutElement
 * instead. Degenerate bounds are widened first, then LayoutRange works out the range ends, major
 * unit and base unit. BuildAxisTicks fills values with ticks, and MeasureTextWidth gives the width
 * of their labels, which is compared with the header band or the frame. While the labels are too
 * wide, the major unit is made coarser and the ticks are rebuilt; the first and last ticks are
 * then written back to the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArrayConstantReader
{
	/// <summary>
	/// Validates the automatic.
	/// </summary>
	/// <param name="controller">The controller.</param>
	/// <param name="axis">The axis.</param>
	/// <param name="value_Maximum">The value_ maximum.</param>
	/// <param name="value_Minimum">The value_ minimum.</param>
	/// <param name="autoMaximumValueSet">if set to <c>true</c> [automatic maximum value set].</param>
	/// <param name="values">The values.</param>
	/// <param name="firstElementType">Type of the first element.</param>
	/// <param name="frame">The frame.</param>
	/// <param name="showTick">if set to <c>true</c> [show tick].</param>
	/// <param name="configurations">The configurations.</param>
	internal static void LayoutAxis(Canvas controller, LogarithmicAxis axis, double value_Maximum, double value_Minimum,
		bool autoMaximumValueSet, ArrayList values, PatternKind2 firstElementType, System.Drawing.Rectangle frame, bool showTick, ChartSeries2 configurations)
	{
		if (axis.IsAutoScaled())
		{
			LayoutElement(controller, axis, value_Maximum, value_Minimum, values, firstElementType, frame, showTick, configurations);
			return;
		}

		// max and min keep the caller's bounds, because the two parameters may change below and
		// later calls take both sets.
		double max = value_Maximum;
		double min = value_Minimum;
		axis.Owner2();
		bool isOperator = IsOperatorToken(firstElementType);

		// With both bounds zero, d is 1.2, or 1 when the maximum was not auto-set or NextToken
		// passes IsNameStart; operator kinds always get 100, since that check comes last.
		if (value_Maximum == value_Minimum && value_Maximum == 0d)
		{
			double d = 1.2;
			if (!autoMaximumValueSet || IsNameStart(configurations.NextToken()))
			{
				d = 1d;
			}
			if (isOperator)
			{
				d = 100d;
			}
			axis.Offset(d);
			value_Maximum = d;
			max = d;
			axis.BottomMargin(0d);
		}
		else if (value_Maximum <= value_Minimum)
		{
			if (!axis.CenterVertically() && axis.PrintComments())
			{
				axis.BottomMargin(value_Maximum - 1d);
				value_Minimum = axis.BottomMargin();
			}
			else if (axis.CenterVertically() && !axis.PrintComments())
			{
				axis.Offset(value_Minimum + 1d);
				value_Maximum = axis.LeftMargin();
			}
		}

		bool majorIsAuto = axis.CenterVertically();
		bool minorIsAuto = axis.PrintComments();
		double majorUnit = 0d;
		int baseUnit = 1;

		if (isOperator)
		{
			if (value_Maximum == 100d && axis.CenterVertically())
			{
				axis.Offset(100d);
			}
			if (value_Minimum == -100d && axis.PrintComments())
			{
				axis.BottomMargin(-100d);
			}
			axis.ZoomEnabled(majorIsAuto);
			axis.CenterVertically(minorIsAuto);
		}

		double rangeStart = 0d;
		double rangeEnd = 0d;
		LayoutRange(ref rangeStart, ref rangeEnd, ref value_Minimum, ref value_Maximum, ref majorUnit, ref baseUnit, axis, showTick, max, min, majorIsAuto, minorIsAuto);

		// This throws when PrintGridlines is false and TopMargin is below RightMargin; otherwise
		// RightMargin is a floor for majorUnit.
		if (!axis.DraftQuality())
		{
			if (!axis.PrintGridlines() && axis.TopMargin() < axis.RightMargin())
			{
				throw new ArgumentException("{$ExceptionValueRange}");
			}
			if (majorUnit < axis.RightMargin())
			{
				majorUnit = axis.RightMargin();
			}
		}

		BuildAxisTicks(axis, baseUnit, majorUnit, rangeEnd, rangeStart, values, max, min, majorIsAuto, minorIsAuto, isOperator);
		int scaleCount = MeasureTextWidth(controller, axis, showTick, configurations, frame);
		int axisLength = 0;
		if (axis.Owner2().CanRenderPage())
		{
			if (showTick)
			{
				axisLength = (int)axis.Owner2().HeaderBandHost().Width();
			}
			else
			{
				axisLength = (int)axis.Owner2().HeaderBandHost().Height();
			}
		}
		else
		{
			if (showTick)
			{
				axisLength = frame.Width;
			}
			else
			{
				axisLength = frame.Height;
			}
		}

		// The loop stops once the labels fit, axisLength is zero, three or fewer ticks remain, or
		// a listed kind has at most 12 ticks.
		while (axis.PrintGridlines() && values.Count > 3 && scaleCount > axisLength && axisLength != 0)
		{
			PatternKind2 kind = axis.Owner2().ViewModeValue();
			bool isCompactKind = kind == PatternKind2.Kind63
				|| kind == PatternKind2.Kind60
				|| kind == PatternKind2.Kind61
				|| kind == PatternKind2.Kind62
				|| kind == PatternKind2.Kind64
				|| kind == PatternKind2.Kind12;
			if (isCompactKind && values.Count <= 12)
			{
				break;
			}
			double exponent;
			// Each pass sets majorUnit to the first output of the split times ten, then rebuilds
			// and measures again.
			SplitMantissaAndExponent(majorUnit, out majorUnit, out exponent);
			majorUnit *= 10d;
			BuildAxisTicks(axis, baseUnit, majorUnit, rangeEnd, rangeStart, values, max, min, majorIsAuto, minorIsAuto, isOperator);
			scaleCount = MeasureTextWidth(controller, axis, showTick, configurations, frame);
		}

		// With fewer than two ticks, the final writes are skipped.
		if (values.Count < 2)
		{
			return;
		}
		axis.Offset((double)values[0]);
		axis.BottomMargin((double)values[values.Count - 1]);
		if (axis.PrintGridlines())
		{
			axis.Interval(majorUnit);
		}
		if (axis.DraftQuality())
		{
			// Example: a TopMargin of 10 gives a step of 2.
			axis.Step(axis.TopMargin() / 5d);
		}
	}
}
