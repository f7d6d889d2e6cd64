/// <summary>
/// The members are declared out of order, but the value of each is explicit. Enum.GetValues still
/// returns them sorted by value. No SideN is 5; the callers' names after them give 5 the name None.
/// </summary>
internal enum BorderSide2 : int
{
    Side6 = 6,
    Side1 = 1,
    Side3 = 3,
    Side4 = 4,
    Side2 = 2,
    Side8 = 8,
    Side7 = 7,
    Side0 = 0,
    // the callers' numbered names alias the placeholders of the same number
    Value1 = Side1,
    Value2 = Side2,
    Value3 = Side3,
    Value4 = Side4,
    Value6 = Side6,
    Value7 = Side7,
    Value8 = Side8,
    Value5 = 5,
    // chart line patterns: MS-XLS LineFormat lns (0 solid .. 4 dash-dot-dot, 5 none, 6-8 dark/medium/light gray); RecordXmlWriter writes 6-8 as pattern fills
    Solid = Side0,
    Dash = Side1,
    Dot = Side2,
    DashDot = Side3,
    DashDotDot = Side4,
    None = 5,
    DarkGray = Side6,
    MediumGray = Side7,
    LightGray = Side8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Dashed = 9,
    Default = 10,
    Dotted = 11,
    Double = 12,
    Flat = 13,
    Hair = 14,
    Medium = 15,
    MediumDashed = 16,
    Round = 17,
    Square = 18,
    Thin = 19,
    // StyleSource2's line dash names (its DashStyle, the twin of ElementRecord.GetLineStyle): no number of theirs reaches a file
    LongDash = 20,
    LongDashDot = 21,
    RoundDot = 22,
    SquareDot = 23
}
