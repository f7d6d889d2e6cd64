/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum TextDirection : int
{
    Direction0 = 0,
    Direction1 = 1,
    Direction2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BuiltIn = 3,
    Custom = 4,
    LeftToRight = 5,
    Procedure = 6
}
