// Written from its caller (EntryIndexer WritePeekItems, the legend entries): the legend-entry list of the
// output's legend adds an entry by its series index (both implementers hold AddNew(int) public: ElementCollection2 for
// ChartView, ItemCollection2 for PagePreview), and an entry is marked deleted by the flag both entry classes hold first
// (TextCell visible, CellTextStyle active), which the legend counts out and skips (MellaRio.Wpf.25 GetVisibleCount /
// IsHiddenAt, ItemCollection2.VisibleCount).
internal partial interface IElementSet
{
    ElementBase AddNew(int index);
}

internal partial interface ElementBase
{
    bool IsDeleted { set; }
}

internal partial class TextCell
{
    bool ElementBase.IsDeleted
    {
        set { set_Visible(value); }
    }
}

internal partial class CellTextStyle
{
    bool ElementBase.IsDeleted
    {
        set { Active(value); }
    }
}
