/*
 * Two values, with ebv as zero and so the default.
 */
using Spire.License;

internal enum ToggleState2
{
    ebv = 0,
    ebw = 1,
}
