/// <summary>
/// This enum has four codes, 0 to 3.
/// </summary>
internal enum DataValidationType2 : int
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3
}
