/*
 * Twelve members named after the months and numbered 0 to 11, so a month number m from 1 to 12
 * maps to m - 1; March, for example, is 2.
 */
namespace WelriTec
{
    internal enum ImageFormatKind : int
    {
        January = 0,
        February = 1,
        March = 2,
        April = 3,
        May = 4,
        June = 5,
        July = 6,
        August = 7,
        September = 8,
        October = 9,
        November = 10,
        December = 11
    }
}
