/// <summary>
/// Bundles optimizer settings, bounds, a Counter2 and a SearchableTable, all created at
/// construction; the accessors return those same instances, so a change made by one caller is seen
/// by all.
/// </summary>
internal class TableBuildContext
{
	private OptimizerSettings settings;

	private BoundsInfo bounds;

	private Counter2 position;

	private SearchableTable block;

	public TableBuildContext(bool flag)
	{
		this.settings = new OptimizerSettings();
		this.bounds = new BoundsInfo();
		this.position = new Counter2();
		this.block = new SearchableTable();
	}

	public OptimizerSettings Sink()
	{
		return this.settings;
	}

	public BoundsInfo Table()
	{
		return this.bounds;
	}

	public Counter2 Position()
	{
		return this.position;
	}

	public SearchableTable Block()
	{
		return this.block;
	}
}
