/*
 * Transfers a worksheet's layout settings and auto-filter selections between the sheet and a plain
 * record. Save writes Info into the sheet's cell layout and rebuilds the auto-filter from Entries.
 * Load reads the same values back into a new record. ParseKind and FormatKind map script names to
 * the byte codes 0 to 3 in both directions.
 */
using System;
using System.Collections;

internal partial class SeriesRecord
{
	internal NumericEntry Info;

	/// <summary>
	/// Starts as an empty list, so a loaded record without filters still has a non-null Entries.
	/// </summary>
	internal ArrayList Entries = new ArrayList();

	internal static byte ParseKind(string kind)
	{
		switch (kind)
		{
            case theme.SCRIPT_HEBR:
                return 3;
            case theme.SCRIPT_ARAB:
                return 2;
            case theme.SCRIPT_JPAN:
                return 0;
            case theme.SCRIPT_HANS:
                return 1;
        }
		// Unknown or null names fall back to 3, the same code FormatKind turns back into
		// SCRIPT_HEBR.
		return 3;
	}

	internal static string FormatKind(byte kind)
	{
		switch (kind)
		{
		case 0:
			return theme.SCRIPT_JPAN;
		case 1:
			return theme.SCRIPT_HANS;
		case 2:
			return theme.SCRIPT_ARAB;
		// Any code above 2 maps back to SCRIPT_HEBR.
		default:
			return theme.SCRIPT_HEBR;
		}
	}

	internal void Save(Worksheet2 sheet)
	{
		int row;
		int column;
		if (this.Info != null)
		{
			LineLayout layout = sheet.Cells();
			string caption = this.Info.Caption.ToLower();
			if (caption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
				|| caption == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				sheet.SetPrinting(true);
			}

			layout.SetAlignment(SeriesRecord.ParseKind(this.Info.Symbol));
			if (this.Info.Format != null)
			{
				FormatDetector.ParseCellAddress(this.Info.Format, out row, out column);
				layout.SetLeftEdge(row);
				layout.SetTopEdge(column);
			}

			// The casts drop any fraction, so a MinValue of 12.7 is stored as height 12.
			layout.SetHeight((int)this.Info.MinValue);
			layout.SetWidth((int)this.Info.MaxValue);
		}

		if (this.Entries == null)
			return;

		// A new list replaces the sheet's auto-filter even when Entries is empty.
		EntryList7 list = new EntryList7(sheet);
		sheet.SetAutoFilter(list);
        for (int i = 0; i < this.Entries.Count; i++)
        {
            TextRecord4 item = (TextRecord4)this.Entries[i];
            CellSelection selection = new CellSelection(SeriesRecord.ParseKind(item.Name));
            list.Add(selection);
            string label = item.Label;
            if (label == null || label.Length <= 0)
            {
                // An entry with no label still adds a selection, zeroed and holding a single
                // default range.
                selection.Row2 = 0;
                selection.Column2 = 0;
                selection.Index2 = 0;
                selection.Ranges2.Add(default(RangeBounds));
                continue;
            }

            row = 0;
            column = 0;
            // With a null Title the address stays at row 0, column 0.
            if (item.Title != null)
                FormatDetector.ParseCellAddress(item.Title, out row, out column);

            selection.Row2 = row;
            selection.Column2 = column;
            selection.Index2 = item.Flags;
            string[] parts = label.Split(' ');
            for (int j = 0; j < parts.Length; j++)
            {
                string text = parts[j].Trim();
                // Repeated spaces give empty tokens that are skipped, so "A1:B2  C3" yields two
                // ranges.
                if (text.Length <= 0)
                    continue;

                RangeBounds range = EnumTextConverter2.ParseRange(text);
                selection.Ranges2.Add(range);
            }
        }
    }

    internal static SeriesRecord Load(Worksheet2 sheet)
	{
		SeriesRecord record = new SeriesRecord();
		// Info is filled only when the sheet has current cells; otherwise it stays null and Save
		// skips the layout.
		if (sheet.CurrentCells() != null)
		{
			LineLayout layout = sheet.Cells();
			NumericEntry entry = new NumericEntry();
			record.Info = entry;
			entry.Symbol = SeriesRecord.FormatKind(layout.GetAlignment());
			entry.Caption = sheet.IsPrinting()
				? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
				: MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			entry.Format = FormatDetector.FormatCellAddress(layout.GetLeftEdge(), layout.GetTopEdge());
			entry.MinValue = layout.GetHeight();
			entry.MaxValue = layout.GetWidth();
		}

        if (sheet.AutoFilter() == null)
            return record;

        if (sheet.AutoFilter().Count == 0)
			return record;

		record.Entries = new ArrayList();
		for (int i = 0; i < sheet.AutoFilter().Count; i++)
		{
            CellSelection selection = (CellSelection)sheet.AutoFilter()[i];
            TextRecord4 item = new TextRecord4();
            record.Entries.Add(item);
            item.Title = FormatDetector.FormatCellAddress(selection.Row2, selection.Column2);
            item.Flags = selection.Index2;
            // All ranges, from index 0 to Count, are joined into the single label string that Save
            // splits again.
            item.Label = EnumTextConverter2.JoinRangeWithSeparator(selection.Ranges2, 0, selection.Ranges2.Count);
            item.Name = SeriesRecord.FormatKind(selection.Kind2);
        }

        return record;
	}
}
