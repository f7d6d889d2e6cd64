/// <summary>
/// Adds 255 times GetThickness().afcg(), rounded to an int, to the color's blue channel, keeping
/// alpha, red and green; the parameterless override returns a new AlphaOffsetTransform.
/// </summary>
internal class AlphaOffsetTransform : ThickPathBase
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        int blue = color.Blue();
        double offset = 255.0 * GetThickness().afcg();
        int rounded = MathUtil.RoundToInt(offset);
        int value = blue + rounded;
        return new ArgbColor(color.Alpha(), color.Red(), color.Green(), value);
    }

    protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
    {
        return new AlphaOffsetTransform();
    }
}
