internal class ConjunctionCondition : ConditionBase
{
	public ConjunctionCondition(MediaCondition left, MediaCondition right)
		: base(left, right)
	{
	}

	internal override bool Matches(MediaContext context)
	{
		MediaCondition content = GetLeft();
		MediaCondition content2 = GetRight();
		// The non-short-circuiting & evaluates both sides every time, even when the left condition
		// is already false.
		return content.Evaluate(context) & content2.Evaluate(context);
	}

	internal override string DescribeCondition()
	{
		// The two descriptions are joined directly, with no separator text between them.
		return GetLeft().ToString() + GetRight().ToString();
	}
}
