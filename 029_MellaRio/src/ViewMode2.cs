/// <summary>
/// This enum has four codes, 0 to 3.
/// </summary>
internal enum ViewMode2 : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3
}
