/*
 * Holds a fill color together with opacity and brightness bytes, exposed through internal
 * properties that store any value unchecked.
 */
using System.Drawing;

internal class ColorStop
{
    /// <summary>
    /// Both bytes start at 255, the largest byte value, while fill starts as the default empty
    /// Color.
    /// </summary>
    private byte opacity = 255;
    private byte brightness = 255;
    private Color fill;

    internal byte Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            opacity = value;
        }
    }

    internal Color Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill = value;
        }
    }

    internal byte Brightness
    {
        get
        {
            return brightness;
        }
        set
        {
            brightness = value;
        }
    }
}
