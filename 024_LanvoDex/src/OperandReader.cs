/// <summary>
/// Answers threshold checks on an ItemCollection by comparing the value from its ukp method against
/// one, two or a caller-given minimum.
/// </summary>
internal class OperandReader
{
    private ItemCollection items;

    public OperandReader(ItemCollection items)
    {
        this.items = items;
    }

    public bool HasAny()
    {
        return (this.items.ukp() > 0);
    }

    /// <summary>
    /// Delegates to HasAtLeast so both checks share one comparison.
    /// </summary>
    public bool HasAtLeastTwo()
    {
        return this.HasAtLeast(2);
    }

    public bool HasAtLeast(int count)
    {
        return (this.items.ukp() >= count);
    }
}
