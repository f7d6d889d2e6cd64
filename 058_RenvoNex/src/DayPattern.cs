/*
 * Eight consecutive values, 0 to 7; wuf is zero and so the default.
 */
using Spire.License;

internal enum DayPattern
{
    wuf = 0,
    wug = 1,
    wuh = 2,
    wui = 3,
    wuj = 4,
    wuk = 5,
    wul = 6,
    wum = 7,
}
