// IItemProvider (Items: the property collection GetDepth/MsgPropertyWriter read) of MessageModel, over its own Properties.
internal sealed partial class MessageModel
{
    ComponentKeyedCollection IItemProvider.Items
    {
        get { return Properties; }
    }
}
