/// <summary>
/// Scales only green by Parameter.Value and rounds it, so green 100 at 0.5 gives 50.
/// </summary>
internal class ScaleFilter : Effect
{
    #region Override methods

    public override Color2 Apply(Color2 color)
    {
        return new Color2(color.A, color.R, AngleMath.Round(color.G * Parameter.Value), color.B);
    }

    protected override Effect CreateInstance()
    {
        return new ScaleFilter();
    }

    #endregion
}
