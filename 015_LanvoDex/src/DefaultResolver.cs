/// <summary>
/// Resolves a brush or colour by passing the layout to the effect returned by
/// layout.Model.__n5feceb66ffc86f38d952786c(); when that returns null, GetDefault falls back to
/// PsBrush.CreateDefault() and CreateFor to ArgbColor.ArgbZero, while Apply does nothing and Clone
/// returns a fresh instance.
/// </summary>
internal class DefaultResolver : EffectBase, IStyleable {
    public override PsBrush GetDefault(ChartElementLayout layout) {
        EffectBase effect = layout.Model.__n5feceb66ffc86f38d952786c();
        if (effect == null) {
            return PsBrush.CreateDefault();
        }
        return effect.GetDefault(layout);
    }

    public override void Apply(IColorScheme scheme) {
    }

    public override EffectBase Clone() {
        return new DefaultResolver();
    }

    public override ArgbColor CreateFor(ChartElementLayout layout) {
        EffectBase effect = layout.Model.__n5feceb66ffc86f38d952786c();
        if (effect == null) {
            return ArgbColor.ArgbZero;
        }
        return effect.CreateFor(layout);
    }

    public DefaultResolver() {
    }
}
