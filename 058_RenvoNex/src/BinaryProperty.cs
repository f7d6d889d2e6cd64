// A stream entry of a .msg storage, as the readers list it (MsgReader, MsgEntryBase): the
// counterpart of QualifiedTypeName, which stands for a storage entry.
internal class BinaryProperty : EntryDescriptor
{
    internal BinaryProperty(NativeFileInfo fileInfo) : base(fileInfo)
    {
    }
}
