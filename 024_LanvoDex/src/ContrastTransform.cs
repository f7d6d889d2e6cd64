/// <summary>
/// Adjusts contrast by passing each of the red, green and blue channels through SrgbConverter,
/// changing it by the scale value, and converting back to a byte, while alpha passes through
/// unchanged.
/// </summary>
internal class ContrastTransform : ColorTransform 
{
    public ContrastTransform()
        : base()
    { }

    public ContrastTransform(ScaleValue A_1)
        : this()
    {
        SetScale(A_1);
    }

    public override ColorValue2 Transform(ColorValue2 A_1)
    {
        int red = AdjustChannel(A_1.GetRed());
        int green = AdjustChannel(A_1.GetGreen());
        int blue = AdjustChannel(A_1.GetBlue());
        return new ColorValue2(A_1.GetAlpha(), red, green, blue);
    }

    private int AdjustChannel(int A_1)
    {
        double value = SrgbConverter.ToLinearChannel(A_1);
        double contrast = GetScale().GetValue();

        // A positive contrast c maps v to v*c + (1 - c), so c = 0.5 turns 0 into 0.5 and leaves 1
        // at 1; otherwise v is scaled by 1 + c, so c = -0.5 halves it.
        if (contrast > 0)
        {
            value = value * contrast + (1.0 - contrast);
        } else
        {
            value *= (1.0 + contrast);
        }

        return SrgbConverter.ToGammaByte(value);
    }

    protected override ColorTransform Clone()
    {
        return new ContrastTransform();
    }
}
