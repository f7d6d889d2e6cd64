/// <summary>
/// Shifts the hue of a color by an angle.
/// </summary>
internal class HueRotateEffect : ColorEffectBase
{
    #region Variables
    /// <summary>
    /// The angle by which the hue is turned.
    /// </summary>
    private AngleValue angle;
    #endregion
    #region SetInstanceParameter
    /// <summary>
    /// Gets or sets the angle by which the hue is turned.
    /// </summary>
    public AngleValue Angle
    {
        get
        {
            return angle;
        }
        set
        {
            this.angle = value;
        }
    }
    #endregion

    #region Override Methods

    /// <summary>
    /// Turns the hue of the color by the angle and keeps its alpha.
    /// </summary>
    /// <param name="color">The color to change.</param>
    /// <returns>The color with the shifted hue.</returns>
    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor temp = new HslColor(color);
        // Hue here is a fraction of a full turn, so degrees are divided by 360: a 90-degree angle
        // adds 0.25.
        temp.SetHue(temp.GetHue() + Angle.GetDegrees() / 360.0);
        // Alpha is taken from the input color, so turning the hue never changes transparency.
        return new ArgbColor(color.GetAlpha(), temp.ToRgb());
    }

    /// <summary>
    /// 创建当前实例的重复副本。
    /// </summary>
    /// <returns>当前实例的重复副本。</returns>
    public override ColorEffect Clone()
    {
        HueRotateEffect instance = new HueRotateEffect();
        instance.Angle = Angle;
        return instance;
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Creates the effect with a default angle.
    /// </summary>
    public HueRotateEffect()
    {
        // Angle starts set, so Apply can run before a caller assigns one.
        this.angle = new AngleValue();
    }
    #endregion
}
