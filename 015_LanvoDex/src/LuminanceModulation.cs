/// <summary>
/// Scales the luminance read from ColorChannels by the effect value, so 0.5 halves it; the rebuilt
/// color keeps the source alpha.
/// </summary>
internal class LuminanceModulation : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        ColorChannels channels = new ColorChannels(color);
        channels.SetLuminance(channels.GetLuminance() * this.GetValue().ToDouble());
        return new Argb(color.Alpha(), channels.ToColor());
    }

    protected override ColorEffect CreateInstance()
    {
        return new LuminanceModulation();
    }
}
