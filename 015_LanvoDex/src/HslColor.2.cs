/// <summary>
/// HSL 颜色值
/// </summary>
class HslColor : CssColorValue
{
    private Angle hue;
    private Percentage lightness;
    private Percentage saturation;

    /// <summary>
    /// Starts with zero saturation and zero lightness, and the hue is whatever a default Angle
    /// holds, so an unset instance resolves from those components.
    /// </summary>
    public HslColor()
    {
        hue = new Angle();
        lightness = new Percentage(0d);
        saturation = new Percentage(0d);
    }

    /// <summary>
    /// 饱和度
    /// </summary>
    public Percentage Saturation
    {
        get { return saturation; }
        set { saturation = value; }
    }

    /// <summary>
    /// 亮度
    /// </summary>
    public Percentage Lightness
    {
        get { return lightness; }
        set { lightness = value; }
    }

    /// <summary>
    /// 色相
    /// </summary>
    public Angle Hue
    {
        get { return hue; }
        set { hue = value; }
    }

    /// <summary>
    /// 复制对象
    /// </summary>
    /// <returns></returns>
    public override CssValue Clone()
    {
        HslColor color = new HslColor();
        color.Saturation = this.Saturation;
        color.Lightness = this.Lightness;
        color.Hue = this.Hue;
        // The three HSL components are assigned through their properties first, and then CopyTo
        // carries over the state held by the base CssColorValue.
        CopyTo(color);
        return color;
    }

    /// <summary>
    /// 转换为 RGB 颜色
    /// </summary>
    /// <returns></returns>
    protected override Color2 Resolve(ChartSourceSettings settings)
    {
        HslColor2 hsl = new HslColor2(this.Hue.Degrees / 360d, this.Saturation.Fraction, this.Lightness.Fraction);
        return hsl.ToRgb();
    }
}
