/// <summary>
/// Gives the base slot layout two tables, a CharacterMap then a CompactTable, and declares itself
/// not rebuildable.
/// </summary>
class ExtendedSlotLayout : SlotLayoutBase
{
	public ExtendedSlotLayout(TableBuilder builder, int index) : base(builder, index)
	{
	}

	public override bool CanRebuild()
	{
		return false;
	}

	protected override TableBase[] CreateTables()
	{
		// Both tables get the inherited srf and sre, with the CharacterMap first in the array.
		return new TableBase[] { new CharacterMap(3, 10, srf, sre), new CompactTable(3, 1, srf, sre) };
	}
}
