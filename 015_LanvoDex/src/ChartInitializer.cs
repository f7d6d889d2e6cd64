/// <summary>
/// Passes a theme entry to the base Theme method, looked up in a static table by document index;
/// the table holds one entry, under key 1, whose three color-group references are all null.
/// </summary>
internal class ChartInitializer : ShapeStyleBase
{
    private static readonly ChartItemTable styles;

    static ChartInitializer()
    {
        styles = new ChartItemTable();
        styles.Add(1, new ChartReferences((ScaledThemeColorGroup)null, (ThemeColorGroup)null, (DefaultThemeColorGroup)null));
    }

    public ChartInitializer(ChartRenderContext context)
        : base(context)
    {
        this.Theme(styles.Get(context.DocumentIndex()));
    }
}
