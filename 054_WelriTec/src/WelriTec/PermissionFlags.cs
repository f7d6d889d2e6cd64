/*
 * Read, Write and Forms take bits 1, 2 and 4, while All is its own bit 8 rather than their union
 * 7, so All alone does not include Read.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum PermissionFlags : int
    {
        None = 0,
        Read = 1,
        Write = 2,
        Forms = 4,
        All = 8
    }
}
