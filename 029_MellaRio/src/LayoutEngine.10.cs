/*
 * Value-axis layout helpers. They check whether two series share a chart family, merge the value
 * range of two series under an axis's fixed limits, and set up a linear axis. ConfigureAxisCore
 * settles degenerate minimum/maximum pairs and asks ComputeAxisRange for the range and major unit.
 * It then fills the tick list through BuildTickSequence and keeps widening the major unit until
 * MeasureTextWidth fits the available length. The resulting ticks are written back to the axis as
 * its maximum, minimum and units.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Config;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet.Charts;

internal partial struct LayoutEngine {
	/// <summary>
	/// Returns true only when both lists are non-empty and their first points are both line kinds,
	/// both bar kinds, or both Radar, unless both scroll axes are active. Only element 0 of each
	/// list is inspected.
	/// </summary>
	private static bool CompareSeriesKinds(SheetPreview preview, System.Collections.IList firstSeries, System.Collections.IList secondSeries) {
		
		if ((firstSeries.Count > 0 && secondSeries.Count > 0))
		{
			AxisRange horizontal = preview.GetHorizontalScroll();
			AxisRange vertical = preview.GetVerticalScroll();
		
			DataPoint firstPoint = (DataPoint)firstSeries[0];
			DataPoint secondPoint = (DataPoint)secondSeries[0];
		
			TokenKind firstKind = firstPoint.GetKind();
			TokenKind secondKind = secondPoint.GetKind();
		
			bool firstIsLine = firstKind == TokenKind.Line || firstKind == TokenKind.StackedLine ||
			                   firstKind == TokenKind.PercentStackedLine || firstKind == TokenKind.MarkedLine;
			bool secondIsLine = secondKind == TokenKind.Line || secondKind == TokenKind.StackedLine ||
			                    secondKind == TokenKind.PercentStackedLine || secondKind == TokenKind.MarkedLine;
			bool firstIsBar = firstKind == TokenKind.ClusteredBar || firstKind == TokenKind.StackedBar ||
			                  firstKind == TokenKind.PercentStackedBar;
			bool secondIsBar = secondKind == TokenKind.ClusteredBar || secondKind == TokenKind.StackedBar ||
			                   secondKind == TokenKind.PercentStackedBar;
		
			if ((firstIsLine && secondIsLine) ||
			    (firstIsBar && secondIsBar) ||
			    (firstKind == TokenKind.Radar && secondKind == TokenKind.Radar))
			{
				if (horizontal.IsActive() && vertical.IsActive())
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Prefers the horizontal axis when active, else the vertical when active, and falls back to
	/// horizontal when neither is.
	/// </summary>
	private static AxisRange SelectLowerBound(SheetPreview preview) {
		AxisRange horizontal = preview.GetHorizontalScroll();
		AxisRange vertical = preview.GetVerticalScroll();
		
		if (horizontal.IsActive ())
		{
			return horizontal;
		}
		else if (vertical.IsActive ())
		{
			return vertical;
		}
		else
		{
			return horizontal;
		}
	}
	
	/// <summary>
	/// Returns horizontal only when horizontal is inactive and vertical is active, otherwise
	/// vertical. With both active, SelectLowerBound gives horizontal and this gives vertical.
	/// </summary>
	private static AxisRange SelectUpperBound(SheetPreview preview) {
		AxisRange horizontal = preview.GetHorizontalScroll();
		AxisRange vertical = preview.GetVerticalScroll();
		
		if (!horizontal.IsActive () && vertical.IsActive ())
		{
			return horizontal;
		}
		else
		{
			return vertical;
		}
	}

	/// <summary>
	/// Takes the lower of the two minima and the higher of the two maxima, e.g. [2,5] and [-1,3]
	/// give -1 and 5. Then any fixed axis limit replaces the data value, passed through ToLogValue
	/// on logarithmic axes. The outputs are set even when the result is false.
	/// </summary>
	internal static bool TryComputeRange (System.Collections.IList firstSeries, System.Collections.IList secondSeries, out double minimum, out double maximum, AxisRange axis) {
		double firstMin, firstMax, secondMin, secondMax;
		
		ComputeMinMax(firstSeries, out firstMin, out firstMax);
		ComputeMinMax(secondSeries, out secondMin, out secondMax);
		
		if (firstMin < secondMin)
		{
			minimum = firstMin;
		}
		else
		{
			minimum = secondMin;
		}
		
		if (firstMax < secondMax)
		{
			maximum = secondMax;
		}
		else
		{
			maximum = firstMax;
		}

		if (!axis.IsMinimumAuto ())
		{
			if (axis.IsLogarithmic())
			{
				minimum = axis.ToLogValue(axis.GetMinimum());
			}
			else
			{
				minimum = axis.GetMinimum();
			}
		}
		
		if (!axis.IsMaximumAuto ())
		{
			if (axis.IsLogarithmic())
			{
				maximum = axis.ToLogValue(axis.GetMaximum());
			}
			else
			{
				maximum = axis.GetMaximum();
			}
		}

		// True only if every point in both series is valid.
		if (AllItemsValid(firstSeries))
		{
			return AllItemsValid(secondSeries);
		}
		
		return false;
	}
	
	/// <summary>
	/// Both outputs stay 0 when there are no groups. The first group seeds the bounds instead of
	/// being compared with 0, so all-positive data keeps its real minimum.
	/// </summary>
	internal static void ComputeMinMax (System.Collections.IList values, out double minimum, out double maximum) {
		System.Collections.IList groups = GroupByPredicate(values);
			
		minimum = 0;
		maximum = 0;

		for (int i = 0; i < groups.Count; i++)
		{
			double groupMin, groupMax;
			ComputeBounds((System.Collections.ArrayList)groups[i], out groupMin, out groupMax);
			
			if (i == 0)
			{
				minimum = groupMin;
				maximum = groupMax;
			}
			else
			{
				if (groupMin < minimum)
				{
					minimum = groupMin;
				}
				
				if (groupMax > maximum)
				{
					maximum = groupMax;
				}
			}
		}
	}
	#region HandleValueAxisArguments
	private static void CopyFormatting (AxisRange target, AxisRange source) {
		target.LogBase = source.LogBase;	
		
		target.SetMaximum(source.GetMaximum());
		target.SetMinimum(source.GetMinimum());
		
		target.SetCrossValue(source.GetCrossValue());
		target.SetMajorUnit(source.GetMajorUnit());
		
		target.SetDisplayUnit(source.GetDisplayUnit());
		target.SetMinorUnit(source.GetMinorUnit());
	}

	private static void SnapshotValues (AxisRange axis) {
		axis.SavedLogBase = axis.LogBase;

		axis.SavedMaximum = axis.GetMaximum();
		axis.SavedMinimum = axis.GetMinimum();
		axis.SavedMajorUnit = axis.GetMajorUnit();
		axis.SavedMinorUnit = axis.GetMinorUnit();
	}

	private static bool AllItemsValid (System.Collections.IList items) {		
		bool result = true;
		
		// There is no early exit, and an empty list yields true.
		foreach (DataPoint item in items)
		{
			if (item.IsValid())
			{
				continue;
			}
			
			result = false;	
		}		
	
		return result;
	}
	
	private static bool AllEntriesMatch (System.Collections.IList items) {
		bool result = true;
		
		foreach (DataPoint item in items)
		{
			if (item.IsMatch())
			{
				continue;
			}
			
			result = false;	
		}		
	
		return result;
	}
	#endregion
	#region HandleValueAxis
	internal static void ConfigureAxisCore (Canvas context, AxisRange axis, double maxValue, double minValue, bool addMargin, System.Collections.ArrayList tickValues, TokenKind kind, System.Drawing.Rectangle bounds, bool horizontal, DataPoint point) {
		// Logarithmic axes are laid out entirely by LayoutItems, and the linear steps below are
		// skipped.
		if (axis.IsLogarithmic())
		{
			LayoutItems (context, axis, maxValue, minValue, tickValues, kind, bounds, horizontal, point);
			
			return;
		}

		double dataMax = maxValue;
		double dataMin = minValue;
		
		axis.GetOwner();
		bool isPercent = IsTerminalToken (kind);

		// All-zero data gets a range of 0..1. It is 0..1.2 when a margin is requested and some
		// point value is invalid, and 0..100 for the kinds IsTerminalToken accepts.
		if (maxValue == minValue && maxValue == 0)
		{
			double top = 1;
			
			if (addMargin && !AllItemsValid(point.GetValues()))
			{
				top = 1.2;
			}
			
			if (isPercent)
			{
				top = 100;
			}
			
			axis.SetMaximum(top);
			maxValue = top;
			dataMax = top;
			axis.SetMinimum(0);
		}
		else if (maxValue <= minValue)
		{
			if (axis.IsMaximumAuto ())
			{
				if (!axis.IsMinimumAuto ())
				{
					axis.SetMaximum(minValue + 1);
					maxValue = axis.GetMaximum();
				}
			}
			else if (axis.IsMinimumAuto ())
			{
				axis.SetMinimum(maxValue - 1);
				minValue = axis.GetMinimum();
			}
		}

		// The auto flags are read once here and passed to every later range and tick call.
		bool maximumAuto = axis.IsMaximumAuto();
		bool minimumAuto = axis.IsMinimumAuto();
		double majorUnit = 0;
		int precision = 1;
		
		if (isPercent)
		{
			if (maxValue == 100 && axis.IsMaximumAuto ())
			{
				axis.SetMaximum(100);
			}
			
			if (minValue == -100 && axis.IsMinimumAuto ())
			{
				axis.SetMinimum(-100);
			}
		}
		
		double rangeStart = 0;
		double rangeEnd = 0;
		
		// ComputeAxisRange fills rangeStart/rangeEnd and may adjust minValue, maxValue, majorUnit
		// and precision through the ref arguments.
		ComputeAxisRange (ref rangeStart, ref rangeEnd, ref minValue, ref maxValue, ref majorUnit, ref precision, axis, horizontal, dataMax, dataMin, maximumAuto, minimumAuto);
		
		// A fixed minor unit must not exceed a fixed major unit. Otherwise the computed major unit
		// is raised to at least the minor unit.
		if (!axis.IsMinorUnitAuto ())
		{
			if (!axis.IsMajorUnitAuto () && axis.GetMajorUnit() < axis.GetMinorUnit())
			{
				throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));
			}
			
			if (majorUnit < axis.GetMinorUnit())
			{
				majorUnit = axis.GetMinorUnit();
			}
		}
		
		BuildTickSequence (axis, precision, majorUnit, rangeEnd, rangeStart, tickValues, dataMax, dataMin, maximumAuto, minimumAuto, isPercent);
		int labelSize = MeasureTextWidth (context, axis, horizontal, point, bounds);
		
		int available;
		
		// The available length comes from the owner's header styles in interactive mode, otherwise
		// from the bounds. Width is used for horizontal axes and height for vertical.
		if (axis.GetOwner().IsInteractiveMode())
		{
			if (horizontal)
			{
				available = (int)axis.GetOwner().GetHeaderStyles().GetWidth();
			}
			else
			{
				available = (int)axis.GetOwner().GetHeaderStyles().GetHeight();
			}
		}
		else
		{
			if (horizontal)
			{
				available = bounds.Width;
			}
			else
			{
				available = bounds.Height;
			}
		}
		
		// Only an auto major unit with more than three ticks is widened. Each pass replaces
		// majorUnit with the first output of SplitMantissaExponent times 10, then rebuilds and
		// remeasures. An available length of 0 never enters the loop.
		while (axis.IsMajorUnitAuto () && tickValues.Count > 3 && labelSize > available && available != 0)
		{
			double exponent;
			
			SplitMantissaExponent (majorUnit, out majorUnit, out exponent);
			
			majorUnit *= 10;
			
			BuildTickSequence (axis, precision, majorUnit, rangeEnd, rangeStart, tickValues, dataMax, dataMin, maximumAuto, minimumAuto, isPercent);
			labelSize = MeasureTextWidth (context, axis, horizontal, point, bounds);
		}
		
		// The tick list runs from top to bottom: element 0 becomes the maximum and the last
		// element the minimum. With fewer than two ticks the axis keeps its earlier values.
		if (tickValues.Count >= 2)
		{
			axis.SetMaximum((double)tickValues[0]);
			axis.SetMinimum((double)tickValues[tickValues.Count - 1]);
			
			if (axis.IsMajorUnitAuto ())
			{
				axis.SetMajorUnit(majorUnit);
			}
			
			if (axis.IsMinorUnitAuto ())
			{
				// The auto minor unit is a fifth of the major unit, e.g. 20 gives 4. It reads the
				// axis value, which may be a fixed major unit rather than the computed one.
				axis.SetMinorUnit (axis.GetMajorUnit() / 5);
			}
		}
	}
	#endregion
}
