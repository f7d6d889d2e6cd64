// The formatter members KeyedSegment calls on INamed (the embedded-object formatter FormatterFactory hands out; its twin
// IDisplayName handler is called the same way by ItemCollectionWriter: data bytes from the storage, the document format, the
// name): Serialize = the object's data, Header = its document format. ContentWriterBase implements them.
using RenvoNex;

internal partial interface INamed
{
    byte[] Serialize(EntryDescriptor entry, ItemCollection items, CompoundStorage storage);

    DocumentFormat Header();
}
