/*
 * Wraps one mutable byte of flags in a small value type.
 */
using System;
internal struct OptionFlags
{
    internal byte Flags;

    internal OptionFlags(byte flags)
    {
        Flags = flags;
    }
}
