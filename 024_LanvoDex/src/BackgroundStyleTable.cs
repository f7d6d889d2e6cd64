/*
 * Builds a single static registry that maps style indices to outline-only items, with no fill and
 * no effect, and each instance applies the item looked up by its context's style index. Indices 1,
 * 33 and 41 use fixed theme colours, and indices from 35 upward take one accent colour each.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class BackgroundStyleTable : BinderBase
{
    private static readonly ReferenceRegistry registry;

    static BackgroundStyleTable()
    {
        registry = new ReferenceRegistry();
        registry.Register(1, new RegistryItem((FillStyleChoice)null, new OutlineStyleChoice(0, ThemeColor.Background1, StyleDefaults.Shade(20d)), (StyleEffectChoice)null));
        registry.Register(33, new RegistryItem((FillStyleChoice)null, new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(20d)), (StyleEffectChoice)null));
        // Accent i is registered under 35 + i, so the third accent (i = 2) is registered under 37;
        // index 41 is registered after this loop.
        for (int i = 0; i < StyleDefaults.AccentColors.Length; i++)
        {
            registry.Register(35 + i, new RegistryItem((FillStyleChoice)null, new OutlineStyleChoice(0, StyleDefaults.AccentColors[i], StyleDefaults.Shade(20d)), (StyleEffectChoice)null));
        }
        registry.Register(41, new RegistryItem((FillStyleChoice)null, new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(95d)), (StyleEffectChoice)null));
    }

    public BackgroundStyleTable(RenderContext context) : base(context)
    {
        this.ApplyItem(registry.Lookup(context.StyleIndex()));
    }
}
