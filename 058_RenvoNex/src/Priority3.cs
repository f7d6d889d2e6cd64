/// <summary>
/// Four levels, Level0 to Level3, numbered 0 to 3.
/// </summary>
internal enum Priority3
{
    Level0,
    Level1,
    Level2,
    Level3,
}
