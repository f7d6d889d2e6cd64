/// <summary>
/// A shape style whose Theme is picked from a static table by the context's DocumentIndex; the
/// table holds one entry, under key 1, built with all-null color groups.
/// </summary>
internal class DefaultLayout : ShapeStyleBase
{
    private static readonly ChartItemTable referenceTable;

    static DefaultLayout()
    {
        referenceTable = new ChartItemTable();

        referenceTable.afcw(1, new ChartReferences((ScaledThemeColorGroup) null, (ThemeColorGroup) null, (DefaultThemeColorGroup) null));
    }

    public DefaultLayout(ChartRenderContext context) : base(context)
    {
        base.Theme = referenceTable.afcw(context.DocumentIndex);
    }
}
