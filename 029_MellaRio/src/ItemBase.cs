using System;

/// <summary>
/// IsDirty can only be set. Left, Top, Index and Count are read-only, while Width can also be set.
/// </summary>
internal partial interface ItemBase : IDisposable
{
#if MELLARIO_TRENDLINE_UNUSED // no built file reads or sets these through ItemBase, and its implementers DrawingItem and PageView hold them under other names that no twin settles
    BorderWriter Writer { get; }
    IItemCollection Items { get; }
    double Width { get; set; }
    bool IsVisible { get; }
    bool IsSelected { get; set; }
    double Left { get; }
    double Top { get; }
    bool IsDirty { set; }
    string Name { get; set; }
    int Index { get; }
    TrendType Trend { get; set; }
    IWorkbookStream Stream { get; }
    int Count { get; }
#endif
}
