/// <summary>
/// Shifts the hue of a color by half a turn.
/// </summary>
internal class ModuloTransform : ColorTransform
{
    public ModuloTransform()
    {
    }

    public override ColorRgb NormalizeValue(ColorRgb color)
    {
        HslColor hslColor = new HslColor(color);
        // Hue is on a 0..1 scale, so adding 0.5 is half a turn; values above 1 wrap back, e.g. 0.8
        // becomes 0.3.
        double hue = hslColor.Hue + 0.5;
        if (hue > 1)
        {
            hue--;
        }
        hslColor.Hue = hue;
        return hslColor.ToRgb();
    }

    public override ITransform CreateNew()
    {
        return new ModuloTransform();
    }
}
