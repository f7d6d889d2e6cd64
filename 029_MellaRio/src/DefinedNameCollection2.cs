/// <summary>
/// Keeps workbook-level named values. Each Add method checks only that the name is non-empty, then
/// appends a visible entry whose id comes from NextId. AddReference also reads the referenced
/// cell's display text as the visible value. It then appends a hidden companion holding the
/// reference string, linked by setting bit 0x1000000 on the visible entry's flags. That link is how
/// TableEntry.GetResolvedText and RemoveEntryAt find the companion.
/// </summary>
internal class DefinedNameCollection2 : EntryCollection7
{
	private const int FirstId = 1;

	private WorkbookContext context;

	internal DefinedNameCollection2(WorkbookContext context)
	{
		this.context = context;
	}

	internal TableEntry AddObjectValue(string name, object value)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		return Add(EntryKind.Custom, NextId(), name, value, false);
	}

	public TableEntry AddStringValue(string name, string value)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		return Add(EntryKind.Custom, NextId(), name, value, false);
	}

	public TableEntry AddIntValue(string name, int value)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		return Add(EntryKind.Custom, NextId(), name, value, false);
	}

	public TableEntry AddDateValue(string name, System.DateTime value)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		return Add(EntryKind.Custom, NextId(), name, value, false);
	}

	public TableEntry AddBoolValue(string name, bool value)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		return Add(EntryKind.Custom, NextId(), name, value, false);
	}

	public TableEntry AddDoubleValue(string name, double value)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		return Add(EntryKind.Custom, NextId(), name, value, false);
	}

	public TableEntry AddReference(string name, string reference)
	{
		Utilities.RequireNonEmpty(name, "\u0011\u0001\u0000\u0003\b\u0017/\u001c\u000f");
		CellRecord record = context.rft().ouo(reference);
		// The text stays empty when the reference does not resolve to a valid record with a range,
		// or when the range's first cell is absent.
		string text = "";
		if (record != null && record.IsValid())
		{
			CellRange6 range = record.GetRange();
			if (range != null)
			{
				Cell cell = range.SheetData().jvi().GetCell(range.FirstColumn, range.FirstRow);
				if (cell != null)
				{
					text = cell.DisplayText();
				}
			}
		}
		TableEntry entry = Add(EntryKind.Custom, NextId(), name, text, false);
		// Example: visible flags 5 give companion flags 0x1000005, whose BaseFlags is 5 and so
		// matches the visible entry.
		int num = entry.Flags | 0x1000000;
		name = "\u0015\u000b\u0012" + entry.Flags + "\u0015\u000b\u0012" + num;
		Add(EntryKind.Custom, num, name, reference, true);
		return entry;
	}

	private int NextId()
	{
		// NextId takes the maximum of BaseFlags, so a companion, which shares its parent's base,
		// never raises the id. An empty collection yields 2, and entries 2 and 3 yield 4.
		int num = 1;
		foreach (TableEntry entry in this)
		{
			num = System.Math.Max(num, entry.BaseFlags);
		}
		return num + 1;
	}
}
