/// <summary>
/// Visitor that wraps the string read at an index in a Node for the context's document and passes
/// it on.
/// </summary>
internal class SpacingStateTracker : NodeVisitor
{
    protected override void __n5feceb66ffc86f38d952786c(DocumentContext5 context, int index)
    {
        string text = context.tgp().abym(index);
        context.Context().__n5feceb66ffc86f38d952786c(new Node(context.Document(), text));
    }
}
