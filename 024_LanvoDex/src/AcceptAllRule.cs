/// <summary>
/// Filter rule that accepts every chart element; IsSatisfied always returns true.
/// </summary>
internal class AcceptAllRule : FilterRule, IFilter<ChartElement>
{
	public override bool IsSatisfied(ChartElement element)
	{
		return true;
	}

	public AcceptAllRule()
	{
	}
}
