/// <summary>
/// Packs a color into one 32-bit value: red in bits 16–23, green in bits 8–15, blue in bits 0–7,
/// and a 3-bit transparency level in bits 24–26, where 0 is opaque and 7 is fully transparent.
/// Integer constructors take 0–255 channels and a 0–7 level. These values are not masked, so
/// anything larger spills into the neighbouring field. Float constructors take percentages, and the
/// percent getters convert back.
/// </summary>
internal struct Color
{
    private uint packedValue;

    internal Color(uint packed)
    {
        this.packedValue = packed;
    }

    internal Color(uint R, uint G, uint B)
    {
        this.packedValue = ((R << 0x10) | (G << 8) | B);
    }

    internal Color(float R, float G, float B)
    {
        // Each percentage is scaled to 0–255 and truncated toward zero, e.g. R = 50 gives 50 * 255
        // / 100 = 127.5, stored as 127.
        this.packedValue = ((((uint) ((R * 255f) / 100f)) << 0x10) | (((uint) ((G * 255f) / 100f)) << 8) | ((uint) ((B * 255f) / 100f)));
    }

    internal Color(uint R, uint G, uint B, uint Opacity)
    {
        this.packedValue = (((R << 0x10) | (G << 8) | B) | (Opacity << 0x18));
    }

    internal Color(float R, float G, float B, float Opacity)
    {
        // Opacity is a percentage of the 3-bit range, so 100 gives level 7 (transparent) and 50
        // gives 3.5, truncated to 3.
        this.packedValue = ((((((uint) ((R * 255f) / 100f)) << 0x10) | (((uint) ((G * 255f) / 100f)) << 8) | ((uint) ((B * 255f) / 100f))) | (((uint) ((Opacity * 7f) / 100f)) << 0x18)));
    }

    internal uint Packed
    {
        get
        {
            return this.packedValue;
        }
    }

    internal uint Rgb
    {
        get
        {
            // Drops the whole top byte, so the transparency level and any other high bits are
            // excluded.
            return (this.packedValue & 0xffffff);
        }
    }

    internal bool IsTransparent
    {
        get
        {
            return (this.Alpha == 7);
        }
    }

    internal bool IsOpaque
    {
        get
        {
            return (this.Alpha == 0);
        }
    }

    internal uint Alpha
    {
        get
        {
            // Only three bits are read, so bits 27–31 set through the packed constructor never
            // affect Alpha, IsOpaque or IsTransparent.
            return ((this.packedValue >> 0x18) & 7);
        }
    }

    internal uint Red
    {
        get
        {
            return ((this.packedValue >> 0x10) & 0xff);
        }
    }

    internal uint Green
    {
        get
        {
            return ((this.packedValue >> 8) & 0xff);
        }
    }

    internal uint Blue
    {
        get
        {
            return (this.packedValue & 0xff);
        }
    }

    internal float RedPercent
    {
        get
        {
            // The factor is 100 / 255, so 255 maps to 100 and 127 maps to about 49.8.
            return ((((this.packedValue >> 0x10) & 0xff)) * 0.3921569f);
        }
    }

    internal float GreenPercent
    {
        get
        {
            return ((((this.packedValue >> 8) & 0xff)) * 0.3921569f);
        }
    }

    internal float BluePercent
    {
        get
        {
            return (((this.packedValue & 0xff)) * 0.3921569f);
        }
    }

    internal float AlphaPercent
    {
        get
        {
            // Level 7 maps to about 100 (7 * 14.28571).
            return ((((this.packedValue >> 0x18) & 7)) * 14.28571f);
        }
    }

    public override string ToString()
    {
        if (this.IsTransparent)
        {
            return "transparent";
        }
        // A partly transparent color shows its level as a suffix, e.g. "rgb(255, 0, 0)+t3"; opaque
        // colors get no suffix.
        return (("rgb(" + this.Red.ToString() + ", " + this.Green.ToString() + ", " + this.Blue.ToString() + ")") + ((this.Alpha != 0) ? ("+t" + this.Alpha.ToString()) : ""));
    }
}
