/// <summary>
/// Levels 0 through 7, plus one at int.MaxValue.
/// </summary>
internal enum CipherStatus : int
{
    Level0 = 0,

    Level1 = 1,

    Level2 = 2,

    Level3 = 3,

    Level4 = 4,

    Level5 = 5,

    Level6 = 6,

    Level7 = 7,

    Level2147483647 = 2147483647
}
