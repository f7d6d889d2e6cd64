/*
 * LevelN holds N - 1, so Level1 is 0 and Level8 is 7.
 */
namespace WelriTec
{
    internal enum SignatureSettings : int
    {
        Level1 = 0,
        Level2 = 1,
        Level3 = 2,
        Level4 = 3,
        Level5 = 4,
        Level6 = 5,
        Level7 = 6,
        Level8 = 7
    }
}
