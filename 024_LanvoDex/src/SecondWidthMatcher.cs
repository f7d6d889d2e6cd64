/// <summary>
/// Returns true when the matching term, read as a length, equals the Width of the entry that
/// Subject.Pop returns.
/// </summary>
internal class SecondWidthMatcher : DimensionConstraint, IValidationRule 
{
    public SecondWidthMatcher(ValueDescriptor term, ValueDescriptor selector)
        : base(term, selector)
    { }

    public override bool AssertRenderStack(Subject subject)
    {
        return MatchingTerm().AsLength() == subject.Pop().Width;
    }
}
