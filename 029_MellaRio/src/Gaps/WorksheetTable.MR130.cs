// Written from its callers for MR130 (TableXmlReader reads the table's style info and totals attributes, TableXmlWriter.2
// writes them): the table's show-* style flags and header/totals getters over the fields WorksheetTable.2 holds.
internal partial class WorksheetTable
{
	internal bool HasHeaderRow()
	{
		return displayHeaderRow;
	}

	internal int GetTotalsRowCount()
	{
		return totalsRowCount;
	}

	// No field of its own: the "totals row shown" flag is the one TableXmlWriter.2 writes from IsAutoFilterEnabled
	// (guess; see report).
	internal void SetTotalsRowShown(bool value)
	{
		autoFilterEnabled = value;
	}

	internal bool GetShowFirstColumn()
	{
		return displayFirstColumn;
	}

	internal void SetShowFirstColumn(bool value)
	{
		displayFirstColumn = value;
	}

	internal bool GetShowLastColumn()
	{
		return displayLastColumn;
	}

	internal void SetShowLastColumn(bool value)
	{
		displayLastColumn = value;
	}

	internal bool GetShowRowStripes()
	{
		return showRowStripes;
	}

	internal void SetShowRowStripes(bool value)
	{
		showRowStripes = value;
	}

	internal bool GetShowColumnStripes()
	{
		return showColumnStripes;
	}

	internal void SetShowColumnStripes(bool value)
	{
		showColumnStripes = value;
	}
}
