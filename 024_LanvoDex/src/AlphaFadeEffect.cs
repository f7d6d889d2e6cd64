/// <summary>
/// Adds the fade amount, scaled to 0–255 and clamped, onto a color's alpha, keeping red, green and
/// blue unchanged.
/// </summary>
internal class AlphaFadeEffect:ColorEffect
{
#region  Methods

    public override ArgbColor Apply(ArgbColor A_0) {
        return new ArgbColor(A_0.GetAlpha()+ColorMath.ClampToByte(255*this.GetFadeAmount()),A_0.GetRed(),A_0.GetGreen(),A_0.GetBlue());
    }

    /// <summary>
    /// Returns a new instance without setting its fade amount.
    /// </summary>
    protected override ColorEffect CreateInstance() {
        return new AlphaFadeEffect();
    }
#endregion
}
