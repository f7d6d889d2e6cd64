/// <summary>
/// Keeps any object in the inherited xpd field, and Dispatch hands a node to base hxb only when
/// that node's check, given this dispatcher, returns true.
/// </summary>
internal class PayloadDispatcher : PayloadBase
{
    public object GetPayload()
    {
        return xpd;
    }

    public void SetPayload(object value)
    {
        xpd = value;
    }

    public override void Dispatch(Node node)
    {
        // When the check returns false, Dispatch does nothing with the node.
        if (node.__n5feceb66ffc86f38d952786c(this))
        {
            base.hxb(node);
        }
    }
}
