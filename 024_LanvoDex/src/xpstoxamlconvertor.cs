/// <summary>
/// 色相偏移
/// </summary>
internal class HueShifter : ColorEffect
{
    /// <summary>
    /// 色相偏移角度
    /// </summary>
    Angle m_HueShift;
    /// <summary>
    /// 色相偏移角度
    /// </summary>
    public Angle HueShift
    {
        get { return m_HueShift; }
        set { m_HueShift = value; }
    }

    public HueShifter()
    {
        m_HueShift = new Angle();
    }

    /// <summary>
    /// 转换颜色
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public override Color Apply(Color c)
    {
        StAngle s = new StAngle(c);
        // The shift is added as a fraction of a full turn, so 90 degrees adds 0.25 to the current
        // angle.
        s.SetAngle(s.GetAngle() + HueShift.Degrees / 360d);
        // The source alpha is carried over unchanged; only the colour part is shifted.
        return new Color(c.A, s.GetValue());
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    public override IEffect Clone()
    {
        HueShifter avs = new HueShifter();
        // The clone gets the same angle, so it shifts colours exactly like the original.
        avs.HueShift = HueShift;
        return avs;
    }
}

/// <summary>
/// 透明度调整
/// </summary>
internal class AlphaAdjuster : ParameterizedEffect
{
    /// <summary>
    /// 颜色
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public override Color Apply(Color c)
    {
        // Opacity is scaled to the 0–255 range before it is added, so an opacity of 0.5 gives
        // 127.5.
        return new Color(c.A, c.R, c.G + MathUtil.Fuel(255d * GetParam().Opacity), c.B);
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    protected override ParameterizedEffect CreateInstance()
    {
        return new AlphaAdjuster();
    }
}
