/// <summary>
/// Represents an effect that raises the blue channel of a color.
/// </summary>
internal class BlueBoost : ColorEffect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BlueBoost"/> class.
    /// </summary>
    public BlueBoost()
    {
    }

    /// <summary>
    /// Applies the boost to the specified color.
    /// </summary>
    public override ArgbColor Apply(ArgbColor color)
    {
        // The strength is scaled to the 0–255 channel range before it is added, so a strength of
        // 0.2 adds 51.
        return new ArgbColor(color.Alpha, color.Red, color.Blue + AngleMath.Round(255d * Amount.Value), color.Green);
    }

    /// <summary>
    /// Clones this instance of the <see cref="BlueBoost"/> class.
    /// </summary>
    protected override ColorEffect Clone()
    {
        return new BlueBoost();
    }
}
