/*
 * Builds an axis's grouping from the page's cached entry list and checks the axis settings for
 * grouping. BuildGroups picks the primary or secondary list by axis mode and trims it. It turns
 * the entries into integer serials, or rebuilds default entries when the list is empty or holds an
 * unusable unlocked entry. It then writes each series point's scale factor, sets axis bounds from
 * the smallest and largest serial, and refills the axis values with stepped keys. ToNumericValue
 * does every value conversion, and ValidateCriteria throws ArgumentException on inconsistent
 * settings.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ArrayConstantReader
{
	private static void BuildGroups(Canvas canvas, LogarithmicAxis axis, Rectangle bounds, PatternKind2 pattern, SegmentCollection segments, bool forceLayout)
	{
		int stringKey = 12;
		PagePreview xlctexdat = axis.Owner2();
		ArrayList keys = axis.values;
		ArrayList arraylist;
		if (axis.Mode2() != 0)
		{
			arraylist = xlctexdat.PageListHost().SecondaryList;
		}
		else
		{
			arraylist = xlctexdat.PageListHost().PrimaryList;
		}
		// num caps the cached list, which is trimmed from the end down to this length before any
		// entry is read.
		int num = MaxGroupWidth(segments.Items);
		bool flag = false;
		if (arraylist.Count == 0)
		{
			flag = true;
		}
		ArrayList arraylist2 = new ArrayList();
		if (arraylist.Count > 0)
		{
			while (arraylist.Count > num)
			{
				arraylist.RemoveAt(arraylist.Count - 1);
			}
			for (int num7 = 0; num7 < arraylist.Count; num7++)
			{
				IValueHolder xldaterdata = (IValueHolder)arraylist[num7];
				// A matching entry is removed and the index is stepped back, so the entry that
				// shifts into this slot is still read.
				if (xldaterdata.GetValue() != null && xldaterdata.GetValue().ToString().Equals(RecordTableEnumerator.b("", stringKey)))
				{
					arraylist.RemoveAt(num7);
					num7--;
					continue;
				}
				// Non-negative serials are kept. A negative result from an unlocked entry throws
				// away both lists and forces the default rebuild. A negative result from a locked
				// entry stays in the cache, but its number is not collected.
				int num3 = ToNumericValue(xldaterdata.GetValue(), axis.Owner2().IsDirty());
				if (num3 >= 0)
				{
					arraylist2.Add(num3);
				}
				else if (!xldaterdata.IsLocked())
				{
					flag = true;
					arraylist2.Clear();
					arraylist.Clear();
					break;
				}
			}
		}
		if (flag)
		{
			string text;
			if (axis.Kind() == ValueRange.Days)
			{
				text = RecordTableEnumerator.b("", stringKey);
			}
			else if (axis.Kind() == ValueRange.Months)
			{
				text = RecordTableEnumerator.b("", stringKey);
			}
			else
			{
				text = RecordTableEnumerator.b("", stringKey);
			}
			// With num = 3, this adds disabled nodes numbered 1, 2 and 3 with the same name, and
			// serials 1, 2 and 3.
			for (int num2 = 1; num2 <= num; num2++)
			{
				ModelNode sourcecache = new ModelNode(null, num2);
				sourcecache.IsEnabled(false);
				sourcecache.SetName(text);
				arraylist.Add(sourcecache);
				arraylist2.Add(num2);
			}
		}
		for (int num5 = 0; num5 < segments.Count; num5++)
		{
			ChartSeries2 series = segments.SegmentAt(num5);
			// Samples are matched to cache entries by position, and positions with no sample are
			// skipped.
			for (int num8 = 0; num8 < arraylist.Count; num8++)
			{
				LayoutNode node = series.Points().GetSample(num8);
				if (node != null)
				{
					ModelNode cachevalue = (ModelNode)arraylist[num8];
					int num10 = ToNumericValue(cachevalue.GetValue(), axis.Owner2().IsDirty());
					node.SetScaleFactor(num10);
				}
			}
		}
		// The sorted copy gives the smallest serial at index 0 and the largest at the end, and
		// these feed the offset and bottom margin below.
		ArrayList sorted = new ArrayList();
		sorted.AddRange(arraylist2);
		sorted.Sort();
		if (axis.CenterVertically())
		{
			axis.Offset(LabelRenderer.TruncateToUnit(axis.Kind(), (int)sorted[sorted.Count - 1], xlctexdat.IsDirty()));
		}
		if (axis.PrintComments())
		{
			axis.BottomMargin(LabelRenderer.TruncateToUnit(axis.Kind(), (int)sorted[0], xlctexdat.IsDirty()));
		}
		if (axis.ShowGridLines())
		{
			ValueRange dataType = DetectGroupUnit(sorted, xlctexdat.IsDirty());
			axis.Kind(dataType);
		}
		// LayoutText runs after the bounds are set and before the margins are read back as the
		// first and last key.
		LayoutText(canvas, axis, bounds, pattern, forceLayout, flag);
		int beginNum = (int)axis.BottomMargin();
		int endNum = (int)axis.LeftMargin();
		int minNum = beginNum;
		// The keys run from beginNum up to endNum inclusive. For example, with beginNum 10, endNum
		// 30 and a step that adds 10, they are 10, 20 and 30.
		keys.Clear();
		keys.Add(beginNum);
		minNum = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), minNum, xlctexdat.IsDirty());
		while (endNum - minNum >= 0)
		{
			keys.Add(minNum);
			minNum = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), minNum, xlctexdat.IsDirty());
		}
	}

	/// <summary>
	/// Compares each pair of neighbouring sorted serials as dates. A gap under 28 days gives Days,
	/// and Days then stays. A gap under a year gives Months only while the result is still Years.
	/// For Jan 1 to Mar 1, the 59-day gap gives Months. With fewer than two values, the result is
	/// Years.
	/// </summary>
	private static ValueRange DetectGroupUnit(IList values, bool isDirty)
	{
		ValueRange result = ValueRange.Years;
		int num = 28;
		for (int num2 = 0; num2 < values.Count - 1; num2++)
		{
			DateTime now = LabelRenderer.SerialToDate((int)values[num2], isDirty);
			DateTime maxDate = LabelRenderer.SerialToDate((int)values[num2 + 1], isDirty);
			if (now.AddDays(num) > maxDate)
			{
				result = ValueRange.Days;
			}
			else if (now.AddYears(1) > maxDate && result == ValueRange.Years)
			{
				result = ValueRange.Months;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns -10000 for null or for a value ParseIntOrDefault cannot turn into a number. Booleans
	/// give 0 or 1, doubles are rounded by Convert.ToInt32, and dates become serials through
	/// DateToSerial with the same flag.
	/// </summary>
	internal static int ToNumericValue(object value, bool isDirty)
	{
		int missing = -10000;
		if (value == null)
		{
			return missing;
		}
		TypeCode code = Type.GetTypeCode(value.GetType());
		switch (code)
		{
		case TypeCode.Boolean:
		case TypeCode.Int32:
		case TypeCode.Double:
			return Convert.ToInt32(value);
		case TypeCode.DateTime:
		{
			DateTime datetime = Convert.ToDateTime(value);
			return LabelRenderer.DateToSerial(datetime, isDirty);
		}
		default:
			return RenderHelpers.ParseIntOrDefault(value, missing);
		}
	}

	/// <summary>
	/// Each failed check throws ArgumentException with the message built from key 3.
	/// </summary>
	private static void ValidateCriteria(LogarithmicAxis axis)
	{
		int stringKey = 3;
		if (!axis.PrintComments())
		{
			if (axis.BottomMargin() < 0.0)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			if (!axis.CenterVertically() && axis.BottomMargin() > axis.LeftMargin())
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
		}
		if (!axis.CenterVertically() && axis.LeftMargin() < 0.0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
		}
		// The ValueRange values are compared by their enum order. When this test holds, the
		// matching flag is turned off and its checks below are skipped.
		if (axis.TopMargin() > 0.0 && axis.PaperSize() >= axis.Kind())
		{
			axis.FitToPageEnabled(false);
		}
		if (axis.RightMargin() > 0.0 && axis.PaperSource() >= axis.Kind())
		{
			axis.ShowGridlinesEnabled(false);
		}
		if (!axis.PrintGridlines())
		{
			if (axis.TopMargin() <= 0.0)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			if (axis.Kind() == ValueRange.Months && axis.PaperSize() == ValueRange.Days)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			if (axis.Kind() == ValueRange.Years && (axis.PaperSize() == ValueRange.Days || axis.PaperSize() == ValueRange.Months))
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
		}
		if (!axis.DraftQuality())
		{
			if (axis.RightMargin() <= 0.0)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			if (axis.Kind() == ValueRange.Months && axis.PaperSource() == ValueRange.Days)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			if (axis.Kind() == ValueRange.Years && (axis.PaperSource() == ValueRange.Days || axis.PaperSource() == ValueRange.Months))
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
		}
		if (!axis.PrintGridlines() && !axis.DraftQuality())
		{
			// Both steps start from serial 1, and the step built from PaperSize and TopMargin must
			// not land before the one built from PaperSource and RightMargin.
			int num = LabelRenderer.AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), 1, axis.Owner2().IsDirty());
			if (num < LabelRenderer.AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), 1, axis.Owner2().IsDirty()))
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
		}
	}
}
