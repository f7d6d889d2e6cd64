/// <summary>
/// Keeps a color's alpha, red and blue, and replaces the channel between red and blue with the
/// operand's value scaled by 255.
/// </summary>
internal class ValueConverter : ChannelConverter
{
    public override ArgbColor Convert(ArgbColor color)
    {
        // For example, an operand value of 0.5 gives 127.5, which ColorMath.ToByte turns into a
        // byte.
        return new ArgbColor(color.GetAlpha(), color.GetRed(), ColorMath.ToByte(255d * GetOperand().GetValue()), color.GetBlue());
    }

    protected override ChannelConverter Create()
    {
        return new ValueConverter();
    }

    public ValueConverter()
    {
    }
}
