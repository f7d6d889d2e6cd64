internal partial struct LayoutSolver
{
	/// <summary>
	/// Ticks on the axis are rebuilt from whole-number category values, either taken from the
	/// sheet's labels or generated as 1..maxCount. The steps run in a fixed order. Category values
	/// are written to the points first. Then the automatic minimum, maximum and base unit are set.
	/// Text layout follows, and the major ticks are recomputed last from the final scale.
	/// </summary>
	private static void BuildPivotLayout(Canvas context, AxisScale3 scale, System.Drawing.Rectangle bounds, TokenKind5 kind, SegmentCollection segments, bool vertical)
	{
		PageRenderer2 page = scale.GetPage();
		System.Collections.ArrayList ticks = scale.MajorTicks;
		System.Collections.ArrayList labels;
		// A nonzero axis kind reads the secondary label list, and zero reads the primary one.
		if ((int)scale.AxisKind() != 0)
		{
			labels = page.Sheets().SecondaryLabels();
		}
		else
		{
			labels = page.Sheets().PrimaryLabels();
		}
		int maxCount = MaxChildCount(segments.SeriesList());
		bool generated = false;
		if (labels.Count == 0)
		{
			generated = true;
		}
		System.Collections.ArrayList values = new System.Collections.ArrayList();
		if (labels.Count > 0)
		{
			// Labels past maxCount are dropped from the end, so the label and value lists never
			// outgrow it.
			while (labels.Count > maxCount)
			{
				labels.RemoveAt(labels.Count - 1);
			}
			for (int i = 0; i < labels.Count; i++)
			{
				IEntry entry = (IEntry)labels[i];
				if (entry.GetValue() != null && entry.GetValue().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
				{
					// Decrementing i after RemoveAt keeps the loop on the entry that slid into
					// this index.
					labels.RemoveAt(i);
					i--;
					continue;
				}
				int value = ConvertToInt(entry.GetValue(), scale.GetPage().IsPrintable());
				if (value >= 0)
				{
					values.Add(value);
				}
				else if (!entry.IsEmpty())
				{
					generated = true;
					values.Clear();
					labels.Clear();
					break;
				}
			}
		}
		if (generated)
		{
			string header;
			if (scale.BaseUnit() == ScaleInfo.Days)
			{
				header = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
			}
			else if (scale.BaseUnit() == ScaleInfo.Months)
			{
				header = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
			}
			else
			{
				header = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
			}
			// Generated labels are hidden and numbered from one; with maxCount 3, values becomes
			// 1, 2, 3.
			for (int number = 1; number <= maxCount; number++)
			{
				LabelItem label = new LabelItem(null, (object)number);
				label.SetVisible(false);
				label.SetValue(header);
				labels.Add(label);
				values.Add(number);
			}
		}
		for (int seriesIndex = 0; seriesIndex < segments.Count; seriesIndex++)
		{
			DataSeries2 series = segments.GetSeries(seriesIndex);
			// Points are matched to labels by index, and indexes where the series has no point are
			// skipped.
			for (int pointIndex = 0; pointIndex < labels.Count; pointIndex++)
			{
				DataPoint point = series.Points().GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				LabelItem label = (LabelItem)labels[pointIndex];
				int position = ConvertToInt(label.GetValue(), scale.GetPage().IsPrintable());
				point.SetCategoryValue((double)position);
			}
		}
		// Sorting a copy lets the first and last elements serve as the minimum and maximum.
		System.Collections.ArrayList sorted = new System.Collections.ArrayList();
		sorted.AddRange(values);
		sorted.Sort();
		if (scale.IsMaxAuto())
		{
			scale.SetMaxValue((double)AxisGridPainter.TruncateDate(scale.BaseUnit(), (int)sorted[sorted.Count - 1], page.IsPrintable()));
		}
		if (scale.IsMinAuto())
		{
			scale.SetMinValue((double)AxisGridPainter.TruncateDate(scale.BaseUnit(), (int)sorted[0], page.IsPrintable()));
		}
		if (scale.IsBaseUnitAuto())
		{
			ScaleInfo grouping = GetDateGrouping(sorted, page.IsPrintable());
			scale.SetBaseUnit(grouping);
		}
		// Layout runs after the automatic bounds and base unit are set, so it sees their final
		// values.
		LayoutRotatedText(context, scale, bounds, kind, vertical, generated);
		int minValue = (int)scale.MinValue();
		int maxValue = (int)scale.MaxValue();
		int current = minValue;
		// Ticks start at the minimum and advance by the major interval while they stay at or below
		// the maximum. If each step added 10, a minimum of 100 and a maximum of 125 give 100, 110,
		// 120.
		ticks.Clear();
		ticks.Add(minValue);
		current = AxisGridPainter.AddDateInterval(scale.BaseUnit(), scale.MajorUnitScale(), (int)scale.MajorUnit(), current, page.IsPrintable());
		while (maxValue - current >= 0)
		{
			ticks.Add(current);
			current = AxisGridPainter.AddDateInterval(scale.BaseUnit(), scale.MajorUnitScale(), (int)scale.MajorUnit(), current, page.IsPrintable());
		}
	}

	/// <summary>
	/// Only neighbouring values are compared, so the list must be sorted. The result starts at
	/// Years. Any pair less than 28 days apart sets Days. A pair less than a year apart sets
	/// Months, but only while the result is still Years, so Days is never lowered back to Months.
	/// An empty or one-element list stays Years.
	/// </summary>
	private static ScaleInfo GetDateGrouping(System.Collections.IList values, bool date1904)
	{
		ScaleInfo grouping = ScaleInfo.Years;
		int days = 28;
		for (int i = 0; i < values.Count - 1; i++)
		{
			System.DateTime current = AxisGridPainter.ToDateValue((double)(int)values[i], date1904);
			System.DateTime next = AxisGridPainter.ToDateValue((double)(int)values[i + 1], date1904);
			if (current.AddDays((double)days) > next)
			{
				grouping = ScaleInfo.Days;
			}
			else if (current.AddYears(1) > next && grouping == ScaleInfo.Years)
			{
				grouping = ScaleInfo.Months;
			}
		}
		return grouping;
	}

	internal static int ConvertToInt(object value, bool date1904)
	{
		// Callers treat any negative result as a failed conversion.
		int invalid = -10000;
		if (value == null)
		{
			return invalid;
		}
		System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
		if (typeCode == System.TypeCode.Boolean || typeCode == System.TypeCode.Int32 || typeCode == System.TypeCode.Double)
		{
			// Convert.ToInt32 maps true to 1 and rounds doubles to the nearest even integer at .5,
			// so 2.5 gives 2.
			return System.Convert.ToInt32(value);
		}
		if (typeCode == System.TypeCode.DateTime)
		{
			System.DateTime date = System.Convert.ToDateTime(value);
			return AxisGridPainter.ToSerialNumber(date, date1904);
		}
		// Other types, including strings and other integer types, go through ParseInteger with the
		// same fallback.
		return GeometryHelper2.ParseInteger(value, invalid);
	}

	private static void ValidateOptions(AxisScale3 scale)
	{
		// Fixed bounds must be non-negative, and a fixed minimum may not exceed a fixed maximum.
		if (!scale.IsMinAuto())
		{
			if (scale.MinValue() < 0d)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (!scale.IsMaxAuto() && scale.MinValue() > scale.MaxValue())
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
		}
		if (!scale.IsMaxAuto() && scale.MaxValue() < 0d)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		// A positive major unit whose scale compares at or above the base unit is switched from
		// automatic to fixed before the checks below.
		if (scale.MajorUnit() > 0d && scale.MajorUnitScale() >= scale.BaseUnit())
		{
			scale.SetMajorUnitAuto(false);
		}
		if (scale.MinorUnit() > 0d && scale.MinorUnitScale() >= scale.BaseUnit())
		{
			scale.SetMinorUnitAuto(false);
		}
		if (!scale.IsMajorUnitAuto())
		{
			if (scale.MajorUnit() <= 0d)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			// A fixed unit may not use a finer scale than the base unit, such as Days on a Months
			// axis.
			if (scale.BaseUnit() == ScaleInfo.Months && scale.MajorUnitScale() == ScaleInfo.Days)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (scale.BaseUnit() == ScaleInfo.Years && (scale.MajorUnitScale() == ScaleInfo.Days || scale.MajorUnitScale() == ScaleInfo.Months))
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
		}
		if (!scale.IsMinorUnitAuto())
		{
			if (scale.MinorUnit() <= 0d)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (scale.BaseUnit() == ScaleInfo.Months && scale.MinorUnitScale() == ScaleInfo.Days)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (scale.BaseUnit() == ScaleInfo.Years && (scale.MinorUnitScale() == ScaleInfo.Days || scale.MinorUnitScale() == ScaleInfo.Months))
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
		}
		if (!scale.IsMajorUnitAuto() && !scale.IsMinorUnitAuto())
		{
			// Both fixed steps are measured by adding them to the same start value of 1. The major
			// step must then reach at least as far as the minor step, or an exception is thrown.
			int majorStep = AxisGridPainter.AddDateInterval(scale.BaseUnit(), scale.MajorUnitScale(), (int)scale.MajorUnit(), 1, scale.GetPage().IsPrintable());
			int minorStep = AxisGridPainter.AddDateInterval(scale.BaseUnit(), scale.MinorUnitScale(), (int)scale.MinorUnit(), 1, scale.GetPage().IsPrintable());
			if (majorStep < minorStep)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
		}
	}
}
