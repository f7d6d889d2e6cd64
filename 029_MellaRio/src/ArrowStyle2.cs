/// <summary>
/// Three members, 0 to 2. default(ArrowStyle2) is Style0.
/// </summary>
internal enum ArrowStyle2
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    // arrow head width and length ([MS-ODRAW] line end arrow width: 0 narrow, 1 medium, 2 wide; length: 0 short, 1 medium, 2 long)
    Narrow = 0,
    Medium = 1,
    Wide = 2,
    Short = 0,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Downward = 3,
    Horizontal = 4,
    Upward = 5
}
