/// <summary>
/// Shape style whose constructor sets a theme from the render context's document index with null
/// color groups. Its indexed lookup returns PickShade over that theme's axis styles.
/// </summary>
internal class ItemFactory : ShapeStyleBase
{
    public ItemFactory(ChartRenderContext renderContext)
        : base(renderContext)
    {
        this.Theme(new ChartReferences(ChartDataHelper.CreateThemeFormat(renderContext.DocumentIndex()), (ThemeColorGroup)null, (DefaultThemeColorGroup)null));
    }

    internal override ColorModifier __n5feceb66ffc86f38d952786c(int index)
    {
        return ShapeStyleBase.PickShade(index, this.Theme().AxisRef.Styles());
    }
}
