/*
 * Builds a single static registry that maps style indices 1, 33, 35 and 41 to fill-only items,
 * with no outline and no effect. Index 35 reuses index 33's Dark1 colour but adds a Tint(25)
 * converter. Each instance looks up its context's style index and applies the matching item.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class TextStyleTable : BinderBase
{
    private static readonly ReferenceRegistry registry;

    static TextStyleTable()
    {
        registry = new ReferenceRegistry();
        registry.Register(1, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, (IConverter)null), (OutlineStyleChoice)null, (StyleEffectChoice)null));
        registry.Register(33, new RegistryItem(new FillStyleChoice(0, ThemeColor.Dark1, (IConverter)null), (OutlineStyleChoice)null, (StyleEffectChoice)null));
        registry.Register(35, new RegistryItem(new FillStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Tint(25d)), (OutlineStyleChoice)null, (StyleEffectChoice)null));
        registry.Register(41, new RegistryItem(new FillStyleChoice(0, ThemeColor.Light1, (IConverter)null), (OutlineStyleChoice)null, (StyleEffectChoice)null));
    }

    public TextStyleTable(RenderContext context) : base(context)
    {
        this.ApplyItem(registry.Lookup(context.StyleIndex()));
    }
}
