/*
 * Turns a color gray from a weighted sum of red, green and blue, and keeps alpha.
 */
using LanvoDex.Graphics;
class GrayscaleFilter : FilterBase
{
    public override Argb Apply(Argb color)
    {
        double gray = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
        // The int cast truncates, so a weighted sum of 127.9 becomes 127 in every channel.
        return new Argb(color.Alpha, (int)gray, (int)gray, (int)gray);
    }
    public override IPixelFilter Clone()
    {
        return new GrayscaleFilter();
    }
}
