/// <summary>
/// Represents a condition that combines two conditions with
/// logical "And" result.
/// </summary>
internal class AndCondition : CompositeConditionBase, ICondition
{
	#region ctors

	public AndCondition(ICondition first, ICondition second)
	{
		this.First = first;
		this.Second = second;
	}

	#endregion

	#region Implementation

	public override bool IsValid(LayoutContext context)
	{
		if (this.First.Evaluate(context))
		{
			return this.Second.Evaluate(context);
		}

		return false;
	}

	public override string ToString()
	{
		return this.First + " " + "ax" + "nd" + " " + this.Second;
	}
	#endregion
}
