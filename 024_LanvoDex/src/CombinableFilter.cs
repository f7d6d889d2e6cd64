/// <summary>
///     Base filter that can be joined with others by and, or and not.
/// </summary>
internal abstract class CombinableFilter<T> : PropertyGroup<T>
{
    public abstract bool Matches(T item);

    public static PropertyGroup<T> Conjoin(CombinableFilter<T> left, CombinableFilter<T> right)
    {
        // The cast binds the call to the instance overload taking PropertyGroup<T>, not back to
        // this static one; Disjoin does the same.
        return left.Conjoin((PropertyGroup<T>)right);
    }

    public static PropertyGroup<T> Disjoin(CombinableFilter<T> left, CombinableFilter<T> right)
    {
        return left.Disjoin((PropertyGroup<T>)right);
    }

    public static PropertyGroup<T> Negate(CombinableFilter<T> filter)
    {
        return filter.Negated();
    }

    /// <summary>
    /// Returns false for any argument, as AcceptsNone does.
    /// </summary>
    public static bool RejectsAll(CombinableFilter<T> filter)
    {
        return false;
    }

    public static bool AcceptsNone(CombinableFilter<T> filter)
    {
        return false;
    }

    /// <summary>
    /// Wraps this and other in a new AndFilter without evaluating either; Disjoin and Negated build
    /// OrFilter and NegatedFilter the same way.
    /// </summary>
    public PropertyGroup<T> Conjoin(PropertyGroup<T> other)
    {
        return new AndFilter<T>(this, other);
    }

    public PropertyGroup<T> Disjoin(PropertyGroup<T> other)
    {
        return new OrFilter<T>(this, other);
    }

    public PropertyGroup<T> Negated()
    {
        return new NegatedFilter<T>(this);
    }

    protected CombinableFilter()
    {
    }
}
