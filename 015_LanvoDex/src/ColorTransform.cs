/// <summary>
/// Scales the three colour channels of an ArgbColor in linear light by the stored thickness value,
/// clamps each result to 0–1, and passes value.xyw() through unchanged as the first constructor
/// argument.
/// </summary>
internal class ColorTransform : ThickPathBase
{
    public ColorTransform() { }

    public ColorTransform(ScaledValue measurement)
    {
        this.SetThickness(measurement);
    }

    public override ArgbColor Modify(ArgbColor value)
    {
        int R = this.AdjustChannel(value.xyx());
        int G = this.AdjustChannel(value.xyy());
        int B = this.AdjustChannel(value.xyz());
        return new ArgbColor(value.xyw(), R, G, B);
    }

    private int AdjustChannel(int channel)
    {
        // Each channel goes byte to linear, is multiplied, then goes back; a linear 0.6 times a
        // value of 2 gives 1.2, which is clamped to 1.
        double num = SrgbConverter.ByteToLinear(channel);
        num *= this.GetThickness().Value();
        return SrgbConverter.LinearToByte(MathHelper.Clamp(num, 0d, 1d));
    }

    protected override ThickPathBase CreateInstance()
    {
        return new ColorTransform();
    }
}
