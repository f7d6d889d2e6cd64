/// <summary>
/// Shifts the hue of a color by a configurable angle.
/// </summary>
internal partial class HueShiftFilter : bl
{
    /// <summary>
    /// Gets or sets the hue shift angle, in degrees.
    /// </summary>
    public sprί HueShift
    {
        get
        {
            return mzp;
        }
        set
        {
            mzp = value;
        }
    }

    public HueShiftFilter()
    {
        // A fresh value is assigned so HueShift is never null on a new filter.
        mzp = new sprί();
    }

    /// <summary>
    /// Rotates the hue of the specified color.
    /// </summary>
    /// <returns>The color with its hue shifted.</returns>
    public override sprḕ Apply(sprḕ A_0)
    {
        pk newPoint = new pk(A_0);
        // The angle is divided by 360 so degrees become a fraction of a full turn; 90 degrees adds
        // 0.25.
        newPoint.ᜂ(newPoint.ᜂ() + HueShift.ᜂ() / 360d);

        // The first component of the input is passed through unchanged; only the hue-derived value
        // is rebuilt.
        return new sprḕ(A_0.ᜁ(), newPoint.ᜁ());
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public override sprᨴ ᜄ()
    {
        var result = new HueShiftFilter();
        // The copy shares the same angle value.
        result.HueShift = HueShift;
        return result;
    }
}
