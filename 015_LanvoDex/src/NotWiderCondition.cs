/// <summary>
/// Replaces the inherited exact-match test with "length in pixels is at most the viewport width",
/// so a 640 length accepts an 800-wide viewport.
/// </summary>
internal class NotWiderCondition : SameWidthCondition
{
    public NotWiderCondition(TokenReader featureReader, TokenReader valueReader) : base(featureReader, valueReader)
    {
    }

    public override bool Evaluate(Candidate candidate)
    {
        return this.GetLength().ToPixels() <= candidate.GetViewportSize().Width;
    }
}
