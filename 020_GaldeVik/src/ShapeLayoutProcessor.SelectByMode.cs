// The item selection ShapeLayoutProcessor calls and no folder holds.
internal partial class ShapeLayoutProcessor
{
    /// <summary>The items of the given symbology, in list order.</summary>
    private static PathBuilderList SelectByMode(PathBuilderList items, EncodingMode mode)
    {
        PathBuilderList selected = new PathBuilderList();
        foreach (BarcodeItem item in items)
        {
            if (item.Category == mode)
            {
                selected.Add(item);
            }
        }
        return selected;
    }
}
