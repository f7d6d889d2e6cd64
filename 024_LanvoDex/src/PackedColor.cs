/*
 * Splits a packed int into red, green and blue bytes, lowest byte first, plus a top-byte flags
 * value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PackedColor
{
    private readonly int value;

    internal PackedColor(int value)
    {
        this.value = value;
    }

    public int Red
    {
        get { return value & 255; }
    }

    public int Green
    {
        // Example: 0x01332211 gives Red 17, Green 34, Blue 51 and Flags 1.
        get { return value >> 8 & 255; }
    }

    public int Blue
    {
        get { return value >> 16 & 255; }
    }

    internal PeFlags Flags
    {
        get { return (PeFlags)(value >> 24 & 255); }
    }
}
