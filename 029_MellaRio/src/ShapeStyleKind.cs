/// <summary>
/// This enum covers values 0 to 9 only. Casting any other int gives an unnamed value.
/// </summary>
internal enum ShapeStyleKind : int
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5,
    Style6 = 6,
    Style7 = 7,
    Style8 = 8,
    Style9 = 9,
}
