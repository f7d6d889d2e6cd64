/// <summary>
/// Collection built from a handle and parent, adding nothing to XfCollection.
/// </summary>
internal class ShapeFillAdapter : XfCollection
{
    internal ShapeFillAdapter(ServiceHandle handle, object parent)
        : base(handle, parent)
    {
    }
}
