/*
 * Serializes a 16-bit tag followed by an ExtensionBlock, in the same order in Read and Write. The
 * constructor creates the block, so both methods work on a fresh instance.
 */
using System.IO;
internal partial class ExtensionRecord : FlagRecordBase
{
    internal ExtensionBlock Extension()
    {
        return extension;
    }
    protected override void Read(BinaryReader reader)
    {
        tag = reader.ReadUInt16();
        extension.__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void Write(BinaryWriter writer)
    {
        writer.Write(tag);
        extension.__n353767b239099863e13ca954(writer);
    }
    public ExtensionRecord()
    {
        extension = new ExtensionBlock();
    }
}
