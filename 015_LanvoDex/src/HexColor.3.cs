/*
 * A color specification backed by a hex string. An unset or empty string converts to Argb.Empty;
 * any other text is parsed and forced fully opaque.
 */
using System;

internal partial class HexColor : ColorBase
{
    public HexColor()
    {
    }

    public HexColor(string value)
    {
        Hex(value);
    }

    /// <summary>
    /// A null field is replaced by the empty string when read, so callers never receive null.
    /// </summary>
    public string Hex()
    {
        if (hex == null)
        {
            hex = string.Empty;
        }

        return hex;
    }

    public void Hex(string value)
    {
        hex = value;
    }

    protected override Argb ToColor(ColorContext context)
    {
        if (Hex().Length == 0)
        {
            return Argb.Empty;
        }
        else
        {
            return Parse(Hex());
        }
    }

    public override ColorSpec Clone()
    {
        HexColor result = new HexColor();

        result.Hex(Hex());
        // Copies the hex text first, then lets the base class copy its own state into the clone.
        base.CopyTo(result);

        return result;
    }

    internal static Argb Parse(string text)
    {
        // ORing with this mask sets the top eight bits of the parsed value, so the resulting alpha
        // is always 255.
        int result = ColorParser.ParseHex(text) | unchecked((int)0xff000000);

        return new Argb(result);
    }
}
