/*
 * Helpers for laying out chart axis labels. They pick a label interval for multi-level category
 * labels, decide whether labels are skipped or rotated, measure label blocks, and work out
 * half-label offsets at the axis ends. They also format tick values and do date arithmetic on
 * serial numbers in day, month or year units. Every method is static and keeps no state of its
 * own. The date helpers all go through ToDateValue and ToSerialNumber with the same 1904 flag, so
 * a serial number converted to a date and back stays consistent.
 */
using System;
using System.Collections;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisGridPainter
{
	/// <summary>
	/// Counts empty labels before the first non-empty label as leadingWidth and empty labels after
	/// it as gapWidth. The result is the smallest step found, and it falls back to 1 when labels
	/// are single-level, there is only one label, a step is 1 or less, or no step was ever
	/// computed.
	/// </summary>
	private static int ComputeLeadingOffset(AxisScale3 scale)
	{
		ArrayList list;
		bool multiLevel;

		PageRenderer2 renderer = scale.GetRenderer();
		if (scale.GetMode() == ScaleMode.Category)
		{
			list = renderer.Sheets().GetPrimaryLabels();
			// The label list on the renderer's Sheets object is reset before the multi-level
			// check, so this reset runs on every call, including calls that return 1 early.
			renderer.Sheets().ResetPrimaryLabels();
			multiLevel = renderer.Sheets().PrimaryMultiLevel;
		}
		else
		{
			list = renderer.Sheets().GetSecondaryLabels();
			renderer.Sheets().ResetSecondaryLabels();
			multiLevel = renderer.Sheets().SecondaryMultiLevel;
		}

		if (!multiLevel)
			return 1;
		if (list.Count == 1)
			return 1;

		int step;
		int minStep = Int32.MaxValue;
		float leadingWidth = 0.0f;
		float gapWidth = 0.0f;
		bool initial = true;

		for (int i = 0; i < list.Count; i++)
		{
			LabelItem item = (LabelItem)list[i];

			if (item.GetText() == null || item.GetText().Equals(""))
			{
				if (initial)
					leadingWidth++;
				else
					gapWidth++;
				continue;
			}

			if (initial)
			{
				// A non-empty first label has no empty labels in front of it, so 100 is used as
				// the leading width; the gap/2 side of the minimum below then decides the step.
				if (i == 0)
					leadingWidth = 100f;
				if (!(leadingWidth > 0f))
					return 1;
				initial = false;
				continue;
			}

			// Both widths collapse to min(leading, gap/2) and the step is that value doubled plus
			// one, rounded up. For labels "A", "", "", "B": "A" sets leading to 100, the two
			// blanks make gap 2, and "B" gives min(100, 1) = 1, so the step is RoundUp(3) = 3.
			float hfWidth = leadingWidth < gapWidth / 2f ? leadingWidth : gapWidth / 2f;
			gapWidth = hfWidth;
			leadingWidth = gapWidth;
			step = GeometryHelper2.RoundUp(leadingWidth + 1f + gapWidth);
			if (step <= 1)
				return 1;
			if (step < minStep)
				minStep = step;
		}

		if (minStep == Int32.MaxValue)
			return 1;
		return minStep;
	}

	/// <summary>
	/// The order of checks matters. Value and Series axes, and the ConeStacked and Horizontal3D
	/// kinds, return true before rotation is looked at. After that, auto rotation, a non-zero
	/// rotation, HorizontalCylinder or Cone return false.
	/// </summary>
	internal static bool ShouldSkipCell(AxisScale3 scale, DataSeries2 series)
	{
		if (!scale.HasLabels())
			return false;
		if (scale.GetOrientation() == Orientation.None)
			return false;
		if (scale.GetMode() == ScaleMode.Value)
			return true;
		if (scale.GetMode() == ScaleMode.Series)
			return true;
		if (series.GetKind() == TokenKind5.ConeStacked)
			return true;
		if (series.GetKind() == TokenKind5.Horizontal3D)
			return true;
		if (scale.HasAutoRotation())
			return false;
		if (scale.GetLabelStyle().GetRotation() != 0)
			return false;
		if (series.GetKind() == TokenKind5.HorizontalCylinder)
			return false;
		if (series.GetKind() == TokenKind5.Cone)
			return false;
		return true;
	}

	/// <summary>
	/// Returns true only for a Category or Date axis with auto rotation that is not skipped and not
	/// a HorizontalCylinder or Cone, and whose rotation is neither 0 nor ±90 degrees.
	/// </summary>
	internal static bool IsCellRotated(AxisScale3 scale, DataSeries2 series)
	{
		if (!scale.HasLabels())
			return false;
		if (scale.GetOrientation() == Orientation.None)
			return false;
		if (ShouldSkipCell(scale, series))
			return false;
		if (scale.GetMode() != ScaleMode.Category && scale.GetMode() != ScaleMode.Date)
			return false;
		if (!scale.HasAutoRotation())
			return false;
		if (series.GetKind() == TokenKind5.HorizontalCylinder)
			return false;
		if (series.GetKind() == TokenKind5.Cone)
			return false;
		if (Math.Abs(scale.GetLabelStyle().GetRotation()) == 90)
			return false;
		if (scale.GetLabelStyle().GetRotation() == 0)
			return false;
		return true;
	}

	/// <summary>
	/// Width and height are the largest found over the items, each taken on its own, so the result
	/// can be wider and taller than any single label. With no items the result is 0 × 0.
	/// </summary>
	internal static System.Drawing.Size MeasureTextBlock(Canvas fm, IList items, int rotation, LabelStyle style, System.Drawing.SizeF currWidth)
	{
		LabelItem item;
		System.Drawing.Size size;

		int currHeight = 0;
		int maxWidth = 0;

		PageRenderer2 renderer = style.GetScale().GetRenderer();

		// currWidth is a SizeF value parameter, so adding 4 to the layout width changes only the
		// local copy and not the caller's size.
		currWidth.Width += 4f;
		for (int index = 0; index < items.Count; index++)
		{
			item = (LabelItem)items[index];

			string value = CellTextRenderer.FormatValue(renderer.PrintOptions(), item.GetText(), item.GetNumberFormat(), item.IsSourceLinked());
			size = TextMeasurer2.MeasureString(fm, value, rotation, style.GetFont(), currWidth, Alignment4.Center, Alignment4.Center);

			if (size.Width > maxWidth)
			{
				maxWidth = size.Width;
			}
			if (size.Height > currHeight)
			{
				currHeight = size.Height;
			}
		}

		int width = maxWidth;
		int height = currHeight;

		return new Size(width, height);
	}

	/// <summary>
	/// Only the first and last tick labels are measured. Half the width of each (horizontal axis)
	/// or half the height (vertical axis), by integer division, becomes the leading or trailing
	/// offset. With a single tick, both offsets come from the same label.
	/// </summary>
	internal static void PositionCellText(Canvas fm, AxisScale3 rec, DataSeries2 cf, bool horiz)
	{
		if (rec.GetOrientation() == Orientation.None)
			return;

		PageRenderer2 renderer = rec.GetRenderer();
		DataPoint fo = cf.GetDataPoints().GetItem(0);
		TokenKind5 kind = cf.GetKind();
		LabelStyle labelStyle = rec.GetLabelStyle();
		string label = fo.GetNumberFormat();
		bool sourceLinked = fo.IsSourceLinked();
		bool useSeriesFormat = false;

		if (labelStyle.ShowsSeriesFormat() && fo != null)
		{
			useSeriesFormat = true;
		}

		int leading = 0;
		int trailing = 0;

		for (int index = 0; index < rec.TickValues.Count; index++)
		{
			if (index != 0 && index != rec.TickValues.Count - 1)
				continue;

			string formatText = "";
			// The tick is scaled by the display unit, so tick 5 with exponent 3 is formatted as
			// 5000.
			double val = (double)rec.TickValues[index] * Math.Pow(10, (int)rec.GetDisplayUnit().GetExponent());

			if (useSeriesFormat)
			{
				if (LayoutSolver.IsControlKey(kind))
				{
					label = RecordTableEnumerator.GetString("", 11);
				}
				formatText = CellTextRenderer.FormatValue(renderer.PrintOptions(), val, label, sourceLinked);
			}
			else
			{
				formatText = FormatCellValue(rec, val);
			}

			Size size;
			size = TextMeasurer2.MeasureString(rec.GetRenderer().GetRenderContext(), formatText, labelStyle.GetRotation(), labelStyle.GetFont(), rec.GetRenderer().HeaderAccess().Bounds.Size, Alignment4.Center, Alignment4.Center);

			if (index == 0)
			{
				if (horiz)
					leading = size.Width / 2;
				else
					leading = size.Height / 2;
			}
			if (index == rec.TickValues.Count - 1)
			{
				if (horiz)
					trailing = size.Width / 2;
				else
					trailing = size.Height / 2;
			}
		}

		// On a reversed axis the last tick is drawn at the leading end, so the two offsets trade
		// places.
		if (rec.IsReverseOrder())
		{
			int swap = leading;
			leading = trailing;
			trailing = swap;
		}

		rec.LeadingOffset = leading;
		rec.TrailingOffset = trailing;
	}

	internal static DateTime ToDateValue(double value, bool date1904)
	{
		return GeometryHelper2.ConvertDate(value, date1904);
	}

	internal static int ToSerialNumber(DateTime date, bool date1904)
	{
		return (int)GeometryHelper2.ConvertDate(date, date1904);
	}

	/// <summary>
	/// On a date category axis, the value is rounded to an int serial number and the renderer's
	/// IsPrintable result is passed as the 1904 flag. Other axes pass the value and the linked flag
	/// straight to CellTextRenderer.
	/// </summary>
	internal static string FormatCellValue(AxisScale3 scale, object value)
	{
		string format = scale.GetLabelStyle().GetNumberFormat();
		bool linked = scale.GetLabelStyle().IsFormatLinked();
		string result = "";

		if ((scale.GetMode() == ScaleMode.Category || scale.GetMode() == ScaleMode.Date)
			&& scale.GetCategoryType() == Orientation2.Date)
		{
			DateTime date = ToDateValue(Convert.ToInt32(value), scale.GetRenderer().IsPrintable());

			if (format != "")
			{
				try
				{
					// The formatted string is thrown away. The call only tests whether the format
					// is usable, and a throw switches to the fallback format for the base unit.
					date.ToString(format);
				}
				catch
				{
					if (scale.GetBaseUnit() == ScaleInfo.Days)
					{
						format = RecordTableEnumerator.GetString("", 10);
					}
					else if (scale.GetBaseUnit() == ScaleInfo.Months)
					{
						format = RecordTableEnumerator.GetString("", 10);
					}
					else
					{
						format = RecordTableEnumerator.GetString("", 10);
					}
				}
			}
			else if (scale.GetBaseUnit() == ScaleInfo.Days)
			{
				format = RecordTableEnumerator.GetString("", 10);
			}
			else if (scale.GetBaseUnit() == ScaleInfo.Months)
			{
				format = RecordTableEnumerator.GetString("", 10);
			}
			else
			{
				format = RecordTableEnumerator.GetString("", 10);
			}

			result = ValueFormatter2.FormatWithEngine(scale.GetRenderer().PrintOptions(), date, format);
			return result;
		}

		result = CellTextRenderer.FormatValue(scale.GetRenderer().PrintOptions(), value, format, linked);
		return result;
	}

	/// <summary>
	/// Days gives the raw serial difference. Months counts calendar month boundaries and ignores
	/// the day, so 31 January to 1 February counts as 1. Any other unit gives the difference in
	/// years.
	/// </summary>
	internal static int CountMonthsBetween(ScaleInfo unit, int end, int start, bool date1904)
	{
		int count;
		DateTime endDate = ToDateValue(end, date1904);
		DateTime startDate = ToDateValue(start, date1904);

		if (unit == ScaleInfo.Days)
		{
			count = end - start;
		}
		else if (unit == ScaleInfo.Months)
		{
			count = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
		}
		else
		{
			count = endDate.Year - startDate.Year;
		}

		return count;
	}

	/// <summary>
	/// Like CountMonthsBetween, but a partial month or year adds one. For example, 15 March 2020 to
	/// 20 May 2021 in years is 1, plus 1 because May is later than March, giving 2.
	/// </summary>
	internal static int CountYearsBetween(ScaleInfo unit, int end, int start, bool date1904)
	{
		int count;
		DateTime endDate = ToDateValue(end, date1904);
		DateTime startDate = ToDateValue(start, date1904);

		if (unit == ScaleInfo.Days)
		{
			count = end - start;
		}
		else if (unit == ScaleInfo.Months)
		{
			count = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
			if (endDate.Day - startDate.Day > 0)
				count++;
		}
		else
		{
			count = endDate.Year - startDate.Year;
			if (endDate.Month - startDate.Month > 0)
				count++;
			else if (endDate.Day - startDate.Day > 0)
				count++;
		}

		return count;
	}

	/// <summary>
	/// The step unit is used only when it is not finer than the base unit. A Months base with a
	/// Days step adds months, and a Years base always adds years. AddMonths moves an end-of-month
	/// day back to the last day of the target month, so 31 January plus one month lands at the end
	/// of February.
	/// </summary>
	internal static int AddDateInterval(ScaleInfo baseUnit, ScaleInfo stepUnit, int amount, int start, bool date1904)
	{
		DateTime result;
		DateTime startDate = ToDateValue(start, date1904);

		if (baseUnit == ScaleInfo.Days)
		{
			if (stepUnit == ScaleInfo.Days)
				result = startDate.AddDays(amount);
			else if (stepUnit == ScaleInfo.Months)
				result = startDate.AddMonths(amount);
			else
				result = startDate.AddYears(amount);
		}
		else if (baseUnit == ScaleInfo.Months)
		{
			if (stepUnit == ScaleInfo.Months)
				result = startDate.AddMonths(amount);
			else
				result = startDate.AddYears(amount);
		}
		else
		{
			result = startDate.AddYears(amount);
		}

		return ToSerialNumber(result, date1904);
	}

	/// <summary>
	/// Snaps a serial number back to the first day of its month or year; a Days unit leaves it
	/// unchanged.
	/// </summary>
	internal static int TruncateDate(ScaleInfo unit, int value, bool date1904)
	{
		if (unit == ScaleInfo.Days)
		{
			return value;
		}

		if (unit == ScaleInfo.Months)
		{
			DateTime date = ToDateValue(value, date1904);
			DateTime monthStart = new DateTime(date.Year, date.Month, 1);
			return ToSerialNumber(monthStart, date1904);
		}

		DateTime yearDate = ToDateValue(value, date1904);
		DateTime yearStart = new DateTime(yearDate.Year, 1, 1);
		return ToSerialNumber(yearStart, date1904);
	}

	/// <summary>
	/// Counts leaves recursively, and an entry with null or empty children counts as one leaf. A
	/// root whose children are a leaf and a node with two leaves gives 3.
	/// </summary>
	internal static int CountNestedItems(IEntry entry)
	{
		int count = 0;

		if (entry.GetChildren() == null)
			return 1;
		if (entry.GetChildren().Count == 0)
			return 1;

		for (int index = 0; index < entry.GetChildren().Count; index++)
		{
			count += CountNestedItems(entry.GetChildren()[index]);
		}

		return count;
	}

	/// <summary>
	/// Follows only the first child at each level and stops when GetChildren returns null, so a
	/// label with no children has depth 0.
	/// </summary>
	private static int CountChildLevels(LabelItem item)
	{
		int depth = 0;

		while (item.GetChildren() != null)
		{
			depth++;
			item = (LabelItem)item.GetChildren()[0];
		}

		return depth;
	}
}
