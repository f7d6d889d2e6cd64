/*
 * Three consecutive values, 0 to 2; iyc is zero and so the default.
 */
using Spire.License;

internal enum ClientMode
{
    iyc = 0,
    iyd = 1,
    iye = 2,
}
