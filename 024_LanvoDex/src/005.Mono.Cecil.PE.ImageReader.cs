/*
 * Unpacks one 32-bit palette value into its colour channels and a flags byte, each read by
 * shifting one byte down and masking it with 0xFF.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PaletteEntry
{
    private readonly int value;

    public int Red
    {
        get
        {
            return value & 0xFF;
        }
    }

    public int Blue
    {
        get
        {
            return value >> 16 & 0xFF;
        }
    }

    public int Green
    {
        get
        {
            return value >> 8 & 0xFF;
        }
    }

    internal PaletteEntry(int value)
    {
        this.value = value;
    }

    internal PeFlags Flags
    {
        get
        {
            // The top byte holds the flags; for example, 0x01FF8040 gives flags 0x01, blue 0xFF,
            // green 0x80 and red 0x40.
            return (PeFlags)(value >> 24 & 0xFF);
        }
    }
}
