/// <summary>
/// Matches a candidate only when the length from GetLength, in pixels, equals its viewport width
/// exactly; the two shown subclasses override Evaluate to use ≥ and ≤ instead.
/// </summary>
internal class SameWidthCondition : LayoutElementBase2, IMediaFeature
{
    public SameWidthCondition(TokenReader featureReader, TokenReader valueReader) : base(featureReader, valueReader)
    {
    }

    public override bool Evaluate(Candidate candidate)
    {
        return this.GetLength().ToPixels() == candidate.GetViewportSize().Width;
    }
}
