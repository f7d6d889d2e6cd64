/*
 * Flags1And2 combines Flag1 and Flag2, and All combines all three bits.
 */
using System;

[Flags]
internal enum XmlReadOptions
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag3 = 4,
    Flags1And2 = 3,
    All = 7
}
