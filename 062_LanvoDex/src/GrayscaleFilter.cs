/*
 * Makes a color gray by weighting red, green and blue into one value that fills all three
 * channels, keeping alpha.
 */
using LanvoDex;


internal class GrayscaleFilter : PathTransformBase
{
    public override ArgbColor GetBrush(ArgbColor color)
    {
        double newColorDouble = 0.299 * color.Red + 0.587 * color.Green + 0.114 * color.Blue;

        // The cast truncates, so (200,100,50) weighs to 124.2 and becomes 124.
        int newColor = (int)newColorDouble;
        return new ArgbColor(color.Alpha, newColor, newColor, newColor);

    }

    public override ColorFilter Clone()
    {
        return new GrayscaleFilter();
    }

}
