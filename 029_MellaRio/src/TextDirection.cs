/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum TextDirection : int
{
    Direction0 = 0,
    Direction1 = 1,
    Direction2 = 2
}
