/*
 * Two values, with xxn as zero and so the default.
 */
using Spire.License;

internal enum AvailabilityState
{
    xxn = 0,
    xxo = 1,
}
