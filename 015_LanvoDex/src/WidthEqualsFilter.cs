/// <summary>
/// Matches a shape when the base filter's ᜀ().ᜇ() value exactly equals shape.ᜁ().Width.
/// </summary>
internal class WidthEqualsFilter
    : FilterBase, IFilter
{
    public WidthEqualsFilter(sprἻ first, sprἻ second)
        : base(first, second)
    {}

    public override bool MatchesWidth(IShape shape)
    {
        return ᜀ().ᜇ() == shape.ᜁ().Width;
    }
}
