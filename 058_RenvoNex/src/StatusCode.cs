/*
 * Four consecutive values, 0 to 3; ytq is zero and so the default.
 */
using Spire.License;

internal enum StatusCode
{
    ytq = 0,
    ytr = 1,
    yts = 2,
    ytt = 3,
}
