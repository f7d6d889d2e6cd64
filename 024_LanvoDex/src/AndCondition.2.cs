/// <summary>
/// 与条件。
/// </summary>
internal class AndCondition : BinaryConditionBase
{
	public AndCondition(Condition left, Condition right) : base(left, right)
	{
	}

	internal override bool Matches(StyleContext context)
	{
		// The non-short-circuit & evaluates the right condition even when the left one fails, and
		// the result is true only when both match.
		return this.Left.IsMatch(context) & this.Right.IsMatch(context);
	}

	internal override string Description
	{
		get { return string.Concat(this.Left.ToString(), this.Right.ToString()); }
	}
}
