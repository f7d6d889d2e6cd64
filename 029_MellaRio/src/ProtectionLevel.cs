/// <summary>
/// This enum has eight contiguous codes, 0 to 7.
/// </summary>
internal enum ProtectionLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7
}
