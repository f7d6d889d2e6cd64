internal class OpacityEffect : TransformBase
{
    #region Override Methods

    public override ArgbColor Apply(ArgbColor color)
    {
        // The amount is scaled to 0-255 steps: an amount of 0.2 adds 51 to green.
        return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen() + (ColorMath.Round((255 * this.GetAmount().GetValue()))), color.GetBlue());
    }

    /// <summary>
    /// Creates a new instance of this effect.
    /// </summary>
    /// <returns>a new instance object.</returns>
    protected override TransformBase Create()
    {
        return new OpacityEffect();
    }
    #endregion
}
