/*
 * Six tab kinds numbered 0 to 5, so the default is Left.
 */
namespace WelriTec
{
    internal enum TabKind : int
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Decimal = 3,
        Bar = 4,
        Clear = 5
    }
}
