/// <summary>
/// Values run 0 to 7 without gaps. default(PenStyleKind) is Kind0.
/// </summary>
internal enum PenStyleKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Dash = 8,
    DashDot = 9,
    DashDotDot = 10,
    Dot = 11,
    LongDash = 12,
    LongDashDot = 13,
    None = 14,
    RoundDot = 15,
    Solid = 16,
    SquareDot = 17
}
