internal sealed partial class EntryReference : IItemProvider
{
    private ComponentKeyedCollection components;

    private MessageModel source;

    private BlobCache target;

    public ComponentKeyedCollection Components()
    {
        return components;
    }

    public MessageModel Source()
    {
        return source;
    }

    /// <summary>
    /// Setting a source clears target, so at most one of the two is non-null at any time.
    /// </summary>
    public void Source(MessageModel value)
    {
        source = value;
        target = null;
    }

    public BlobCache Target()
    {
        return target;
    }

    /// <summary>
    /// Mirrors the source setter: assigning a target clears source.
    /// </summary>
    public void Target(BlobCache value)
    {
        target = value;
        source = null;
    }

    public EntryReference()
    {
        components = new ComponentKeyedCollection();
    }

    /// <summary>
    /// Uses the given collection instead of creating an empty one.
    /// </summary>
    internal EntryReference(ComponentKeyedCollection collection)
    {
        components = collection;
    }
}
