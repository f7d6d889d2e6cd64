/// <summary>
/// Transform that rotates the hue of a color by a given angle.
/// </summary>
internal class RotationTransform : Transform
{
    #region Fields

    private AngleValue angle;

    #endregion

    #region Propeties

    #region Public

    /// <summary>
    /// Gets or sets the rotation angle.
    /// </summary>
    /// <value>The rotation angle.</value>
    public AngleValue Angle
    {
        get
        {
            return angle;
        }
        set
        {
            angle = value;
        }
    }

    #endregion

    #endregion

    #region Overrides

    public override ShadeColor Apply(ShadeColor color)
    {
        ColorAdjuster adjuster = new ColorAdjuster(color);
        // RotateHue takes a fraction of a full turn, so degrees are divided by 360; for example 90
        // degrees becomes 0.25 and 360 becomes 1.0.
        adjuster.RotateHue(Angle.GetDegrees() / 360d);
        // Alpha is taken from the input color, so rotation changes only the hue and leaves opacity
        // as it was.
        return new ShadeColor(color.GetAlpha(), adjuster.GetColor());
    }

    public override Options Clone()
    {
        RotationTransform transform = new RotationTransform();
        // The clone gets the same AngleValue reference rather than a new instance.
        transform.Angle = Angle;
        return transform;
    }

    #endregion
}
