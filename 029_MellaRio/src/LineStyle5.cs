/// <summary>
/// Values run 0 to 19 without gaps. default(LineStyle5) is Style0.
/// </summary>
internal enum LineStyle5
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
    Style10 = 10,
    Style11 = 11,
    Style12 = 12,
    Style13 = 13,
    Style14 = 14,
    Style15 = 15,
    Style16 = 16,
    Style17 = 17,
    Style18 = 18,
    Style19 = 19,
    // the line styles: EnumTextConverter2.ColorToArgbHex ErrorCategoryToString names the placeholders 0-18 case by case in this order, and
    // EnumTextConverter2.LookupFunctionId casts its text table to the same numbers
    None = Style0,
    Dash = Style1,
    Solid = Style2,
    Dot = Style3,
    DashDot = Style4,
    DashDotDot = Style5,
    LongDashDot = Style6,
    LongDash = Style7,
    LongDashDotDot = Style8,
    RoundDot = Style9,
    Thin = Style10,
    SquareDot = Style11,
    Medium = Style12,
    Thick = Style13,
    Double = Style14,
    Hair = Style15,
    MediumDashed = Style16,
    MediumDashDot = Style17,
    MediumDashDotDot = Style18,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Dashed = 20,
    Dotted = 21
}
