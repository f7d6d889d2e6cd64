/*
 * First and Default share 0, so Default is First and default(OrderKind) equals both.
 */
namespace WelriTec
{
    internal enum OrderKind : int
    {
        First = 0,
        Second = 1,
        Default = 0
    }
}
