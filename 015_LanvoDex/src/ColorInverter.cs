/// <summary>
/// Inverts a colour by subtracting R, G and B each from 255 and keeping alpha, so A 200, R 10, G
/// 30, B 255 becomes A 200, R 245, G 225, B 0.
/// </summary>
internal class ColorInverter : SimpleColorEffect
{
    public override Argb ApplyToColor(Argb color)
    {
        return new Argb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
    }

    public override ColorModifier CreateNew()
    {
        return new ColorInverter();
    }

    public ColorInverter()
    {
    }
}
