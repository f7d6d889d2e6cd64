/// <summary>
/// Matches a block whose bounds width exactly equals the value of the first filter source.
/// </summary>
class WidthEqualsFilter : ComparisonFilter, IFilter
{
    public WidthEqualsFilter(FilterSource one, FilterSource two)
        : base(one, two)
    {
    }

    public override bool Matches(BoxContext block)
    {
        return block.GetBounds().Width == GetFirst().GetValue();
    }
}
