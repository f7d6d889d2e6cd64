/// <summary>
/// Matches a block whose outer bounds width exactly equals the first filter source's value.
/// </summary>
class BlockRelationshipYX : ComparisonFilter, IFilter
{
    public BlockRelationshipYX(FilterSource one, FilterSource two)
        : base(one, two)
    {
    }

    public override bool Matches(BoxContext block)
    {
        return block.GetOuterBounds().Width == GetFirst().GetValue();
    }
}
