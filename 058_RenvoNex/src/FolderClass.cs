/*
 * Four consecutive values, 0 to 3; ixy is zero and so the default.
 */
using Spire.License;

internal enum FolderClass
{
    ixy = 0,
    ixz = 1,
    iya = 2,
    iyb = 3,
}
