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
    // a shape's text alignment names, on the cell alignment codes of ItemKind: the painters test (ShapeStyleKind)7 or 9
    // (left, top) against 0 or 8 (bottom, right) for the start side, as GraphicsHelper.ToStringAlignment pairs them
    Bottom = Style0,
    Center = Style1,
    Distributed = Style3,
    General = Style5,
    Justify = Style6,
    Left = Style7,
    Right = Style8,
    Top = Style9,
}
