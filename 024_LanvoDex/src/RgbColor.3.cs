/*
 * Stores a color as red, green and blue channel values and converts it to an integer Color. Each
 * channel's fraction is scaled to the 0–255 range. Clone builds a copy carrying the same channels
 * and the base-class state.
 */
using System.Runtime.CompilerServices;

internal class RgbColor : ComponentColor
{
    /// <summary>
    /// Each channel starts as ChannelValue(0.0), so every channel is set before any setter is
    /// called.
    /// </summary>
    private ChannelValue blue = new ChannelValue(0.0);
    private ChannelValue green = new ChannelValue(0.0);
    private ChannelValue red = new ChannelValue(0.0);

    [SpecialName]
    public ChannelValue Red()
    {
        return red;
    }

    [SpecialName]
    public void SetRed(ChannelValue A_0)
    {
        red = A_0;
    }

    [SpecialName]
    public ChannelValue Green()
    {
        return green;
    }

    [SpecialName]
    public void SetGreen(ChannelValue A_0)
    {
        green = A_0;
    }

    [SpecialName]
    public ChannelValue Blue()
    {
        return blue;
    }

    [SpecialName]
    public void SetBlue(ChannelValue A_0)
    {
        blue = A_0;
    }

    protected override Color ToRgb(ColorContext A_0)
    {
        // A fraction of 1.0 gives 255 and 0.0 gives 0; in-between values such as 0.5 give 127.5
        // before MathHelper.ToInt turns them into an integer.
        int value = MathHelper.ToInt(Red().Fraction() * 255.0);
        int value2 = MathHelper.ToInt(Green().Fraction() * 255.0);
        int value3 = MathHelper.ToInt(Blue().Fraction() * 255.0);
        return new Color(value, value2, value3);
    }

    public override ColorCopy Clone()
    {
        RgbColor copy = new RgbColor();
        copy.SetRed(Red());
        copy.SetGreen(Green());
        copy.SetBlue(Blue());
        // The copy gets the channels through the setters, then CopyBaseTo adds whatever state the
        // base class holds.
        CopyBaseTo(copy);
        return copy;
    }
}
