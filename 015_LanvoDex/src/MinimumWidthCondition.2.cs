/// <summary>
/// Tests a candidate against a width: true when the length from GetLength, in pixels, is at least
/// the candidate's device width (e.g. 800 vs 768 passes).
/// </summary>
internal class MinimumWidthCondition : InlineLayoutRule
{
    public MinimumWidthCondition(TokenReader featureReader, TokenReader valueReader) : base(featureReader, valueReader)
    {
    }

    public override bool IsWidthEqual(Candidate candidate)
    {
        return this.GetLength().ToPixels() >= candidate.GetDeviceSize().Width;
    }
}
