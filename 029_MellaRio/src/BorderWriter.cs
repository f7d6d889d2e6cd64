/// <summary>
/// The chart line writer: the line kind is set through Kind(value) and the line ends through LineEndsView(); the rest are queries.
/// </summary>
internal partial interface BorderWriter
{
    TextAlign Source();
    BrushBuilderBase BrushBuilder();
    bool IsActive();
    IPageLayout LineEndsView();
    void Kind(TextAlign value);
}
