/*
 * Holds a color as text and turns it into an opaque color value whenever the brush is asked for
 * its color. An empty or unset string skips parsing and yields the preset value ajg.ទ instead.
 * Cloning copies the string and then hands the clone to the inherited ᜀ(xm) overload.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Brushes;
using LanvoDex.General.Paper.Drawing.Rendering.Pixel;
using LanvoDex.General.Paper.Drawing.Rendering.Pixel.Color;
using LanvoDex.General.Paper.Drawing.Rendering.Pixel.Shading;

internal class ColorStringBrush : xm
{
    public string GetColorString()
    {
        // Null is stored back as empty, so the Length test in ᜀ(sprṻ) never sees null.
        if (qjm == null)
        {
            qjm = string.Empty;
        }
        return qjm;
    }

    public void SetColorString(string value)
    {
        qjm = value;
    }

    internal static ajg ParseColor(string text)
    {
        // OR-ing with -16777216 (0xFF000000) forces the alpha byte to full, so a parsed 0x00FF0000
        // becomes 0xFFFF0000.
        int argb = sprᨄ.ᜄ(text) | -16777216;
        return new ajg(argb);
    }

    protected override ajg ᜀ(sprṻ context)
    {
        if (GetColorString().Length == 0)
        {
            return ajg.ទ;
        }
        return ParseColor(GetColorString());
    }

    public ColorStringBrush()
    {
    }

    public ColorStringBrush(string colorString)
    {
        SetColorString(colorString);
    }

    public override sprᢢ ᜀ()
    {
        ColorStringBrush clone = new ColorStringBrush();
        clone.SetColorString(GetColorString());
        ᜀ((xm)clone);
        return clone;
    }
}
