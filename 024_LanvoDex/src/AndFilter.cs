/// <summary>
///     Matches when both inner filters match.
/// </summary>
internal class AndFilter<T> : PropertyGroup<T>
{
    /// <summary>
    /// Both are set once, by the constructor.
    /// </summary>
    private PropertyGroup<T> first;
    private PropertyGroup<T> second;

    public AndFilter(PropertyGroup<T> first, PropertyGroup<T> second)
    {
        this.first = first;
        this.second = second;
    }

    /// <summary>
    /// Short-circuits: second is asked only when first matches, so any item that first rejects
    /// never reaches second.
    /// </summary>
    public bool Matches(T item)
    {
        if (first.Matches(item))
        {
            return second.Matches(item);
        }

        return false;
    }
}
