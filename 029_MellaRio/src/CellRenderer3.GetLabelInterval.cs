/*
 * Category-axis label layout helpers for charts. GetLabelInterval picks a label step from blank
 * runs between category labels. The two Is*LabelLayout predicates classify an axis from its
 * gridline, scaling, connection, depth and group-kind settings, and the rotated test calls the
 * stacked one first. ComputeLabelPadding measures the first and last tick labels, formatted by
 * FormatAxisLabel, and stores half their size on the layout. The serial-date helpers convert
 * between serial numbers and DateTime values to do day, month and year arithmetic for time axes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
	/// <summary>
	/// Returns 1 when the chosen axis reports no levels or has one category; otherwise returns the
	/// smallest interval found between non-blank categories, falling back to 1.
	/// </summary>
	private static int GetLabelInterval(ChartLayout layout)
	{
		ChartView view = layout.Model();
		ArrayList categories;
		bool hasLevels;
		if (layout.Connection() != ElementKind.PrimaryCategory)
		{
			categories = view.GetDataSeries().SecondGroups();
			view.GetDataSeries().SecondBuckets();
			hasLevels = view.GetDataSeries().isLocked;
		}
		else
		{
			categories = view.GetDataSeries().FirstGroups();
			view.GetDataSeries().FirstBuckets();
			hasLevels = view.GetDataSeries().isSorted;
		}
		if (!hasLevels || categories.Count == 1)
		{
			return 1;
		}
		int interval;
		int best = int.MaxValue;
		// leading counts the blank categories before the first non-blank one, and gap counts
		// blanks after it.
		float leading = 0f;
		float gap = 0f;
		bool isLeading = true;
		for (int index = 0; index < categories.Count; index++)
		{
			TreeNode3 node = (TreeNode3)categories[index];
			if (node.Value == null || node.Value.Equals(""))
			{
				if (isLeading)
				{
					leading++;
				}
				else
				{
					gap++;
				}
				continue;
			}
			if (isLeading)
			{
				if (index == 0)
				{
					// A non-blank first category sets leading to 100, so the min on the span line
					// takes gap / 2.
					leading = 100f;
				}
				if (!(leading > 0f))
				{
					return 1;
				}
				isLeading = false;
				continue;
			}
			// The span is the smaller of leading and half the gap, applied on both sides of a
			// label. Example: leading 100 and gap 4 give span 2, so the interval is round(2 + 1 +
			// 2) = 5.
			float span = (leading < gap / 2f) ? leading : gap / 2f;
			gap = span;
			leading = gap;
			interval = DrawingUtils.RoundHalfUp(leading + 1f + gap);
			// An interval of 1 or less means labels fit at every category, so the scan stops at
			// once.
			if (interval <= 1)
			{
				return 1;
			}
			if (interval < best)
			{
				best = interval;
			}
		}
		if (best == int.MaxValue)
		{
			return 1;
		}
		return best;
	}

	/// <summary>
	/// Checks run in a fixed order, and the first match decides the result. No gridlines or no
	/// scaling gives false. A value connection, or group kind Kind60 or Kind12, gives true.
	/// Between-categories placement, a nonzero depth, or kind Kind57 or Kind59 gives false.
	/// </summary>
	internal static bool IsStackedLabelLayout(ChartLayout layout, ChartSeriesGroup group)
	{
		if (!layout.ShowGridlines())
		{
			return false;
		}
		if (layout.Scaling() == Alignment6.None)
		{
			return false;
		}
		if (layout.Connection() == ElementKind.PrimaryValue || layout.Connection() == ElementKind.SecondaryValue)
		{
			return true;
		}
		if (group.GetKind() == PatternKind2.Kind60 || group.GetKind() == PatternKind2.Kind12)
		{
			return true;
		}
		if (layout.IsBetweenCategories())
		{
			return false;
		}
		if (layout.Renderer().GetDepth() != 0)
		{
			return false;
		}
		if (group.GetKind() == PatternKind2.Kind57 || group.GetKind() == PatternKind2.Kind59)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only for a category axis with gridlines and scaling that is not stacked, is placed
	/// between categories, is not kind Kind57 or Kind59, and has a depth that is neither 0 nor ±90.
	/// </summary>
	internal static bool IsRotatedLabelLayout(ChartLayout layout, ChartSeriesGroup group)
	{
		if (!layout.ShowGridlines())
		{
			return false;
		}
		if (layout.Scaling() == Alignment6.None)
		{
			return false;
		}
		if (IsStackedLabelLayout(layout, group))
		{
			return false;
		}
		if (layout.Connection() != ElementKind.PrimaryCategory && layout.Connection() != ElementKind.SecondaryCategory)
		{
			return false;
		}
		if (!layout.IsBetweenCategories())
		{
			return false;
		}
		if (group.GetKind() == PatternKind2.Kind57 || group.GetKind() == PatternKind2.Kind59)
		{
			return false;
		}
		if (Math.Abs(layout.Renderer().GetDepth()) == 90)
		{
			return false;
		}
		if (layout.Renderer().GetDepth() == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Width and height are maximised separately, so the result may take its width from one label
	/// and its height from another. An empty list gives a size of 0 by 0.
	/// </summary>
	private static Size MeasureLargestLabel(Canvas canvas, IList nodes, int rotation, TextStyle style, SizeF maxSize)
	{
		// maxSize is a copy of the caller's struct, so adding 4 to its width only widens the limit
		// used here.
		maxSize.Width += 4f;
		int width = 0;
		int height = 0;
		for (int index = 0; index < nodes.Count; index++)
		{
			TreeNode3 node = (TreeNode3)nodes[index];
			string text = CellRenderer2.FormatValue(style.Owner().Model().RendererHost(), node.Value, node.GetName(), node.HasValue());
			Size size = TextMeasure.MeasureRotatedSize(canvas, text, rotation, style.TextFont(), maxSize, PatternKind.Center, PatternKind.Center);
			if (size.Width > width)
			{
				width = size.Width;
			}
			if (size.Height > height)
			{
				height = size.Height;
			}
		}
		return new Size(width, height);
	}

	/// <summary>
	/// Only the first and last tick labels are measured. Half of each label's extent along the axis
	/// becomes the start and end padding. With a single tick, both pads come from that one label.
	/// </summary>
	internal static void ComputeLabelPadding(Canvas canvas, ChartLayout layout, ChartSeriesGroup group, bool isHorizontal)
	{
		if (layout.Scaling() == Alignment6.None)
		{
			return;
		}
		ShapeElement series = group.GetPoints().GetItem(0);
		PatternKind2 kind = group.GetKind();
		TextStyle style = layout.Renderer();
		string numberFormat = series.GetSubtitleText();
		bool sourceLinked = series.GetIsEnabled();
		bool useSeriesFormat = false;
		// When the renderer is active, the series' own number format and source-link flag replace
		// the axis format.
		if (style.IsActive() && series != null)
		{
			useSeriesFormat = true;
		}
		int startPad = 0;
		int endPad = 0;
		Size size;
		for (int index = 0; index < layout.tickValues.Count; index++)
		{
			bool isFirst = index == 0;
			bool isLast = index == layout.tickValues.Count - 1;
			if (!isFirst && !isLast)
			{
				continue;
			}
			string text;
			// Tick values are scaled by 10 raised to the integer value of the legend panel's
			// Status before formatting.
			double value = (double)layout.tickValues[index] * Math.Pow(10d, (int)layout.LegendPanel().Status());
			if (!useSeriesFormat)
			{
				text = FormatAxisLabel(layout, value);
			}
			else
			{
				if (AxisScaleSolver.IsOperatorCode(kind))
				{
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				}
				text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, numberFormat, sourceLinked);
			}
			size = TextMeasure.MeasureRotatedSize(layout.Model().GetCanvas(), text, style.GetDepth(), style.TextFont(), new SizeF(layout.Model().GetPlotArea().GetBounds().Width, layout.Model().GetPlotArea().GetBounds().Height), PatternKind.Center, PatternKind.Center);
			if (isFirst)
			{
				startPad = isHorizontal ? size.Width / 2 : size.Height / 2;
			}
			if (isLast)
			{
				endPad = isHorizontal ? size.Width / 2 : size.Height / 2;
			}
		}
		// FitToPage swaps the pads, so the padding follows a reversed axis.
		if (layout.FitToPage())
		{
			int swap = startPad;
			startPad = endPad;
			endPad = swap;
		}
		// padX receives the start pad and padY the end pad.
		layout.padX = startPad;
		layout.padY = endPad;
	}

	internal static DateTime FromSerialDate(double serial, bool use1904)
	{
		return DrawingUtils.ConvertFromSerialDate(serial, use1904);
	}

	internal static int ToSerialDate(DateTime date, bool use1904)
	{
		return (int)DrawingUtils.ConvertToSerialDate(date, use1904);
	}

	/// <summary>
	/// Value axes and non-time category axes are formatted directly. A time category axis parses
	/// the value as an integer serial date, using the model's IsDirty flag as the date system.
	/// </summary>
	internal static string FormatAxisLabel(ChartLayout layout, object value)
	{
		string format = layout.Renderer().Caption();
		bool sourceLinked = layout.Renderer().IsEnabled();
		if ((layout.Connection() != ElementKind.PrimaryCategory && layout.Connection() != ElementKind.SecondaryCategory) || layout.PrimaryScale() != Orientation2.Time)
		{
			return CellRenderer2.FormatValue(layout.Model().RendererHost(), value, format, sourceLinked);
		}
		DateTime date = FromSerialDate(int.Parse(value.ToString()), layout.Model().IsDirty());
		if (format != "")
		{
			// A trial ToString checks the stored format. If it throws, a default chosen by the
			// primary unit replaces it.
			try
			{
				date.ToString(format);
			}
			catch
			{
				if (layout.PrimaryUnit() == ValueRange.Day)
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				}
				else if (layout.PrimaryUnit() == ValueRange.Month)
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				}
				else
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				}
			}
		}
		else if (layout.PrimaryUnit() == ValueRange.Day)
		{
			format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		}
		else if (layout.PrimaryUnit() == ValueRange.Month)
		{
			format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		}
		else
		{
			format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
		}
		return NumberFormatter.FormatWithContext(layout.Model().RendererHost(), date, format);
	}

	/// <summary>
	/// Day returns the raw serial difference. Month ignores day of month, so Jan 31 to Feb 1 gives
	/// 1. Any other unit gives the difference in years.
	/// </summary>
	internal static int GetUnitDifference(ValueRange unit, int end, int start, bool use1904)
	{
		DateTime endDate = FromSerialDate(end, use1904);
		DateTime startDate = FromSerialDate(start, use1904);
		if (unit == ValueRange.Day)
		{
			return end - start;
		}
		if (unit == ValueRange.Month)
		{
			return (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
		}
		return endDate.Year - startDate.Year;
	}

	/// <summary>
	/// Counts a partly covered unit as a whole one. Example: Jan 15 to Mar 20 gives 2 months, plus
	/// 1 because 20 &gt; 15, so 3.
	/// </summary>
	internal static int GetUnitDifferenceCeiling(ValueRange unit, int end, int start, bool use1904)
	{
		DateTime endDate = FromSerialDate(end, use1904);
		DateTime startDate = FromSerialDate(start, use1904);
		int result;
		if (unit == ValueRange.Day)
		{
			return end - start;
		}
		if (unit == ValueRange.Month)
		{
			result = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
			if (endDate.Day - startDate.Day > 0)
			{
				result++;
			}
			return result;
		}
		result = endDate.Year - startDate.Year;
		// For years, a later month adds one. If the month is not later, a later day also adds one.
		// So 2020-06-10 to 2022-03-20 gives 2 + 1 = 3.
		if (endDate.Month - startDate.Month > 0)
		{
			result++;
		}
		else if (endDate.Day - startDate.Day > 0)
		{
			result++;
		}
		return result;
	}

	/// <summary>
	/// The step is the finer of the two units. With a Month base, a Day major unit still adds
	/// years, and any base other than Day or Month always adds years.
	/// </summary>
	internal static int AddUnits(ValueRange baseUnit, ValueRange majorUnit, int count, int serial, bool use1904)
	{
		DateTime date = FromSerialDate(serial, use1904);
		DateTime result;
		if (baseUnit == ValueRange.Day)
		{
			if (majorUnit == ValueRange.Day)
			{
				result = date.AddDays(count);
			}
			else if (majorUnit == ValueRange.Month)
			{
				result = date.AddMonths(count);
			}
			else
			{
				result = date.AddYears(count);
			}
		}
		else if (baseUnit == ValueRange.Month)
		{
			if (majorUnit == ValueRange.Month)
			{
				result = date.AddMonths(count);
			}
			else
			{
				result = date.AddYears(count);
			}
		}
		else
		{
			result = date.AddYears(count);
		}
		return ToSerialDate(result, use1904);
	}

	/// <summary>
	/// Snaps a serial date to the start of its month or year; for Day it returns the serial
	/// unchanged.
	/// </summary>
	internal static int TruncateToUnit(ValueRange unit, int serial, bool use1904)
	{
		if (unit == ValueRange.Day)
		{
			return serial;
		}
		DateTime date = FromSerialDate(serial, use1904);
		if (unit == ValueRange.Month)
		{
			return ToSerialDate(new DateTime(date.Year, date.Month, 1), use1904);
		}
		return ToSerialDate(new DateTime(date.Year, 1, 1), use1904);
	}

	/// <summary>
	/// Counts leaf nodes recursively. A node whose Info is null or empty counts as 1 leaf.
	/// </summary>
	internal static int CountLeaves(TreeNode3 node)
	{
		if (node.Info == null || node.Info.Count == 0)
		{
			return 1;
		}
		int result = 0;
		for (int index = 0; index < node.Info.Count; index++)
		{
			TreeNode3 child = (TreeNode3)(object)node.Info[index];
			result += CountLeaves(child);
		}
		return result;
	}

	/// <summary>
	/// Walks only through the first child at each level until Info is null, so the result is the
	/// depth along that first-child path.
	/// </summary>
	private static int GetDepth(TreeNode3 node)
	{
		int result = 0;
		while (node.Info != null)
		{
			result++;
			node = (TreeNode3)(object)node.Info[0];
		}
		return result;
	}
}
