/*
 * Two pass flags, First as 1 and Second as 2, so both passes together make 3.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum PassFlags : int
    {
        Second = 2,
        First = 1
    }
}
