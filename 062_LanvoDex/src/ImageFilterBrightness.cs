/*
 * Adds Delta times 255, rounded, to the alpha channel and keeps the color channels; a Delta of 0.2
 * adds 51.
 */
using LanvoDex;


internal class ImageFilterBrightness : ImageFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha + MathUtil.RoundToInt(255d * this.Delta.Value), color);
    }

    protected override ImageFilter Clone()
    {
        return new ImageFilterBrightness();
    }

}
