/*
 * Three single-bit flags, 1, 2 and 4, that combine to any value from 0 to 7; zero has no name.
 */
using Spire.License;

[System.Flags()]
internal enum ExtendedFlags2
{
    kqd = 1,
    kqe = 2,
    kqf = 4,
}
