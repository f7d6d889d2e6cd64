/*
 * Three consecutive values, 0 to 2; smf is zero and so the default.
 */
using Spire.License;

internal enum TrustLevel
{
    smf = 0,
    smg = 1,
    smh = 2,
}
