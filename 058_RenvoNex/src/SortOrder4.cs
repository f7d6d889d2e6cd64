/// <summary>
/// Sort direction, where None is 0, Ascending 1 and Descending 2; the members are declared out of
/// numeric order.
/// </summary>
internal enum SortOrder4
{
    Ascending = 1,
    None = 0,
    Descending = 2,
}
