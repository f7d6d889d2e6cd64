/*
 * Multiplies only the green channel by the option value and passes it through ClampToByte, leaving
 * alpha, red and blue unchanged.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

[System.Serializable]
internal class ChannelScaleTransform : ColorTransform
{
    public override ArgbColor Transform(ArgbColor color)
    {
        // With a factor of 0.5, a green of 200 becomes 100.
        ArgbColor result = new ArgbColor(color.GetAlpha(), color.GetRed(), ColorMath.ClampToByte(color.GetGreen() * GetOptions().GetValue()),
            color.GetBlue()
        );

        return result;
    }
    protected override ColorTransform Clone()
    {
        ChannelScaleTransform copy = new ChannelScaleTransform();
        return copy;
    }
}
