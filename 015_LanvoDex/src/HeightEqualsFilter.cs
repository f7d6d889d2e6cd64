/// <summary>
/// Matches a shape when the base filter's ᜀ().ᜇ() value exactly equals shape.ᜆ().Width.
/// </summary>
internal class HeightEqualsFilter
    : FilterBase, IFilter
{
    public HeightEqualsFilter(sprἻ first, sprἻ second)
        : base(first, second)
    {}

    public override bool MatchesHeight(IShape shape)
    {
        return ᜀ().ᜇ() == shape.ᜆ().Width;
    }
}
