/// <summary>
/// Passes when the context's measure is at least the limit; a negative limit throws ParseException2
/// at construction.
/// </summary>
internal class GreaterOrEqualRule : ComparisonRule, ICondition
{
	public GreaterOrEqualRule(ComponentValue component, ComponentValue limit)
		: base(component, limit)
	{
		if (GetLimit() < 0)
		{
			throw new ParseException2(limit);
		}
	}

	public override bool Evaluate(LayoutContext context)
	{
		return context.GetMeasure().GetValue() >= GetLimit();
	}
}
