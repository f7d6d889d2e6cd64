/// <summary>
/// Adds nothing to EffectRenderer beyond passing on the theme resolver.
/// </summary>
internal class ShapeWrapper : EffectRenderer
{
    public ShapeWrapper(IThemeResolver A_0) : base(A_0)
    {
    }
}
