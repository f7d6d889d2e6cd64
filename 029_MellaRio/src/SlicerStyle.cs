/// <summary>
/// Six contiguous codes, 0 to 5, named only by placeholders.
/// </summary>
internal enum SlicerStyle : int
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5
}
