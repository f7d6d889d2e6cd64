/// <summary>
/// A colour value held as a hex string. Hex never returns null: a null field becomes an empty
/// string on first read. ResolveColor gives Argb.Transparent for an empty string; otherwise it
/// parses the string with ColorParser.ParseHex and ORs in 0xFF000000, which sets the alpha byte of
/// the ARGB packing. Clone copies Hex and then the base state through CopyTo.
/// </summary>
internal class HexColor : ColorValueBase
{
    public HexColor()
    {

    }

    public HexColor(string item)
    {
        Hex = item;
    }

    private string hex;

    public string Hex
    {
        get
        {
            if (hex == null)
            {
                hex = string.Empty;
            }
            return hex;
        }
        set
        {
            hex = value;
        }
    }

    protected override Argb ResolveColor(ColorContext context)
    {
        if (Hex.Length == 0)
        {
            return Argb.Transparent;
        }

        return ParseColor(Hex);
    }

    public override ColorValue Clone()
    {
        HexColor clone = new HexColor();
        clone.Hex = Hex;
        CopyTo(clone);
        return clone;
    }

    internal static Argb ParseColor(string hex)
    {
        int argb = ColorParser.ParseHex(hex) | unchecked((int)0xFF000000);
        return new Argb(argb);
    }
}
