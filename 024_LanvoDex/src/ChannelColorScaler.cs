/// <summary>
/// Scales a channel of a color by the factor of this scaler.
/// </summary>
internal class ChannelColorScaler : ColorScaler
{
    public override Color Scale(Color color)
    {
        // Channel 200 with factor 0.5 gives 100; other channels come from color.
        return new Color(ByteConverter.ToByte(color.GetChannel() * GetFactor().GetValue()), color);
    }

    protected override ColorScaler Clone()
    {
        return new ChannelColorScaler();
    }
}
