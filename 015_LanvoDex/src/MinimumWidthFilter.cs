internal class MinimumWidthFilter : RangeFilterBase
{
	public MinimumWidthFilter(Descriptor lower, Descriptor upper)
		: base(lower, upper)
	{
	}

	public override bool Matches(Measure measure)
	{
		// The node matches when the page width does not exceed the lower bound's value; for
		// example, a bound of 600 matches width 595.
		return GetLowerBound().GetNumericValue() >= measure.GetPageSize().Width;
	}
}
