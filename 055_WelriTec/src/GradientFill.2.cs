/// <summary>
/// Holds gradient fill settings, a shade type plus angle, scale, offset and spread, as plain
/// read/write properties that store values without checking ranges.
/// </summary>
internal class GradientFill
{
    #region Fields

    /// <summary>
    /// Until set, this holds the enum's zero value and the integers hold 0.
    /// </summary>
    private WelriTec.Documents.GradientShadeType shadeType;
    private int angle;
    private int scale;
    private int offset;
    private int spread;

    #endregion

    #region Properties

    internal WelriTec.Documents.GradientShadeType ShadeType
    {
        get { return shadeType; }
        set { shadeType = value; }
    }

    internal int Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    internal int Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    internal int Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal int Spread
    {
        get { return spread; }
        set { spread = value; }
    }

    #endregion
}
