/*
 * Shifts the hue half way round: 0.5 is added and values above 1.0 wrap back by 1.0, so 0.7
 * becomes 0.2, while 0.5 becomes exactly 1.0 and is kept.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;

internal class ValueWrapTransform : ColorTransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        Double hue = hsl.Hue() + 0.5;
        if (hue > 1.0)
        {
            hue -= 1.0;
        }
        hsl.Hue(hue);
        return hsl.ToColor();
    }

    public override Duplicable CreateEmpty()
    {
        return new ValueWrapTransform();
    }
}
