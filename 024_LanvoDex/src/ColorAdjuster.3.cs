/// <summary>
/// Builds a new color whose third channel is raised by the filter parameter times 255, rounded,
/// keeping the other channels.
/// </summary>
internal class ColorAdjuster : ColorFilter
{
    public override ColorValue Adjust(ColorValue A_0)
    {
        // For example, a parameter of 0.2 adds 51 to the third channel.
        return new ColorValue(A_0.GetFirstChannel(), A_0.GetSecondChannel(), A_0.GetThirdChannel() + MathUtil.Round(255.0 * GetParameter().GetValue()), A_0.GetFourthChannel());
    }

    protected override ColorFilter Create()
    {
        return new ColorAdjuster();
    }
}
