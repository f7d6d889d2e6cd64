/*
 * Sorts a preview's rows into two lists by axis, maps groups of TokenKind values onto one value
 * per group, and checks the kinds that remain, returning the CellsColor.b result or an empty
 * string. ExportStyles calls ResetStyleRange on all rows before it compares alcz values, and it
 * moves primary rows that differ from the first primary row into the secondary list. ApplyStyles
 * walks the same rows, turning off, clearing or reorienting header bars and scroll ranges for
 * certain kinds. It then hands kind-60 detection to ApplyRangeStyle. SetNumericValue writes a
 * number only when the builder reports BorderStyle7 value 1.
 */
using System;

internal partial struct LayoutEngine
{
	internal static string ExportStyles(SheetPreview preview)
	{
		RowCollection rows = preview.GetRowCollection();
		RowCollection primary = new RowCollection(preview);
		RowCollection secondary = new RowCollection(preview);
		foreach (DataPoint point in rows)
		{
			// Axis 1 rows go to primary and every other axis to secondary, so each row lands in
			// exactly one list at this point.
			if (point.alcy() == (AxisKind)1)
			{
				primary.omh(point);
			}
			else
			{
				secondary.omh(point);
			}
		}
		// With no axis-1 rows the method stops before ResetStyleRange, so no row's kind is
		// remapped.
		if (primary.Count == 0)
		{
			return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15);
		}
		ResetStyleRange(rows);
		DataPoint first = primary.omj(0);
		// Starts at 1 because index 0 is the reference; a mismatching row is retagged with axis 2
		// and added to secondary without being removed from primary. For example, primary kinds
		// [14, 12] leave the 12 row in both lists.
		for (int i = 1; i < primary.Count; i++)
		{
			DataPoint candidate = primary.omj(i);
			if (candidate.alcz() != first.alcz())
			{
				candidate.alcf((AxisKind)2);
				secondary.omh(candidate);
			}
		}
		// Default reference, used only when secondary is empty, in which case the comparison loop
		// below never runs.
		DataPoint reference = new DataPoint(preview, null, (TokenKind)14);
		if (secondary.Count <= 0)
		{
			// No secondary rows, so the column header bar and vertical scroll are switched off and
			// cleared.
			preview.GetColumnHeaderBar().__n4b227777d4dd1fc61c6f884f(false);
			preview.GetColumnHeaderBar().algz().rco("");
			preview.GetVerticalScroll().__n4b227777d4dd1fc61c6f884f(false);
			preview.GetVerticalScroll().algz().rco("");
		}
		else
		{
			reference = secondary.omj(0);
		}
		// Any secondary row whose alcz differs from the first secondary row ends the method with
		// the CellsColor.b result; an empty string means every secondary row matched.
		for (int j = 1; j < secondary.Count; j++)
		{
			DataPoint other = secondary.omj(j);
			if (other.alcz() != reference.alcz())
			{
				return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15);
			}
		}
		return "";
	}

	private static void ResetStyleRange(RowCollection rows)
	{
		foreach (DataPoint point in rows)
		{
			// First writes back the current value, so kinds not listed in the switch, such as 19
			// or 59, keep it unchanged.
			point.__n6b86b273ff34fce19d6b804e(point.__n8527a891e224136950ff32ca());
			TokenKind kind = point.__n8527a891e224136950ff32ca();
			// Each case maps a group onto its lowest member or listed representative. For example,
			// 40 becomes 14, 63 becomes 60 and 48 becomes 35.
			switch (kind)
			{
			case (TokenKind)6:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)6);
				break;
			case (TokenKind)7:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)7);
				break;
			case (TokenKind)8:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)8);
				break;
			case (TokenKind)12:
			case (TokenKind)13:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)12);
				break;
			case (TokenKind)0:
			case (TokenKind)14:
			case (TokenKind)37:
			case (TokenKind)40:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)14);
				break;
			case (TokenKind)1:
			case (TokenKind)15:
			case (TokenKind)38:
			case (TokenKind)41:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)15);
				break;
			case (TokenKind)2:
			case (TokenKind)16:
			case (TokenKind)39:
			case (TokenKind)42:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)16);
				break;
			case (TokenKind)19:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)19);
				break;
			case (TokenKind)20:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)20);
				break;
			case (TokenKind)35:
			case (TokenKind)36:
			case (TokenKind)48:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)35);
				break;
			case (TokenKind)44:
			case (TokenKind)45:
			case (TokenKind)46:
			case (TokenKind)47:
			case (TokenKind)49:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)44);
				break;
			case (TokenKind)57:
			case (TokenKind)58:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)57);
				break;
			case (TokenKind)59:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)59);
				break;
			case (TokenKind)60:
			case (TokenKind)61:
			case (TokenKind)62:
			case (TokenKind)63:
			case (TokenKind)64:
				point.__n6b86b273ff34fce19d6b804e((TokenKind)60);
				break;
			}
		}
	}

	private static void ApplyStyles(SheetPreview preview, RowCollection rowStyles, RowCollection columnStyles)
	{
		RowCollection rows = preview.GetRowCollection();
		foreach (DataPoint point in rows)
		{
			// Every row except kinds 60 and 12 gets AlignmentMode 2, whatever happens in the
			// branches below.
			if (point.alcz() != (TokenKind)60 && point.alcz() != (TokenKind)12)
			{
				point.alcj().ayqi((AlignmentMode)2);
			}
			TokenKind kind = point.alcz();
			// For kinds 35 and 44, the axis decides which header bar and scroll pair is disabled,
			// cleared and given border style 0.
			if (kind == (TokenKind)35 || kind == (TokenKind)44)
			{
				if (point.__n4e07408562bedb8b60ce05c1())
				{
					point.__nef2d127de37b942baad06145(true);
				}
				preview.IsReady(false);
				if (point.alcy() == (AxisKind)1)
				{
					preview.GetRowHeaderBar().__n4b227777d4dd1fc61c6f884f(false);
					preview.GetRowHeaderBar().algz().rco("");
					preview.GetHorizontalScroll().__n4b227777d4dd1fc61c6f884f(false);
					preview.GetHorizontalScroll().algz().rco("");
					preview.GetRowHeaderBar().algo().aarg((BorderStyle7)0);
					preview.GetRowHeaderBar().__n4a44dc15364204a80fe80e90().aarg((BorderStyle7)0);
					preview.GetHorizontalScroll().algo().aarg((BorderStyle7)0);
					preview.GetHorizontalScroll().__n4a44dc15364204a80fe80e90().aarg((BorderStyle7)0);
				}
				else
				{
					preview.GetColumnHeaderBar().__n4b227777d4dd1fc61c6f884f(false);
					preview.GetColumnHeaderBar().algz().rco("");
					preview.GetVerticalScroll().__n4b227777d4dd1fc61c6f884f(false);
					preview.GetVerticalScroll().algz().rco("");
					preview.GetColumnHeaderBar().algo().aarg((BorderStyle7)0);
					preview.GetColumnHeaderBar().__n4a44dc15364204a80fe80e90().aarg((BorderStyle7)0);
					preview.GetVerticalScroll().algo().aarg((BorderStyle7)0);
					preview.GetVerticalScroll().__n4a44dc15364204a80fe80e90().aarg((BorderStyle7)0);
				}
			}
			else if (kind == (TokenKind)57 || kind == (TokenKind)59)
			{
				preview.IsReady(false);
				if (point.alcy() == (AxisKind)1)
				{
					preview.GetRowHeaderBar().algo((Orientation)1);
					preview.GetRowHeaderBar().algz().rco("");
					preview.GetHorizontalScroll().algz().rco("");
					preview.GetRowHeaderBar().algo().aarg((BorderStyle7)0);
					preview.GetRowHeaderBar().__n4a44dc15364204a80fe80e90().aarg((BorderStyle7)0);
				}
				else
				{
					preview.GetColumnHeaderBar().algo((Orientation)1);
					preview.GetColumnHeaderBar().algz().rco("");
					preview.GetVerticalScroll().algz().rco("");
					preview.GetColumnHeaderBar().algo().aarg((BorderStyle7)0);
					preview.GetColumnHeaderBar().__n4a44dc15364204a80fe80e90().aarg((BorderStyle7)0);
				}
			}
		}
		// When the row header bar's alge is set, all rows are checked against it alone and its two
		// flags are copied to the column header bar. The separate row and column lists are then
		// never used.
		if (preview.GetRowHeaderBar().alge)
		{
			ApplyRangeStyle(rows, preview.GetRowHeaderBar());
			preview.GetColumnHeaderBar().algd = preview.GetRowHeaderBar().algd;
			preview.GetColumnHeaderBar().__n5feceb66ffc86f38d952786c(preview.GetRowHeaderBar().__n5feceb66ffc86f38d952786c());
			return;
		}
		ApplyRangeStyle(rowStyles, preview.GetRowHeaderBar());
		ApplyRangeStyle(columnStyles, preview.GetColumnHeaderBar());
	}

	/// <summary>
	/// Returns without change if no row has kind 60, including when rows is empty. A mix of kind 60
	/// and other kinds sets algd. If every row is kind 60, the method calls
	/// __n5feceb66ffc86f38d952786c(false) instead.
	/// </summary>
	private static void ApplyRangeStyle(RowCollection rows, AxisRange range)
	{
		bool hasMatch = false;
		bool hasOther = false;
		foreach (DataPoint point in rows)
		{
			if (point.alcz() == (TokenKind)60)
			{
				hasMatch = true;
			}
			else
			{
				hasOther = true;
			}
		}
		if (!hasMatch)
		{
			return;
		}
		if (hasOther)
		{
			range.algd = true;
		}
		else
		{
			range.__n5feceb66ffc86f38d952786c(false);
		}
	}

	private static void SetNumericValue(PathBuilder builder, int value)
	{
		// Builders reporting any style other than BorderStyle7 1 are left untouched.
		if (builder.__nd4735e3a265e16eee03f5971() != (BorderStyle7)1)
		{
			return;
		}
		NumberCell cell = builder.aarf();
		// The int is widened to double. For example, 7 is stored as 7.0.
		cell.__n5feceb66ffc86f38d952786c((double)value);
	}
}
