using System;

/// <summary>
/// Represents path custom AppearanceOptions class.
/// </summary>
internal class PathCustomAppearanceOptions : FilterBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PathCustomAppearanceOptions"/> class.
    /// </summary>
    public PathCustomAppearanceOptions()
        : base()
    {

    }
    public PathCustomAppearanceOptions(PixelInput settings)
    {
        this.Settings = settings;
    }
    /// <summary>
    /// Returns the result of the changed color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>The changed color.</returns>
    public override Bounds Apply(Bounds color)
    {
        // Only A, R and G are scaled, each on its own; Pen is passed through unchanged.
        int a = GetValue(color.A);
        int r = GetValue(color.R);
        int g = GetValue(color.G);
        return new Bounds(color.Pen, a, r, g);
    }

    private int GetValue(int value)
    {
        double percentage = GammaCodec.DivideWithBoundsCheck(value);
        percentage = percentage * this.Settings.Opacity;
        // The scaled fraction is bounded to 0..1 before it is converted back, so an Opacity above
        // 1 or below 0 cannot push a channel out of range. For example, an Opacity of 0.5 halves
        // each fraction.
        return GammaCodec.MultiplyWithBoundsCheck(MathMax.Maximum(percentage, 0.0d, 1.0d));
    }

    #region ICloneable Members

    /// <summary>
    /// Returns an object with the same data as the current object.
    /// </summary>
    /// <returns>An object with the same data as the current object.</returns>
    protected override FilterBase Clone()
    {
        return new PathCustomAppearanceOptions(this.Settings);
    }

    #endregion
}
