/// <summary>
/// Abstract effect that applies a color scheme, clones itself and yields a color per layout; its
/// default brush is PsBrush.CreateDefault.
/// </summary>
internal abstract class EffectBase : IStyleable
{
    public abstract void  Apply(IColorScheme  scheme);
    
    public abstract EffectBase  Clone();

    public abstract ArgbColor  CreateFor(ChartElementLayout  layout);

    public virtual PsBrush  GetDefault(ChartElementLayout  layout)
    {
        return PsBrush.CreateDefault();
    }
}
