/*
 * Splits one 32-bit value into four bytes: for 0x04030201, LowByte is 0x01, MiddleByte is 0x02,
 * UpperByte is 0x03, and the top byte 0x04 becomes Flags.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PackedObjectHeader
{
    private readonly int value;

    internal PackedObjectHeader(int flags)
    {
        value = flags;
    }

    public int LowByte
    {
        get { return value & 0xFF; }
    }

    public int MiddleByte
    {
        get { return (value >> 8) & 0xFF; }
    }

    public int UpperByte
    {
        get { return (value >> 16) & 0xFF; }
    }

    internal PeFlags Flags
    {
        get { return (PeFlags)((value >> 24) & 0xFF); }
    }
}
