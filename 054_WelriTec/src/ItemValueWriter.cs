internal class ItemValueWriter : PageIterator
{
    protected override void OnSeek(DocumentContext5 context, int index)
    {
        TableStore store = context.tfj();
        context.Context2().__n6b86b273ff34fce19d6b804e(store.adro(index));
    }
}
