/*
 * Inverts a color by subtracting each of its three channel values from 255, keeping ᜁ() unchanged.
 */
using System;
using LanvoDex;
using LanvoDex.General.Find;

class InvertColorConverter : sprẒ
{
    public override ColorValue Convert(ColorValue color)
    {
        {
            // For example, 200 becomes 55 and 0 becomes 255.
            return new ColorValue(color.ᜁ(), 255 - color.ᜂ(), 255 - color.ᜄ(), 255 - color.ᜅ());
        }
    }

    public override sprᫍ Clone()
    {
        {
            return new InvertColorConverter();
        }
    }
}
