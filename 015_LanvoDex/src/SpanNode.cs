/// <summary>
/// Turns CurrentIndex into a style effect looked up through the layout's LayoutInfo, then Build
/// applies it to Host and returns it. Values 1 to 999 ask GetFillStyle for CurrentIndex − 1, and
/// values from 1001 ask GetFormatScheme for CurrentIndex − 1001. A null resolver, a null lookup or
/// any other index yields an EmptyStyle, so Build never applies null.
/// </summary>
internal class SpanNode : ChildElement {
    private const int ThemeIndexBase = 1001;
    private const int SchemeIndexBase = 1;
    private const int MaxSchemeIndex = 999;
    private int currentIndex;

    public int CurrentIndex {
        get {
            return currentIndex;
        }
        set {
            currentIndex = value;
        }
    }

    public EffectBase Build(ChartElementLayout layout) {
        EffectBase effect = CreateEffect(layout);
        effect.Apply(Host);
        return effect;
    }

    private EffectBase CreateEffect(ChartElementLayout layout) {
        EffectBase effect;
        effect = null;
        // Zero, negatives and 1000 match neither branch.
        if (CurrentIndex >= 1 && CurrentIndex <= 999) {
            effect = ResolveFromScheme(layout.LayoutInfo);
        } else if (CurrentIndex >= 1001) {
            effect = ResolveFromTheme(layout.LayoutInfo);
        }
        if (effect == null) {
            effect = new EmptyStyle();
        }
        return effect;
    }

    private EffectBase ResolveFromTheme(IThemeResolver resolver) {
        if (resolver == null) {
            return null;
        }
        int index = CurrentIndex - 1001;
        return resolver.GetFormatScheme(index);
    }

    private EffectBase ResolveFromScheme(IThemeResolver resolver) {
        if (resolver == null) {
            return null;
        }
        int index = CurrentIndex - 1;
        return resolver.GetFillStyle(index);
    }
}
