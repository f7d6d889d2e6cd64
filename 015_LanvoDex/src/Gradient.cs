/// <summary>
/// Holds per-color transforms. Three ColorEffect classes scale Degree().Value by 255, convert the
/// result with MathHelper.ToByte, and place it in one part of the resulting color. IvertGradient
/// instead inverts the RGB channels and keeps alpha. CreateNew and Clone each return a new instance
/// of their own class.
/// </summary>
class CubicPathGradient : ColorEffect
{
    #region ColorEffect members

    public override ArgbColor Apply(ArgbColor src)
    {
        // The scaled degree is added to the existing red value rather than replacing it, while
        // alpha, green and blue pass through unchanged.
        return new ArgbColor(src.A, src.R + MathHelper.ToByte(255d * Degree().Value), src.G, src.B);
    }

    protected override ColorEffect CreateNew()
    {
        return new CubicPathGradient();
    }

    #endregion
}

class AlphaLeadFilter : ColorEffect
{
    #region ColorEffect members

    public override ArgbColor Apply(ArgbColor src)
    {
        // The color is built from the scaled degree together with the whole source color.
        return new ArgbColor(MathHelper.ToByte(255d * Degree().Value), src);
    }

    protected override ColorEffect CreateNew()
    {
        return new AlphaLeadFilter();
    }

    #endregion
}

class IvertGradient : Gradient
{
    #region Gradient members

    public override ArgbColor Apply(ArgbColor src)
    {
        // Each RGB channel is mirrored around 255; for example, R 200 becomes 55 and G 0 becomes
        // 255.
        return new ArgbColor(src.A, 255 - src.R, 255 - src.G, 255 - src.B);
    }

    public override ColorTransform Clone()
    {
        return new IvertGradient();
    }

    #endregion
}

class AlphaFilter : ColorEffect
{
    #region ColorEffect members

    public override ArgbColor Apply(ArgbColor src)
    {
        // Here the scaled degree replaces blue, and alpha, red and green are unchanged.
        return new ArgbColor(src.A, src.R, src.G, MathHelper.ToByte(255d * Degree().Value));
    }

    protected override ColorEffect CreateNew()
    {
        return new AlphaFilter();
    }

    #endregion
}
