/*
 * Splits a 32-bit record header into its three low bytes and its top byte, which is read as
 * PeFlags. For 0x01020304, Byte0 is 4, Byte1 is 3, Byte2 is 2 and Flags is 1.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;
internal class RecordHeader2
{
    private readonly int value;
    internal RecordHeader2(int header) => value = header;
    [System.Runtime.CompilerServices.SpecialName]
    public int Byte0() => value & 255;
    [System.Runtime.CompilerServices.SpecialName]
    public int Byte1() => (value >> 8) & 255;
    [System.Runtime.CompilerServices.SpecialName]
    public int Byte2() => (value >> 16) & 255;
    [System.Runtime.CompilerServices.SpecialName]
    internal PeFlags Flags() => (PeFlags)((value >> 24) & 255);
}
