/// <summary>
/// Unpacks one 32-bit integer into four byte-sized fields, the low three as plain ints and the top
/// byte as PeFlags; each getter shifts then masks, so results stay within 0 to 255.
/// </summary>
internal class PackedFlags
{

    private readonly int value;

    internal PackedFlags(int value)
    {
        this.value = value;
    }

    public int FirstByte
    {
        get
        {
            return value & 0xFF;
        }
    }

    public int SecondByte
    {
        get
        {
            // For example, 0x0A0B0C0D yields 0x0C here, 0x0D from FirstByte and 0x0B from
            // ThirdByte.
            return (value >> 8) & 0xFF;
        }
    }

    public int ThirdByte
    {
        get
        {
            return (value >> 16) & 0xFF;
        }
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.PeFlags Flags
    {
        get
        {
            // Masking after the shift stops a negative value from sign-extending into the flags.
            return (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.PeFlags)((value >> 24) & 0xFF);
        }
    }
}
