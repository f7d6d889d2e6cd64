// Rest of the chart legend ShapeLayout (src/MellaRio.Wpf.25.cs): the IPropertyHolder names and the entry names its callers (SheetLayout2) use.
internal partial class ShapeLayout
{
    void IPropertyHolder.SetVisible(bool visible)
    {
        Visible(visible);
    }

    void IPropertyHolder.SetMode(LayoutMode2 mode)
    {
        Mode(mode);
    }

    IElementSet IPropertyHolder.GetElements()
    {
        return Elements();
    }

    // Number of the series' points whose legend entries are not hidden.
    internal int GetEntryCount(ChartSeriesGroup series)
    {
        return GetVisibleCount(series);
    }

    internal bool IsEntryHidden(int key)
    {
        return IsHiddenAt(key);
    }
}
