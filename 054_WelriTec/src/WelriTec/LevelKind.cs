/*
 * Six levels numbered 0 to 5, in which LevelN is N.
 */
namespace WelriTec
{
    internal enum LevelKind : int
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5
    }
}
