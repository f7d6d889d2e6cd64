/// <summary>
/// Condition that compares a count of the display with an integer value.
/// </summary>
internal class CountCondition : ComparisonRule, ICondition
{
	#region ctors

	public CountCondition(ComponentValue feature, ComponentValue value)
		: base(feature, value)
	{
		if (GetIntegerValue() < 0)
		{
			throw new ParseException2(value);
		}
	}

	public CountCondition(ComponentValue feature)
		: base(feature, 0)
	{ }

	#endregion

	#region Implementation

	public override bool IsValid(LayoutContext context)
	{
		if (GetIntegerValue() == 0)
		{
			return context.GetDisplay().GetCount() > GetIntegerValue();
		}
		return context.GetDisplay().GetCount() == GetIntegerValue();
	}

	#endregion
}
