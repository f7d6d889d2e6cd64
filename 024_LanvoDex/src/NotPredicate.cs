/// <summary>
/// Inverts another matcher: an item matches exactly when the wrapped combinator does not.
/// </summary>
internal class NotPredicate<T0> : Combinator2<T0>
{
    private Combinator2<T0> inner;
    internal NotPredicate(Combinator2<T0> inner)
    {
        this.inner = inner;
    }

    public bool Matches(T0 item)
    {
        return !inner.Matches(item);
    }
}
