/*
 * Holds a color that can be swapped for a separately set override color. Only the parameterless
 * constructor turns the override on, and nothing turns it off, so ResolveColor and ToString take
 * the override path for those instances and use the stored color for all others.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class ColorValue
{
    private Color color;

    private Color overrideColor;

    private TokenReader reader;

    private bool overrideEnabled;

    public bool IsOverrideEnabled()
    {
        return overrideEnabled;
    }

    public ColorValue()
    {
        overrideEnabled = true;
    }

    public ColorValue(Color value)
    {
        color = value;
    }

    public ColorValue(Color value, TokenReader source)
    {
        color = value;
        reader = source;
    }

    internal void SetOverrideColor(Color value)
    {
        overrideColor = value;
    }

    public Color ResolveColor()
    {
        if (!IsOverrideEnabled())
        {
            return color;
        }
        return overrideColor;
    }

    public override string ToString()
    {
        if (IsOverrideEnabled())
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 10);
        }
        // Without the override, a reader given to the constructor takes precedence over the
        // color's own text.
        if (reader != null)
        {
            return reader.ᜄ();
        }
        return color.ToString();
    }
}
