/// <summary>
/// Gives each series the entry looked up by its options index in a shared table. Slot 1 is filled
/// at static initialization, so any valid index without its own entry falls back to slot 1.
/// </summary>
internal class TableBackedSeries : ChartElementBase
{
	static TableBackedSeries()
	{
		entryTable = new EntryTable();
		entryTable.SetEntry(1, new SeriesEntry(null, null, null));
	}

	public TableBackedSeries(RenderOptions options) : base(options)
	{
		iog(entryTable.GetEntry(options.agsw()));
	}

	private static readonly EntryTable entryTable;
}
