/// <summary>
/// The members are declared out of order, but the explicit values cover 0 to 10 without gaps.
/// </summary>
internal enum ImageFormat2 : int
{
    Format0 = 0,
    Format7 = 7,
    Format10 = 10,
    Format2 = 2,
    Format9 = 9,
    Format1 = 1,
    Format8 = 8,
    Format3 = 3,
    Format6 = 6,
    Format4 = 4,
    Format5 = 5,
    // the callers' numbered names: ValueN/KindN = FormatN (Formatter.ToPatternKind, SheetLayout.ResolveKind)
    Value0 = Format0,
    Value1 = Format1,
    Value2 = Format2,
    Value3 = Format3,
    Value4 = Format4,
    Value5 = Format5,
    Value6 = Format6,
    Value7 = Format7,
    Value8 = Format8,
    Value9 = Format9,
    Value10 = Format10,
    Kind1 = Format1,
    Kind2 = Format2,
    Kind3 = Format3,
    Kind4 = Format4,
    Kind5 = Format5,
    Kind6 = Format6,
    Kind7 = Format7,
    Kind8 = Format8,
    Kind9 = Format9,
    Kind10 = Format10,
    // marker shapes: SheetLayout2.GetMarkerKind names what its twin SheetLayout.ResolveKind numbers (2-10); IsOutlineStyle (5, 6, 8, 9, 10) takes the line-only shapes
    Diamond = Format2,
    Square = Format3,
    Triangle = Format4,
    Cross = Format5,
    Star = Format6,
    Circle = Format7,
    Plus = Format8,
    ShortBar = Format9,
    LongBar = Format10,
    // SymbolPainter's short and long bar (half / full width, a quarter high)
    Dash = Format9,
    LongDash = Format10,
    // LayoutNode sets None for the kinds where its twins ChartSeriesGroup/ChartSeries2 set Format1/Value1 (no marker); Automatic is the rest, 0
    None = Format1,
    Automatic = Format0
}
