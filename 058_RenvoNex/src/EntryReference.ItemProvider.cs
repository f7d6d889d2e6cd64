// IItemProvider (Items: the property collection GetDepth/MsgPropertyWriter read) of EntryReference, over its own Components().
internal sealed partial class EntryReference
{
    ComponentKeyedCollection IItemProvider.Items
    {
        get { return Components(); }
    }
}
