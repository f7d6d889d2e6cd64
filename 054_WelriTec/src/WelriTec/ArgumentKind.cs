/*
 * Five argument kinds numbered 1 to 5, so the default value 0 names no member.
 */
namespace WelriTec
{
    internal enum ArgumentKind : int
    {
        Page = 1,
        Column = 2,
        Continuous2 = 3,
        Section = 4,
        Wrap = 5
    }
}
