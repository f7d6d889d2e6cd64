/*
 * Supports chart axis label layout: it picks an auto-fit step width from the gaps between
 * non-empty items, decides from scale mode, series kind, stacking and label rotation which of two
 * label treatments an axis gets, measures label text, and stores margins on the axis from its
 * first and last tick labels. It also converts between serial day numbers and DateTime and does
 * day, month or year arithmetic for date axes. Two helpers walk TreeNode3 trees. The methods are
 * static and keep no state; only LayoutCellText writes, and it writes to the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
	private static int GetAutoFitWidth(AxisScale2 axis)
	{
		ChartData chartData = axis.GetChart();
		ArrayList items;
		bool autoFit;
		// Width2D reads the primary item list and auto-fit flag; every other scale mode reads the
		// secondary ones.
		if (axis.GetScaleMode() == ScaleMode.Width2D)
		{
			items = chartData.GetPictures().GetPrimaryItems();
			chartData.GetPictures().UpdatePrimaryItems();
			autoFit = chartData.GetPictures().PrimaryAutoFit;
		}
		else
		{
			items = chartData.GetPictures().GetSecondaryItems();
			chartData.GetPictures().UpdateSecondaryItems();
			autoFit = chartData.GetPictures().SecondaryAutoFit;
		}
		// With auto-fit off, or only one item, the width is 1.
		if (!autoFit)
		{
			return 1;
		}
		if (items.Count == 1)
		{
			return 1;
		}
		int smallest = int.MaxValue;
		float leading = 0f;
		float trailing = 0f;
		bool inLeadingGap = true;
		// Empty values before the first non-empty one add to leading; empty values after it add to
		// trailing, which carries on from the last computed gap.
		for (int i = 0; i < items.Count; i++)
		{
			TreeNode3 node = (TreeNode3)items[i];
			if (node.GetValue() == null || node.GetValue().Equals(""))
			{
				if (inLeadingGap)
				{
					leading++;
				}
				else
				{
					trailing++;
				}
				continue;
			}
			if (inLeadingGap)
			{
				// A first item that is not empty has no leading run, so 100 is used and the
				// trailing half-gap decides the minimum below.
				if (i == 0)
				{
					leading = 100f;
				}
				if (!(leading > 0f))
				{
					return 1;
				}
				inLeadingGap = false;
				continue;
			}
			// The gap is the smaller of leading and half of trailing. For items "A", "", "", "B":
			// leading is 100 and trailing is 2, so gap is 1 and width is round(1+1+1) = 3.
			float gap = (leading < trailing / 2f) ? leading : (trailing / 2f);
			trailing = gap;
			leading = trailing;
			int width = ChartRenderHelper.RoundToNearestInt(leading + 1f + trailing);
			// A width of 1 or less ends the search at once, because 1 is the lowest result this
			// method gives.
			if (width <= 1)
			{
				return 1;
			}
			if (width < smallest)
			{
				smallest = width;
			}
		}
		// No second non-empty value was found, so no width was computed.
		if (smallest == int.MaxValue)
		{
			return 1;
		}
		return smallest;
	}

	/// <summary>
	/// The order of the checks matters. A hidden or Exponential axis is rejected before the
	/// height-mode and radar/bubble cases return true. Stacked axes and rotated labels are rejected
	/// next, and any remaining axis qualifies unless the series is pie or doughnut.
	/// </summary>
	internal static bool IsCriteriaOperand(AxisScale2 axis, DataSeries3 series)
	{
		if (!axis.IsVisible())
		{
			return false;
		}
		if (axis.GetOrientation() == Orientation.Exponential)
		{
			return false;
		}
		if (axis.GetScaleMode() == ScaleMode.Height2D || axis.GetScaleMode() == ScaleMode.Height3D)
		{
			return true;
		}
		if (series.GetKind() == TokenKind5.Radar || series.GetKind() == TokenKind5.Bubble)
		{
			return true;
		}
		if (axis.IsStacked())
		{
			return false;
		}
		if (axis.GetTextLabel().GetRotation() != 0)
		{
			return false;
		}
		return series.GetKind() != TokenKind5.Pie && series.GetKind() != TokenKind5.Doughnut;
	}

	/// <summary>
	/// Returns true only for a visible, non-Exponential, stacked Width2D/Width3D axis that
	/// IsCriteriaOperand rejects, whose series is not pie or doughnut, and whose rotation is
	/// nonzero but not ±90. The two predicates therefore never both hold.
	/// </summary>
	internal static bool IsNumericOperand(AxisScale2 axis, DataSeries3 series)
	{
		if (!axis.IsVisible())
		{
			return false;
		}
		if (axis.GetOrientation() == Orientation.Exponential)
		{
			return false;
		}
		if (IsCriteriaOperand(axis, series))
		{
			return false;
		}
		if (axis.GetScaleMode() != ScaleMode.Width2D && axis.GetScaleMode() != ScaleMode.Width3D)
		{
			return false;
		}
		if (!axis.IsStacked())
		{
			return false;
		}
		if (series.GetKind() == TokenKind5.Pie || series.GetKind() == TokenKind5.Doughnut)
		{
			return false;
		}
		int rotation = axis.GetTextLabel().GetRotation();
		if (Math.Abs(rotation) == 90)
		{
			return false;
		}
		return rotation != 0;
	}

	/// <summary>
	/// Width and height are maxima taken separately over all nodes, so the size may exceed any
	/// single label; no nodes gives 0×0.
	/// </summary>
	private static Size MeasureTextBlock(Canvas context, IList nodes, int rotation, TextLabel label, SizeF maxSize)
	{
		// SizeF is a struct, so adding 4 to the width changes only this local copy of the limit.
		maxSize.Width += 4f;
		int width = 0;
		int height = 0;
		for (int i = 0; i < nodes.Count; i++)
		{
			TreeNode3 node = (TreeNode3)nodes[i];
			string text = CellTextLayout.FormatValue(label.Owner().GetChart().GetPageSetup(), node.GetValue(), node.get_Label(), node.get_Visible());
			Size size = TextLayoutHelper.MeasureRotatedText(context, text, rotation, label.GetFont(), maxSize, Alignment4.Bottom, Alignment4.Bottom);
			if (width <= size.Width)
			{
				width = size.Width;
			}
			height = ((height > size.Height) ? height : size.Height);
		}
		return new Size(width, height);
	}

	internal static void LayoutCellText(Canvas context, AxisScale2 axis, DataSeries3 series, bool horizontal)
	{
		if (axis.GetOrientation() == Orientation.Exponential)
		{
			return;
		}
		DataPoint3 firstPoint = series.GetPoints().GetPoint(0);
		TokenKind5 kind = series.GetKind();
		TextLabel label = axis.GetTextLabel();
		string numberFormat = firstPoint.GetNumberFormat();
		bool formatLinked = firstPoint.IsFormatLinked();
		bool useNumberFormat = false;
		if (label.HasNumberFormat() && firstPoint != null)
		{
			useNumberFormat = true;
		}
		int leadingMargin = 0;
		int trailingMargin = 0;
		for (int i = 0; i < axis.TickValues.Count; i++)
		{
			// Only the first and last ticks are measured, because only they decide the end
			// margins.
			if (i != 0 && i != axis.TickValues.Count - 1)
			{
				continue;
			}
			string text = "";
			// The tick is scaled by the display unit's power of ten; tick 5 with exponent 3 gives
			// 5000.
			double value = (double)axis.TickValues[i] * Math.Pow(10.0, (int)axis.GetDisplayUnit().GetExponent());
			if (!useNumberFormat)
			{
				text = FormatCellValue(axis, value);
			}
			else
			{
				// Bar kinds use the format string that RecordTableEnumerator.b returns, in place
				// of the first point's format.
				if (ListHelper.IsBarKind(kind))
				{
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
				}
				text = CellTextLayout.FormatValue(axis.GetChart().GetPageSetup(), value, numberFormat, formatLinked);
			}
			Size size = TextLayoutHelper.MeasureRotatedText(axis.GetChart().GetRenderContext(), text, label.GetRotation(), label.GetFont(), new SizeF(axis.GetChart().GetOutline().CellSize.Width, axis.GetChart().GetOutline().CellSize.Height), Alignment4.Bottom, Alignment4.Bottom);
			if (i == 0)
			{
				if (horizontal)
				{
					// Integer division, so a label 15 pixels wide gives a margin of 7.
					leadingMargin = size.Width / 2;
				}
				else
				{
					leadingMargin = size.Height / 2;
				}
			}
			if (i == axis.TickValues.Count - 1)
			{
				if (horizontal)
				{
					trailingMargin = size.Width / 2;
				}
				else
				{
					trailingMargin = size.Height / 2;
				}
			}
		}
		// On a reversed axis the first tick is drawn at the trailing end, so the margins are
		// swapped.
		if (axis.IsReversed())
		{
			int swap = leadingMargin;
			leadingMargin = trailingMargin;
			trailingMargin = swap;
		}
		axis.LeadingMargin = leadingMargin;
		axis.TrailingMargin = trailingMargin;
	}

	/// <summary>
	/// date1904 selects the 1904-based day numbering instead of the 1900-based one.
	/// </summary>
	internal static DateTime ToDateTime(double dayNumber, bool date1904)
	{
		return ChartRenderHelper.FromExcelSerialDate(dayNumber, date1904);
	}

	internal static int ToDayNumber(DateTime date, bool date1904)
	{
		// Casting to int drops any fractional day.
		return (int)ChartRenderHelper.ToExcelSerialDate(date, date1904);
	}

	internal static string FormatCellValue(AxisScale2 axis, object value)
	{
		TextLabel label = axis.GetTextLabel();
		string format = label.GetText();
		bool enabled = label.GetEnabled();
		string result = "";
		int stringKey = 9;
		// Date axes in width modes treat the value as an integer day number, so int.Parse throws
		// for text like "5.5". The chart's GetIsLocked result is passed as the date1904 flag.
		if ((axis.GetScaleMode() == ScaleMode.Width2D || axis.GetScaleMode() == ScaleMode.Width3D) && axis.GetAxisKind() == Orientation2.Date)
		{
			DateTime date = ToDateTime((double)int.Parse(value.ToString()), axis.GetChart().GetIsLocked());
			if (format != "")
			{
				try
				{
					// A trial ToString tests the format. If it throws, the format is replaced with
					// one chosen by base unit, the same way an empty format is.
					date.ToString(format);
				}
				catch
				{
					if (axis.GetBaseUnit() == ScaleInfo.Days)
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
					}
					else if (axis.GetBaseUnit() == ScaleInfo.Months)
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
					}
					else
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
					}
				}
			}
			else if (axis.GetBaseUnit() == ScaleInfo.Days)
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
			}
			else if (axis.GetBaseUnit() == ScaleInfo.Months)
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
			}
			else
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
			}
			result = ValueFormatter2.FormatWithEngine(axis.GetChart().GetPageSetup(), date, format);
		}
		else
		{
			// Non-date axes format the raw value with the label's text as the format and its
			// enabled flag.
			result = CellTextLayout.FormatValue(axis.GetChart().GetPageSetup(), value, format, enabled);
		}
		return result;
	}

	/// <summary>
	/// Counts whole unit boundaries and ignores smaller parts. For months, year 2 month 3 minus
	/// year 1 month 11 gives 12 + 3 − 11 = 4, whatever the days are.
	/// </summary>
	internal static int DiffDatesByUnit(ScaleInfo unit, int first, int second, bool date1904)
	{
		int result = 0;
		DateTime dateTime = ToDateTime((double)first, date1904);
		DateTime dateTime2 = ToDateTime((double)second, date1904);
		if (unit == ScaleInfo.Days)
		{
			result = first - second;
		}
		else if (unit == ScaleInfo.Months)
		{
			result = (dateTime.Year - dateTime2.Year) * 12 + dateTime.Month - dateTime2.Month;
		}
		else
		{
			result = dateTime.Year - dateTime2.Year;
		}
		return result;
	}

	/// <summary>
	/// Like DiffDatesByUnit, but adds one when the first date lies further into its period, so
	/// partial periods round up.
	/// </summary>
	internal static int DiffDatesCalendar(ScaleInfo unit, int first, int second, bool date1904)
	{
		int result = 0;
		DateTime dateTime = ToDateTime((double)first, date1904);
		DateTime dateTime2 = ToDateTime((double)second, date1904);
		if (unit == ScaleInfo.Days)
		{
			result = first - second;
		}
		else if (unit == ScaleInfo.Months)
		{
			result = (dateTime.Year - dateTime2.Year) * 12 + dateTime.Month - dateTime2.Month;
			if (dateTime.Day - dateTime2.Day > 0)
			{
				result++;
			}
		}
		else
		{
			result = dateTime.Year - dateTime2.Year;
			// For years, one is added if the first month is later, or else if the first
			// day-of-month is later.
			if (dateTime.Month - dateTime2.Month <= 0)
			{
				if (dateTime.Day - dateTime2.Day > 0)
				{
					result++;
				}
			}
			else
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// With unit Days, stepUnit picks days, months or years. With unit Months, months are added
	/// only when stepUnit is also Months, otherwise years. Any other unit adds years. AddMonths
	/// clamps to the month's last day.
	/// </summary>
	internal static int AddDateInterval(ScaleInfo unit, ScaleInfo stepUnit, int amount, int dayNumber, bool date1904)
	{
		DateTime dateTime = ToDateTime((double)dayNumber, date1904);
		DateTime dateTime2;
		if (unit == ScaleInfo.Days)
		{
			if (stepUnit == ScaleInfo.Days)
			{
				dateTime2 = dateTime.AddDays(amount);
			}
			else if (stepUnit == ScaleInfo.Months)
			{
				dateTime2 = dateTime.AddMonths(amount);
			}
			else
			{
				dateTime2 = dateTime.AddYears(amount);
			}
		}
		else if (unit == ScaleInfo.Months && stepUnit == ScaleInfo.Months)
		{
			dateTime2 = dateTime.AddMonths(amount);
		}
		else
		{
			dateTime2 = dateTime.AddYears(amount);
		}
		return ToDayNumber(dateTime2, date1904);
	}

	/// <summary>
	/// Snaps a day number back to the first day of its month or year; Days returns it unchanged.
	/// </summary>
	internal static int GetPeriodStart(ScaleInfo unit, int dayNumber, bool date1904)
	{
		if (unit == ScaleInfo.Days)
		{
			return dayNumber;
		}
		DateTime dateTime = ToDateTime((double)dayNumber, date1904);
		DateTime dateTime2;
		if (unit == ScaleInfo.Months)
		{
			dateTime2 = new DateTime(dateTime.Year, dateTime.Month, 1);
			return ToDayNumber(dateTime2, date1904);
		}
		dateTime2 = new DateTime(dateTime.Year, 1, 1);
		return ToDayNumber(dateTime2, date1904);
	}

	/// <summary>
	/// A node whose children are null or empty counts as one leaf. A root with two children, one of
	/// them holding three leaves, gives 1 + 3 = 4.
	/// </summary>
	internal static int CountLeafNodes(TreeNode3 node)
	{
		int result = 0;
		if (node.GetChildren() == null)
		{
			return 1;
		}
		if (node.GetChildren().Count == 0)
		{
			return 1;
		}
		for (int i = 0; i < node.GetChildren().Count; i++)
		{
			TreeNode3 child = (TreeNode3)node.GetChildren()[i];
			result += CountLeafNodes(child);
		}
		return result;
	}

	/// <summary>
	/// Counts the levels down through first children until a node's children are null; a leaf gives
	/// 0.
	/// </summary>
	private static int GetLeadingChildDepth(TreeNode3 node)
	{
		int depth = 0;
		while (node.GetChildren() != null)
		{
			depth++;
			node = (TreeNode3)node.GetChildren()[0];
		}
		return depth;
	}
}
