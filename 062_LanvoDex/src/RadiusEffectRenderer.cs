/// <summary>
/// Effect renderer with a radius value that starts at zero. Its getter is named Order and its
/// setter Radius, and both use the same field.
/// </summary>
internal class RadiusEffectRenderer : EffectRendererBase
{
    private ScaledValue radius = new ScaledValue(0.0);

    public RadiusEffectRenderer(ThemeResolver A_0) : base(A_0)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ScaledValue Order()
    {
        return radius;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Radius(ScaledValue A_0)
    {
        radius = A_0;
    }
}
