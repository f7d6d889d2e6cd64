/*
 * Reads every child entry of a node into one new MsgPropertyStore and hands that store to the
 * action context. Each child is turned into a property handler by its identifier, and that handler
 * writes into the store. An absent or empty set returns early, so the context receives nothing.
 */
using System;

#nullable disable

internal class NameProperty : PropertyNodeBase, IPropertyValue
{
    public NameProperty() : base()
    {
    }

    public override string PropertyName
    {
        get { return "Name"; }
    }

    public override long PropertyTag
    {
        get { return 9223372036854774805L; }
    }

    protected override void WriteRecipients(IActionContext context, DirectoryEntry2 entry, AttachmentSet values, StreamStorage storage)
    {
        if (values == null || values.Count <= 0)
        {
            return;
        }

        MsgPropertyStore store = new MsgPropertyStore();
        foreach (DirectoryEntry2 child in values)
        {
            // The same store receives every child, so the context gets all of them together once
            // the loop ends.
            IPropertyValue property = store.LoadResource(child.__nef2d127de37b942baad06145());
            property.__n5feceb66ffc86f38d952786c(store, child, storage);
        }

        context.__n5feceb66ffc86f38d952786c(store);
    }

    public override IPropertyValue CreateNew()
    {
        return new NameProperty();
    }
}
