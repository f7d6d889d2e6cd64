/// <summary>
/// Matches pixels whose position index is at least the threshold parsed from the argument tokens; a
/// negative threshold throws InvalidRangeException during construction.
/// </summary>
internal class GreaterOrEqualComparison : ComparisonBase, IColorPredicate
{
    public GreaterOrEqualComparison(ITokenStream tokens, ITokenStream argument)
    : base(tokens, argument)
    {
        if (GetThreshold() < 0)
        {
            throw new InvalidRangeException(argument);
        }
    }
    public override bool Matches(PixelInfo pixel)
    {
        return pixel.GetPosition().GetIndex() >= GetThreshold();
    }
}
