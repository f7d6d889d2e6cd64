/// <summary>
/// Answers threshold questions about the count an IResultSource reports, such as whether it has any
/// results or at least two.
/// </summary>
class ResultCheck
{
	public ResultCheck(IResultSource source)
	{
		this.source = source;
	}

	public bool HasAny()
	{
		return this.source.GetCount() > 0L;
	}

	public bool HasAtLeastTwo()
	{
		return this.HasAtLeast(2);
	}

	public bool HasAtLeast(int count)
	{
		return this.source.GetCount() >= (long)count;
	}

	private IResultSource source;
}
