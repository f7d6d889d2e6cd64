/*
 * Low and Default share 0, followed by Medium as 1, High as 2 and Best as 4, so 3 names no member.
 */
namespace WelriTec
{
    internal enum ResultCode2 : int
    {
        Low = 0,
        Medium = 1,
        High = 2,
        Best = 4,
        Default = 0
    }
}
