/*
 * Five consecutive values, 0 to 4; kjo is zero and so the default.
 */
using Spire.License;

internal enum LogLevel
{
    kjo = 0,
    kjp = 1,
    kjq = 2,
    kjr = 3,
    kjs = 4,
}
