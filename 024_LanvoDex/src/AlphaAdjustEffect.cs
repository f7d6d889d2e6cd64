/// <summary>
/// Returns a copy of the color whose third channel is raised by the settings Amount times 255,
/// rounded to an integer; the other three channels are unchanged.
/// </summary>
internal class AlphaAdjustEffect : ColorFilter
{
    public override AlignmentMode Apply(AlignmentMode sourceColor)
    {
        return new AlignmentMode(sourceColor.Channel1, sourceColor.Channel2, sourceColor.Channel3 +
            MathUtil.RoundToInt(255.0 * GetSettings().Amount), sourceColor.Channel4);
    }

    protected override ColorFilter CreateInstance()
    {
        return new AlphaAdjustEffect();
    }
}
