/// <summary>
/// Multiplies red, green and blue by the setting value, keeping alpha. Each channel is converted to
/// a double, scaled, clamped to 0..1 and converted back.
/// </summary>
internal class ColorScaleTransform : ColorTransform
{
    public ColorScaleTransform()
    {
    }
    public ColorScaleTransform(ColorSettings settings)
    {
        // Settings are stored here; the parameterless constructor leaves them unset.
        this.Settings(settings);
    }
    public override ArgbColor Transform(ArgbColor color)
    {
        int _newRed = this.ScaleChannel(color.Red());
        int _newGreen = this.ScaleChannel(color.Green());
        int _newBlue = this.ScaleChannel(color.Blue());
        return new ArgbColor(color.Alpha(), _newRed, _newGreen, _newBlue);
    }

    private int ScaleChannel(int channel)
    {
        double _temp = ChannelConverter.Convert(channel);
        _temp = _temp * this.Settings().Value();
        // Clamping stops a scale above one, or a negative one, from pushing the product outside
        // 0..1 before conversion back.
        return ChannelConverter.Convert(MathUtil.Clamp(_temp, 0, 1));
    }
    protected override ColorTransform Clone()
    {
        return new ColorScaleTransform();
    }
}
