/// <summary>
/// Passes its handle and parent unchanged to StyleCollection, adding nothing else.
/// </summary>
internal class ReferenceHolder : StyleCollection
{
    internal ReferenceHolder(NativeHandle handle, object parent)
        : base(handle, parent)
    {
    }
}
