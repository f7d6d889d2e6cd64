/// <summary>
/// Reports a match when the length read from the rule's value does not exceed the candidate's
/// content width.
/// </summary>
internal class ContentWidthFitRule : InlineLayoutRule
{
	public ContentWidthFitRule(TokenReader first, TokenReader second) : base(first, second)
	{
	}

	public override bool IsWidthEqual(Candidate candidate)
	{
		return GetValue().ReadLength() <= candidate.GetContentSize().Width;
	}
}
