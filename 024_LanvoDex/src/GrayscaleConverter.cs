/*
 * Turns a color gray by writing one weighted average of its three channel values into all three,
 * keeping ᜁ().
 */
using System;
using LanvoDex;
using LanvoDex.General.Find;

class GrayscaleConverter : sprẒ
{
    public override ColorValue Convert(ColorValue color)
    {
        // The weights sum to 1, so the result stays within the channels' range; the int cast below
        // truncates the fraction.
        double gray = 0.299 * color.ᜂ() + 0.587 * color.ᜄ() + 0.114 * color.ᜅ();
        return new ColorValue(color.ᜁ(), (int)gray, (int)gray, (int)gray);
    }

    public override sprᫍ Clone()
    {
        {
            return new GrayscaleConverter();
        }
    }
}
