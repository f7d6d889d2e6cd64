/// <summary>
/// Holds red, green and blue channels, each starting as a Channel built from 0, and turns them into
/// a ColorValue by multiplying each channel's ToRGBIntValue result by 255 and rounding it with
/// AngleMath.Round. The properties read and write the backing fields directly. Clone builds a new
/// model, gives it the three current channels, passes it to AddStrategy and then returns it.
/// </summary>
internal class RgbColorModel : ColorBase
{
    public Channel Red
    {
        get
        {
            return red;
        }
        set
        {
            red = value;
        }
    }

    public Channel Green
    {
        get
        {
            return green;
        }
        set
        {
            green = value;
        }
    }

    public Channel Blue
    {
        get
        {
            return blue;
        }
        set
        {
            blue = value;
        }
    }

    protected override ColorValue ToColor(PixelContext context)
    {
        int r = AngleMath.Round(Red.ToRGBIntValue() * 255d);
        int g = AngleMath.Round(Green.ToRGBIntValue() * 255d);
        int b = AngleMath.Round(Blue.ToRGBIntValue() * 255d);
        return new ColorValue(r, g, b);
    }

    public override IColorNode Clone()
    {
        RgbColorModel clone = new RgbColorModel();
        clone.Red = Red;
        clone.Green = Green;
        clone.Blue = Blue;
        AddStrategy(clone);
        return clone;
    }

    public RgbColorModel()
    {
        blue = new Channel(0d);
        green = new Channel(0d);
        red = new Channel(0d);
    }
}
