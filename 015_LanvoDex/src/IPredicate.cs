/// <summary>
/// Generic predicate testing whether an item of type T matches.
/// </summary>
internal interface IPredicate<T>
{
    bool Matches(T item);
}
