/// <summary>
/// Pairs a settable name with a settable ChartValueSeries target.
/// </summary>
internal class NamedAction2
{
	private string name;

	private ChartValueSeries target;

	public string Name
	{
		get { return name; }
		set { name = value; }
	}

	public ChartValueSeries Target
	{
		get { return target; }
		set { target = value; }
	}
}
