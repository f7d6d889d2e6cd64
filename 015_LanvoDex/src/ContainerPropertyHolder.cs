/// <summary>
/// Base renderer plus a settable color-scheme owner; construction just forwards the theme resolver
/// to the base.
/// </summary>
internal class ContainerPropertyHolder : EffectRenderer
{
    private IColorScheme owner;

    public IColorScheme Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public ContainerPropertyHolder(IThemeResolver resolver)
        : base(resolver)
    {
    }
}
