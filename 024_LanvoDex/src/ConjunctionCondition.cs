/// <summary>
/// Matches an element only when both conditions match, testing Right only after Left succeeds; its
/// text form joins the two with a space.
/// </summary>
internal class ConjunctionCondition : BinaryCondition, ICondition
{
	public ConjunctionCondition(ICondition left, ICondition right)
	{
		Left = left;
		Right = right;
	}

	public override bool Evaluate(ElementContext context)
	{
		if (Left.Matches(context))
		{
			return Right.Matches(context);
		}
		return false;
	}

	public override string ToString()
	{
		return string.Concat(Left, " ", Right);
	}
}
