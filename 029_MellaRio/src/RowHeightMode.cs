/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum RowHeightMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2
}
