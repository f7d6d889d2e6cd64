/// <summary>
/// Rejects a negative limit at construction; with limit 0, as the one-argument constructor sets,
/// the measure must be above zero, otherwise it must equal the limit exactly (limit 3: measure 3
/// passes, 4 fails).
/// </summary>
internal class GreaterThanUnlessZeroRule : ComparisonRule, ICondition
{
	public GreaterThanUnlessZeroRule(ComponentValue component, ComponentValue limit)
		: base(component, limit)
	{
		if (GetLimit() < 0)
		{
			throw new ParseException2(limit);
		}
	}

	public GreaterThanUnlessZeroRule(ComponentValue component)
		: base(component, 0)
	{
	}

	public override bool Evaluate(LayoutContext context)
	{
		if (GetLimit() == 0)
		{
			return context.GetMeasure().GetValue() > GetLimit();
		}
		return context.GetMeasure().GetValue() == GetLimit();
	}
}
