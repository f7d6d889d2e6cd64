/*
 * Fetches the store from the context, reads its entry at index, and hands that entry to the
 * context.
 */
#pragma warning disable CS0109
internal class HiddenStateTracker : NodeVisitor
{
    protected override void __n5feceb66ffc86f38d952786c(DocumentContext5 context, int index)
    {
        BookmarkStore store = context.tgj();
        context.Context().__n6b86b273ff34fce19d6b804e(store.adso(index));
    }
}
#pragma warning restore CS0109
