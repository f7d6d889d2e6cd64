/// <summary>
/// Matches pixels by position index. A pixel matches when its index equals the threshold, except
/// that a threshold of zero matches every index above zero. Negative thresholds from the argument
/// stream are rejected.
/// </summary>
internal class EqualComparison : ComparisonBase, IColorPredicate
{
    public EqualComparison(ITokenStream tokens, ITokenStream argument)
    : base(tokens, argument)
    {
        if (GetThreshold() < 0)
        {
            throw new InvalidRangeException(argument);
        }
    }
    public EqualComparison(ITokenStream tokens)
    : base(tokens, 0)
    {
    }
    public override bool Matches(PixelInfo pixel)
    {
        if (GetThreshold() == 0)
        {
            return pixel.GetPosition().GetIndex() > GetThreshold();
        }
        return pixel.GetPosition().GetIndex() == GetThreshold();
    }
}
