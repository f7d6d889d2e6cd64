/// <summary>
/// Combines two predicates with a short-circuit OR: the second is tested only when the first
/// returns false.
/// </summary>
internal class OrPredicate<T> : IPredicate<T>
{
    private IPredicate<T> first;

    private IPredicate<T> second;

    internal OrPredicate(IPredicate<T> matcher1, IPredicate<T> matcher2)
    {
        this.first = matcher1;
        this.second = matcher2;
    }

    public bool Test(T item)
    {
        return this.first.Test(item) || this.second.Test(item);
    }
}
