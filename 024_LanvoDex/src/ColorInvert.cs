/// <summary>
/// Inverts each RGB channel by subtracting it from 255, so a red of 200 becomes 55, while alpha
/// passes through unchanged.
/// </summary>
internal class ColorInvert : FilterBase
{
    public ColorInvert()
    {
    }

    public override ColorValue Apply(ColorValue A_0)
    {
        return new ColorValue(A_0.A, 255 - A_0.R, 255 - A_0.G, 255 - A_0.B);
    }

    public override FilterFactory CreateNew()
    {
        return new ColorInvert();
    }
}
