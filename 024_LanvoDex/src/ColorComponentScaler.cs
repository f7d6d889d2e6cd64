/*
 * Scales each of a color's three channels by Transformation.PropertyTransparency and rebuilds the
 * color in its original color space. Each channel goes through Transform, which converts it to a
 * double, multiplies it, bounds it and converts it back.
 */
using System;

internal class ColorComponentScaler : ColorEffect2
{
    public ColorComponentScaler()
    {
    }
    public ColorComponentScaler(EffectOptions pad)
    {
        this.PatchedFrom(pad);
    }

    /// <summary>
    ///     Transform a single color.
    /// </summary>
    public override Color Apply(Color value)
    {
        int channel0 = Transform(value.Channel0);
        int channel1 = Transform(value.Channel1);
        int channel2 = Transform(value.Channel2);
        return new Color(value.ColorSpace, channel0, channel1, channel2);
    }

    /// <summary>
    /// The product is bounded to 0..1 before converting back, so a factor above one cannot push a
    /// channel past full.
    /// </summary>
    private int Transform(int channel)
    {
        double normalized = ColorMath.Normalize(channel);
        normalized *= Transformation.PropertyTransparency;
        return ColorMath.Normalize(MathUtil.Range(normalized, 0d, 1d));
    }

    protected override ColorEffect2 Create()
    {
        return new ColorComponentScaler();
    }
}
