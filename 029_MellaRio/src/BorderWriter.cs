/// <summary>
/// Only queries are declared, so callers cannot change the reported state through this interface.
/// </summary>
internal interface BorderWriter
{
    TextAlign Source();
    BrushBuilderBase BrushBuilder();
    bool IsActive();
    IPageLayout LineEndsView();
}
