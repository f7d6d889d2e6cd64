/*
 * Maps line style ids to a fixed fill, outline and effect combination and applies the one chosen
 * by the render context. The registry is static, so it is filled once by the static constructor
 * and shared by every instance. Each constructed table looks up the context's style id and passes
 * the entry to ApplyStyle. How an unregistered id is handled depends on Lookup.
 */
#nullable disable
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemedLineStyleTable : BinderBase
{
    private static readonly ReferenceRegistry styles;

    static ThemedLineStyleTable()
    {
      ThemedLineStyleTable.styles = new ReferenceRegistry();
      // Ids come in six groups of three, starting at 1, 9, 17, 25, 33 and 41. Within a group, the
      // first outline is Dark1 at shade 85, the second Dark1 at shade 95, and the third the base
      // color at tint 25.
      ThemedLineStyleTable.styles.Register(1, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, null), new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(85d)), (StyleEffectChoice) null));
      ThemedLineStyleTable.styles.Register(2, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, null), new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(95d)), (StyleEffectChoice) null));
      ThemedLineStyleTable.styles.Register(3, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, null), new OutlineStyleChoice(0, StyleDefaults.BaseColor, StyleDefaults.Tint(25d)), (StyleEffectChoice) null));
      // Ids 9 to 11 repeat 1 to 3 exactly, but add a Dark1 effect whose first argument is 0.
      ThemedLineStyleTable.styles.Register(9, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, null), new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(85d)), new StyleEffectChoice(0, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(10, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, null), new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(95d)), new StyleEffectChoice(0, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(11, new RegistryItem(new FillStyleChoice(0, ThemeColor.Text1, null), new OutlineStyleChoice(0, StyleDefaults.BaseColor, StyleDefaults.Tint(25d)), new StyleEffectChoice(0, ThemeColor.Dark1, null)));
      // From id 17 on, the fill is dropped and the outline's first argument becomes 2; ids 17 to
      // 19 use effect argument 1, while 25 to 27 use 2.
      ThemedLineStyleTable.styles.Register(17, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, ThemeColor.Dark1, StyleDefaults.Shade(85d)), new StyleEffectChoice(1, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(18, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, ThemeColor.Dark1, StyleDefaults.Shade(95d)), new StyleEffectChoice(1, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(19, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, StyleDefaults.BaseColor, StyleDefaults.Tint(25d)), new StyleEffectChoice(1, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(25, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, ThemeColor.Dark1, StyleDefaults.Shade(85d)), new StyleEffectChoice(2, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(26, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, ThemeColor.Dark1, StyleDefaults.Shade(95d)), new StyleEffectChoice(2, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(27, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, StyleDefaults.BaseColor, StyleDefaults.Tint(25d)), new StyleEffectChoice(2, ThemeColor.Dark1, null)));
      // Ids 33 and 34 fill with Dark1 rather than Text1 and have no effect. Id 35 fills with the
      // base color at shade 25.
      ThemedLineStyleTable.styles.Register(33, new RegistryItem(new FillStyleChoice(0, ThemeColor.Dark1, null), new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(85d)), (StyleEffectChoice) null));
      ThemedLineStyleTable.styles.Register(34, new RegistryItem(new FillStyleChoice(0, ThemeColor.Dark1, null), new OutlineStyleChoice(0, ThemeColor.Dark1, StyleDefaults.Shade(95d)), (StyleEffectChoice) null));
      ThemedLineStyleTable.styles.Register(35, new RegistryItem(new FillStyleChoice(0, StyleDefaults.BaseColor, StyleDefaults.Shade(25d)), new OutlineStyleChoice(0, StyleDefaults.BaseColor, StyleDefaults.Tint(25d)), (StyleEffectChoice) null));
      ThemedLineStyleTable.styles.Register(41, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, ThemeColor.Dark1, StyleDefaults.Shade(85d)), new StyleEffectChoice(2, ThemeColor.Dark1, null)));
      // Id 42 differs from id 26 only in its outline, which has no shade modifier, while 41 and 43
      // match 25 and 27.
      ThemedLineStyleTable.styles.Register(42, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, ThemeColor.Dark1, null), new StyleEffectChoice(2, ThemeColor.Dark1, null)));
      ThemedLineStyleTable.styles.Register(43, new RegistryItem((FillStyleChoice) null, new OutlineStyleChoice(2, StyleDefaults.BaseColor, StyleDefaults.Tint(25d)), new StyleEffectChoice(2, ThemeColor.Dark1, null)));
    }

    public ThemedLineStyleTable(RenderContext context)
      : base(context)
    {
      // The style is applied during construction, so the instance is fully styled as soon as the
      // base constructor and this lookup complete.
      this.ApplyStyle(ThemedLineStyleTable.styles.Lookup(context.StyleId()));
    }
}
