/*
 * None is 0, Single is 1 and Double is 3, so the value 2 names no member.
 */
namespace WelriTec
{
    internal enum LineStyleKind : int
    {
        None = 0,
        Single = 1,
        Double = 3
    }
}
