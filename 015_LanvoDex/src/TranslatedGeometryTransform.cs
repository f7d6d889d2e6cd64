/*
 * A color effect that adds the effect's parameter to the HSL lightness of a color and converts
 * back to RGB, keeping the color type.
 */
using LanvoDex.General.Paper.Drawing;

internal class TranslatedGeometryTransform : ColorEffect
{
    public override ColorValue Apply(ColorValue color)
    {
        HslColor hslColor = new HslColor(color);
        // Example: a lightness of 0.4 with a parameter of 0.2 becomes 0.6.
        hslColor.Lightness = hslColor.Lightness + GetParameter().ToDouble();
        return new ColorValue(color.GetColorType(), hslColor.ToRgb());
    }

    protected override ColorEffect CreateInstance()
    {
        return new TranslatedGeometryTransform();
    }

    public TranslatedGeometryTransform()
    {
    }
}
