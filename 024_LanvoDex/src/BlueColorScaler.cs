/// <summary>
/// Replaces the blue component of a color with the scaled source value.
/// </summary>
internal class BlueColorScaler : TransparencyRendererBase
{
    #region protected override methods
    public override Color TransformColor(Color A_0)
    {
        return new Color(A_0.A, A_0.R, A_0.G, ColorUtil.ToByte(255d * GetSource().GetValue()));
    }

    protected override TransparencyRendererBase Clone()
    {
        return new BlueColorScaler();
    }
    #endregion

    public BlueColorScaler()
    {
    }
}
