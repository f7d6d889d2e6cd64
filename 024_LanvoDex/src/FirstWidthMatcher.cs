/// <summary>
/// Returns true when the matching term, read as a length, equals the Width of the entry that
/// Subject.Peek returns.
/// </summary>
internal class FirstWidthMatcher : DimensionConstraint, IValidationRule
{
    public FirstWidthMatcher(ValueDescriptor term, ValueDescriptor selector)
        : base(term, selector)
    { }

    public override bool AssertRenderStack(Subject subject)
    {
        return MatchingTerm().AsLength() == subject.Peek().Width;
    }
}
