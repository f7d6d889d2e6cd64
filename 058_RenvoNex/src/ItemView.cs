/*
 * Reads and updates the entry at the page table's CurrentIndex. Every accessor looks the entry up
 * again on each call, so moving CurrentIndex changes what this view reports, and Keywords and
 * Headers give accessors over the same table.
 */
using RenvoNex;

internal struct ItemView
{
	private PageTable pageTable;

	internal int Position() => pageTable.CurrentIndex;

	internal bool IsDeleted() => pageTable.Entries[pageTable.CurrentIndex].HasValue();

	internal bool IsHidden() => pageTable.Entries[pageTable.CurrentIndex].HasChildren();

	internal bool IsMarked() => pageTable.Entries[pageTable.CurrentIndex].IsSticky();

	internal bool IsReadOnly() => pageTable.Entries[pageTable.CurrentIndex].IsWide();

	internal bool IsDraft() => pageTable.Entries[pageTable.CurrentIndex].IsLeaf();

	internal bool IsRecent() => pageTable.Entries[pageTable.CurrentIndex].IsHighBit();

	internal ushort Uid() => pageTable.Entries[pageTable.CurrentIndex].KeyHash;

	/// <summary>
	/// The stored LengthByte value is returned as a char.
	/// </summary>
	internal char Separator() => (char)pageTable.Entries[pageTable.CurrentIndex].LengthByte;

	/// <summary>
	/// The result is the negation of KeyRange.IsEmpty, so an entry with any key range reports true;
	/// HasNoExtras below works the same way on ValueRange.
	/// </summary>
	internal bool IsUntitled() => !pageTable.Entries[pageTable.CurrentIndex].KeyRange.IsEmpty;

	internal PageTable.KeyAccessor Keywords() => new PageTable.KeyAccessor(pageTable);

	internal bool HasNoExtras() => !pageTable.Entries[pageTable.CurrentIndex].ValueRange.IsEmpty;

	internal PageTable.ValueAccessor Headers() => new PageTable.ValueAccessor(pageTable);

	/// <summary>
	/// Only the current entry's kind is changed, through SetKind; other entries are left as they
	/// are.
	/// </summary>
	internal void Update(PageTable.EntryKind kind)
	{
		pageTable.Entries[pageTable.CurrentIndex].SetKind(kind);
	}

	internal ItemView(PageTable table)
	{
		pageTable = table;
	}
}
