/// <summary>
/// Themes a shape style from a static table whose single entry, key 1, has all references null,
/// selected by document index.
/// </summary>
internal class BasicColorScheme : ShapeStyleBase
{
    private static readonly ChartItemTable items;

    static BasicColorScheme()
    {
        items = new ChartItemTable();
        items.SetItem(1, new ChartReferences(null, null, null));
    }

    public BasicColorScheme(ChartRenderContext context) : base(context)
    {
        Theme(items.GetItem(context.DocumentIndex()));
    }
}
