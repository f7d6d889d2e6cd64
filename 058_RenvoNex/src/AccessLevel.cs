/*
 * Five values from 0 to 4 are declared out of numeric order; jmg is zero and so the default.
 */
using Spire.License;

internal enum AccessLevel
{
    jmd = 2,
    jme = 4,
    jmf = 1,
    jmg = 0,
    jmh = 3,
}
