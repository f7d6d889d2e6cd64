/*
 * Resolves a color against a base color: a color failing either the ᜁ() or ᜃ() check is returned
 * unchanged, otherwise its ᜇ() mode selects an HSL adjustment, an HSB adjustment or the base
 * color.
 */
using System;

/// <summary>
/// 计算像素颜色工具类
/// </summary>
internal class ColorBlender
{
    internal static Arrowhead Blend(Arrowhead color, Arrowhead baseColor)
    {
        Arrowhead blendColor = default(Arrowhead);

        int marker = default(int), mode = default(int);

        if ((color.ᜁ() != 0xef))
        {
            return color;
        }
        marker = color.ᜃ();
        if ((marker != 0xf0))
        {
            return color;
        }
        blendColor = baseColor;
        mode = color.ᜇ();
        switch (mode)
        {
            case 1:
                double shadeFactor = color.ᜄ();
                // Maps ᜄ() inversely onto 0..1, e.g. 51 gives 0.8.
                shadeFactor = ((255
                            - shadeFactor)
                            / 255);

                HslColor hsl = new HslColor(blendColor.ᜉ());

                // Keeps hsl.ᜃ() times (1 - factor) before the MathHelper calls and rounding; 100
                // with factor 0.8 gives 20.
                hsl.ᜀ((float)System.Math.Round(MathHelper.ᜂ(MathHelper.ᜁ((hsl.ᜃ()
                                        - (hsl.ᜃ()
                                        * shadeFactor)), 0, 255))));
                color = hsl.ᜂ();

                break;
            case 2:
                double tintFactor = color.ᜄ();
                tintFactor = ((255
                            - tintFactor)
                            / 255);
                
                HsbColor hsb = new HsbColor(blendColor.ᜉ());
                
                // Closes that share of the gap from hsb.ᜃ() to 1: 0.5 with 0.8 gives 0.9.
                hsb.ᜀ((hsb.ᜃ()
                        + ((1 - hsb.ᜃ())
                        * tintFactor)));
                color = hsb.ᜁ();

                break;
            case 3:
            default:
                color = blendColor;
                break;
        }
        return color;
    }
}
