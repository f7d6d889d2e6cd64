/*
 * Pairs a color space of type ic with a component array, stored as given without copying; the
 * explicit sprᴁ member forwards to GetColorSpace.
 */
using System.Drawing.Drawing2D;
internal class ColorValue : fd, sprᴁ
{
    private readonly ic colorSpace;

    private readonly double[] components;

    public ColorValue(ic space, double[] values)
    {
        colorSpace = space;
        components = values;
    }

    public ic GetColorSpace()
    {
        return colorSpace;
    }

    ic sprᴁ.ᜁ()
    {
        return GetColorSpace();
    }

    public double[] GetComponents()
    {
        return components;
    }
}
