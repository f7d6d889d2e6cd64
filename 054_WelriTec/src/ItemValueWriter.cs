/// <summary>
/// Writes the table store's entry at the sought index as a comment end.
/// </summary>
internal class ItemValueWriter : PageIterator
{
    protected override void OnSeek(DocumentContext5 context, int index)
    {
        TableStore store = context.tfj();
        context.Context2().WriteCommentEnd(store.adro(index));
    }
}
