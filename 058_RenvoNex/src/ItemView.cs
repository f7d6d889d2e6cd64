using RenvoNex;

/// <summary>
/// Every member reads the entry at the table's CurrentIndex at call time, so the view follows the
/// table's cursor rather than one fixed entry.
/// </summary>
internal struct ItemView
{
	private PageTable pageTable;

	internal int Position() => pageTable.CurrentIndex;

	internal bool IsDeleted() => pageTable.Entries[pageTable.CurrentIndex].yjw();

	internal bool IsHidden() => pageTable.Entries[pageTable.CurrentIndex].yjx();

	internal bool IsMarked() => pageTable.Entries[pageTable.CurrentIndex].yjy();

	internal bool IsReadOnly() => pageTable.Entries[pageTable.CurrentIndex].yjz();

	internal bool IsDraft() => pageTable.Entries[pageTable.CurrentIndex].yke();

	internal bool IsRecent() => pageTable.Entries[pageTable.CurrentIndex].ykd();

	internal ushort Uid() => pageTable.Entries[pageTable.CurrentIndex].yjq;

	/// <summary>
	/// The stored yjr value is returned as a char.
	/// </summary>
	internal char Separator() => (char)pageTable.Entries[pageTable.CurrentIndex].yjr;

	internal bool IsUntitled() => !pageTable.Entries[pageTable.CurrentIndex].yju.jzt();

	internal PageTable.KeyAccessor Keywords() => new PageTable.KeyAccessor(pageTable);

	internal bool HasNoExtras() => !pageTable.Entries[pageTable.CurrentIndex].yjv.jzt();

	internal PageTable.ValueAccessor Headers() => new PageTable.ValueAccessor(pageTable);

	/// <summary>
	/// Writes to whatever entry is current now, not the one current when the view was made.
	/// </summary>
	internal void Update(PageTable.EntryKind kind)
	{
		pageTable.Entries[pageTable.CurrentIndex].ykb(kind);
	}

	internal ItemView(PageTable table)
	{
		pageTable = table;
	}
}
