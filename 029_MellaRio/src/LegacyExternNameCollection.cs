/// <summary>
/// Adds no behaviour of its own and passes its handle and parent to the base constructor.
/// </summary>
internal class LegacyExternNameCollection : ExternNameCollection
{
    internal LegacyExternNameCollection(NativeHandle handle, object parent) : base(handle, parent)
    {
    }
}
