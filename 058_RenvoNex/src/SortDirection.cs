/*
 * Three values declared out of order; ncj, not the first-listed nci, is zero and so the default.
 */
using Spire.License;

internal enum SortDirection
{
    nci = 1,
    ncj = 0,
    nck = 2,
}
