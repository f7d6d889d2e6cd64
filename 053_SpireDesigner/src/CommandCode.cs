/*
 * Names fifteen consecutive integer levels, Level0 through Level14, each equal to its own number.
 */
namespace Spire.Designer
{
    internal enum CommandCode
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9,
        Level10 = 10,
        Level11 = 11,
        Level12 = 12,
        Level13 = 13,
        Level14 = 14,
    }
}
