/// <summary>
/// Replaces the inherited exact-match test with "length in pixels is at least the viewport width",
/// so a 1024 length accepts an 800-wide viewport.
/// </summary>
internal class NotNarrowerCondition : SameWidthCondition
{
    public NotNarrowerCondition(TokenReader featureReader, TokenReader valueReader) : base(featureReader, valueReader)
    {
    }

    public override bool Evaluate(Candidate candidate)
    {
        return this.GetLength().ToPixels() >= candidate.GetViewportSize().Width;
    }
}
