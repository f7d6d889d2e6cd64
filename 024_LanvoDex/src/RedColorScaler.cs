/// <summary>
/// Replaces the red component of a color with the scaled source value.
/// </summary>
internal class RedColorScaler : TransparencyRendererBase
{
    public override Color TransformColor(Color A_0)
    {
        return new Color(A_0.A, ColorUtil.ToByte(255d * GetSource().GetValue()), A_0.G, A_0.B);
    }

    protected override TransparencyRendererBase Clone()
    {
        return new RedColorScaler();
    }

    public RedColorScaler()
    {
    }
}
