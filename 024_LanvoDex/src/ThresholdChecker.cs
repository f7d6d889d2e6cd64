/// <summary>
/// Checks collection.amfg() against thresholds: HasAny wants it positive, and HasAtLeast wants at
/// least two by default.
/// </summary>
internal class ThresholdChecker
{
	private Collection collection;

	public ThresholdChecker(Collection collection)
	{
		this.collection = collection;
	}

	public bool HasAny()
	{
		return collection.amfg() > 0;
	}

	public bool HasAtLeast()
	{
		return HasAtLeast(2);
	}

	public bool HasAtLeast(int count)
	{
		return collection.amfg() >= count;
	}
}
