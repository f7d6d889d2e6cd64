/*
 * Defines width conditions tested against a canvas size, and two color spaces, HSL and hex text,
 * that clone themselves and produce a Bounds color for rendering.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WidthCondition : Condition, ICondition
{
    public WidthCondition(Token name, Token value) : base(name, value)
    {
    }

    public override bool Matches(Canvas canvas)
    {
        // Requires exact equality between the parsed number and the canvas width, with no
        // tolerance.
        return GetValue().GetNumber() == canvas.GetSize().Width;
    }
}

internal class WidthAtLeastCondition : WidthCondition
{
    public WidthAtLeastCondition(Token name, Token value) : base(name, value)
    {
    }

    public override bool Matches(Canvas canvas)
    {
        // True when the value is at least the canvas width; a value of 800 matches any width up to
        // 800.
        return GetValue().GetNumber() >= canvas.GetSize().Width;
    }
}

internal class HslColor : ColorSpace
{
    private HueAngle hue;
    private ChannelValue saturation;
    private ChannelValue brightness;

    public HslColor()
    {
        hue = new HueAngle();
        saturation = new ChannelValue(0d);
        brightness = new ChannelValue(0d);
    }

    public ChannelValue Brightness
    {
        get { return brightness; }
        set { brightness = value; }
    }

    public ChannelValue Saturation
    {
        get { return saturation; }
        set { saturation = value; }
    }

    public HueAngle Hue
    {
        get { return hue; }
        set { hue = value; }
    }

    public override ChangeArgs Clone()
    {
        HslColor color = new HslColor();
        color.Brightness = Brightness;
        color.Saturation = Saturation;
        color.Hue = Hue;
        CopyTo(color);

        return color;
    }

    protected override Bounds ToColor(RenderContext context)
    {
        // Hue degrees are divided by 360, so 180 degrees becomes 0.5; brightness is passed before
        // saturation.
        HsvConverter converter = new HsvConverter(Hue.GetDegrees() / 360d, Brightness.GetValue(), Saturation.GetValue());
        return converter.GetColor();
    }
}

internal class HexColor : ColorSpace
{
    private string data = null;

    public HexColor()
    {
    }

    public HexColor(string hexValue)
    {
        HexValue = hexValue;
    }

    public String HexValue
    {
        get
        {
            // A null value, including one assigned through the setter, reads back as an empty
            // string, so HexValue never returns null.
            if (data == null)
                data = string.Empty;

            return data;
        }
        set { data = value; }
    }

    protected override Bounds ToColor(RenderContext context)
    {
        // Empty text yields Bounds.Empty without reaching the parser.
        if (HexValue.Length == 0) return Bounds.Empty;
        return Parse(HexValue);
    }

    public override ChangeArgs Clone()
    {
        HexColor color = new HexColor();
        color.HexValue = HexValue;
        CopyTo(color);

        return color;
    }

    internal static Bounds Parse(string data)
    {
        // Sets the top byte to all ones over whatever the parser returns, so a result of
        // 0x00112233 becomes 0xFF112233.
        int result = HexParser.ToInt32(data) | unchecked((int)0xff000000);
        return new Bounds(result);
    }
}
