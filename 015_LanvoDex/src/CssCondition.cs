/// <summary>
/// Abstract base class for all conditions.
/// </summary>
internal abstract class CssCondition : ICondition
{
	/// <summary>
	/// Checks if the condition holds for the given context.
	/// </summary>
	public abstract bool Matches(MediaContext context);

	public abstract override string ToString();

	/// <summary>
	/// Negates the condition.
	/// </summary>
	/// <returns>The negated condition.</returns>
	public CssCondition Not()
	{
		return new NegatedCondition(this);
	}

	/// <summary>
	/// Connects the conditions via AND.
	/// </summary>
	/// <param name="other">The condition to connect with.</param>
	/// <returns>The combined condition.</returns>
	public CssCondition And(ICondition other)
	{
		return new AndCondition(this, other);
	}

	protected CssCondition()
	{
	}
}
