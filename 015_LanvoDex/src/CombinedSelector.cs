/// <summary>
/// Matches an element only when both the left and right sequences match it, and prints as their two
/// texts joined directly; the &amp; operator evaluates both sides every time.
/// </summary>
internal class CombinedSelector : BinaryCondition
{
	public CombinedSelector(AttributeSequence left, AttributeSequence right)
		: base(left, right)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		return GetLeft().Match2(context) & GetRight().Match2(context);
	}

	internal override string GetText()
	{
		return GetLeft().ToString() + GetRight().ToString();
	}
}
