/// <summary>
/// A condition that holds when both of its conditions hold.
/// </summary>
/// <seealso cref="CompositeCondition" />
internal class AndCondition : CompositeCondition, ICondition
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AndCondition"/> class.
	/// </summary>
	/// <param name="left">The first condition.</param>
	/// <param name="right">The second condition.</param>
	public AndCondition(ICondition left, ICondition right)
	{
		Left = left;
		Right = right;
	}

	/// <summary>
	/// Evaluates both conditions against the given box.
	/// </summary>
	/// <param name="box">The layout box.</param>
	/// <returns>True if both conditions hold, otherwise false.</returns>
	public override bool Evaluate(LayoutBox box)
	{
		// The && operator short-circuits, so Right is never evaluated when Left is false.
		return Left.Evaluate(box) && Right.Evaluate(box);
	}

	public override string ToString()
	{
		// Conditions are joined with an uppercase "AND", using each condition's own ToString.
		return string.Concat(Left, " AND ", Right);
	}
}
