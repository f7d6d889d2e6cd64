/*
 * Rectangle edges and flags, each stored as a 16-bit signed value.
 */
using System;

internal struct ShortBox
{
    public short Left;

    public short Top;

    public short Right;

    public short Bottom;

    public short Flags;
}
