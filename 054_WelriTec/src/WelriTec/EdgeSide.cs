/*
 * Four sides numbered 0 to 3, from Top through Right and Bottom to Left.
 */
namespace WelriTec
{
    internal enum EdgeSide : int
    {
        Top = 0,
        Right = 1,
        Bottom = 2,
        Left = 3
    }
}
