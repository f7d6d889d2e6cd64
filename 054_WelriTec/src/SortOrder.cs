/// <summary>
/// Sort direction given as a sign: Descending -1, None 0, Ascending 1.
/// </summary>
internal enum SortOrder : int {
    Descending = -1,
    None = 0,
    Ascending = 1,
}
