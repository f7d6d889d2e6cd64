/// <summary>
/// There is a gap from 10 to 99; 100 is the only code above 9.
/// </summary>
internal enum PrintScaleKind : int
{
    Scale0 = 0,
    Scale1 = 1,
    Scale2 = 2,
    Scale3 = 3,
    Scale4 = 4,
    Scale5 = 5,
    Scale6 = 6,
    Scale7 = 7,
    Scale8 = 8,
    Scale9 = 9,
    Scale100 = 100,
    // the drawing format's fill types (MS-ODRAW MSOFILLTYPE, fillType property) for the codes above that callers name
    Solid = 0,
    Pattern = 1,
    Texture = 2,
    Picture = 3,
    Shade = 4,
    ShadeCenter = 5,
    ShadeShape = 6,
    ShadeScale = 7,
    // no fill type given (CellFormat2.Load: filled or not, automatic colour unless a fill colour is given); the one code
    // above MS-ODRAW's 0-9
    Automatic = Scale100
}
